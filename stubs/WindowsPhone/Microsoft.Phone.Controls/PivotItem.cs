// Stand-in for Microsoft.Phone.Controls.PivotItem: a tab with its header and content; the phone's screen
// shows the header, and a tap on it selects the tab. The content is on the screen only while the tab is
// its Pivot's selected item.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class PivotItem : ContentControl
    {
        private object header;

        public object Header
        {
            get { return header; }
            set
            {
                FrameworkElement.Orphan(header);
                header = value;
                FrameworkElement.Adopt(this, value);
            }
        }

        internal override IEnumerable<UIElement> ChildElements()
        {
            if (header is UIElement)
            {
                yield return (UIElement)header;
            }
            Pivot pivot = Parent as Pivot;
            if (pivot != null && pivot.SelectedItem != this)
            {
                yield break;
            }
            foreach (UIElement element in base.ChildElements())
            {
                yield return element;
            }
        }
    }
}
