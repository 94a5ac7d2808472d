// Stand-in for System.Windows.Media.VisualTreeHelper: walks the stand-in's element tree (panels' children,
// content, items).
using System.Collections.Generic;

namespace System.Windows.Media
{
    public static class VisualTreeHelper
    {
        /// <summary>
        /// Counts only what ChildElements yields, with no template parts, unlike Silverlight's
        /// visual tree.
        /// </summary>
        public static int GetChildrenCount(DependencyObject reference)
        {
            UIElement element = reference as UIElement;
            return element == null ? 0 : new List<UIElement>(element.ChildElements()).Count;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            UIElement element = reference as UIElement;
            return new List<UIElement>(element.ChildElements())[childIndex];
        }
    }
}
