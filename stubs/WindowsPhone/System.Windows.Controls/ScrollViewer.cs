// Stand-in for System.Windows.Controls.ScrollViewer: a content control that holds its content; nothing
// scrolls.
namespace System.Windows.Controls
{
    public class ScrollViewer : ContentControl
    {
        public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; }

        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }
    }
}
