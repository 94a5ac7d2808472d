// Stand-in for Microsoft.Phone.Controls.Pivot: a selector of PivotItems; once loaded it shows its first
// item when none is selected, raising SelectionChanged as the phone does.
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Microsoft.Phone.Controls
{
    public class Pivot : Selector
    {
        public Pivot()
        {
            Loaded += delegate
            {
                if (SelectedIndex < 0 && Items.Count > 0)
                {
                    SelectedIndex = 0;
                }
            };
        }
    }
}
