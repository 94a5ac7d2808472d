// Stand-in for System.Windows.Controls.Border: the element at the bottom of the web browser's template.
namespace System.Windows.Controls
{
    public class Border : FrameworkElement
    {
    }
}
