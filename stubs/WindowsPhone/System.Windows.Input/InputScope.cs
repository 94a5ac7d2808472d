// Stand-in for System.Windows.Input.InputScope, the keyboard layout of a text field: holds nothing.
namespace System.Windows.Input
{
    public class InputScope
    {
    }
}
