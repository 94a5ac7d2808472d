// Stand-in for System.Windows.Controls.ListBoxItem: a content control that holds one list row.
namespace System.Windows.Controls
{
    public class ListBoxItem : ContentControl
    {
    }
}
