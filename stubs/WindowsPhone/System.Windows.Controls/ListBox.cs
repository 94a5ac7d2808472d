// Stand-in for System.Windows.Controls.ListBox: a selector that holds its items; a tap on an item
// selects it (the phone, PhoneHost, sets SelectedItem) and raises SelectionChanged.
namespace System.Windows.Controls
{
    public class ListBox : Primitives.Selector
    {
    }
}
