// Stand-in for the phone toolkit's Microsoft.Phone.Controls.ListPicker: an items control with one selected
// item, the first when its items are set, as the toolkit's picker always has one. The phone's screen shows
// the selected item's text in brackets and each item as a ListPickerItem; tapping an item selects it and
// raises SelectionChanged.
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class ListPicker : ItemsControl
    {
        private int selectedIndex = -1;

        public event SelectionChangedEventHandler SelectionChanged;

        public DataTemplate FullModeItemTemplate { get; set; }

        public new IEnumerable ItemsSource
        {
            get { return base.ItemsSource; }
            set
            {
                base.ItemsSource = value;
                selectedIndex = -1;
                SelectedIndex = Items.Count > 0 ? 0 : -1;
            }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                int index = value >= 0 && value < Items.Count ? value : -1;
                if (index == selectedIndex)
                {
                    return;
                }
                object old = SelectedItem;
                selectedIndex = index;
                if (SelectionChanged != null)
                {
                    SelectionChanged(this, new SelectionChangedEventArgs(
                        old == null ? new object[0] : new[] { old },
                        SelectedItem == null ? new object[0] : new[] { SelectedItem }) { OriginalSource = this });
                }
            }
        }

        public object SelectedItem
        {
            get { return selectedIndex >= 0 && selectedIndex < Items.Count ? Items[selectedIndex] : null; }
            set { SelectedIndex = Items.IndexOf(value); }
        }

        internal override IEnumerable<UIElement> ChildElements()
        {
            List<UIElement> list = new List<UIElement>();
            foreach (object item in Items)
            {
                object picked = item;
                ListPickerItem element = new ListPickerItem { Content = ItemText(item) };
                element.Tap += (s, e) => SelectedItem = picked;
                list.Add(element);
            }
            return list;
        }

        internal override string ScreenText()
        {
            return "[" + ItemText(SelectedItem) + "]";
        }
    }

    public class ListPickerItem : ContentControl
    {
    }
}
