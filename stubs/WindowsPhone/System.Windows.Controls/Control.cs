// Stand-in for the bases of Silverlight's controls (System.Windows.Controls and .Primitives): Control,
// ContentControl, UserControl, Panel with its children, Grid (rows, Grid.Row), StackPanel, Canvas, and
// ItemsControl/Selector with their items. Properties hold values; panels hold children.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public Control()
        {
            IsEnabled = true;
        }

        public Brush Foreground { get; set; }

        public Brush Background { get; set; }

        public double FontSize { get; set; }

        public FontFamily FontFamily { get; set; }

        public FontWeight FontWeight { get; set; }

        public bool IsEnabled { get; set; }

        /// <summary>
        /// Always returns true and moves no focus, unlike Silverlight, where Focus returns false
        /// when the control cannot take focus.
        /// </summary>
        public bool Focus()
        {
            return true;
        }
    }

    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                FrameworkElement.Orphan(content);
                content = value;
                FrameworkElement.Adopt(this, value);
            }
        }

        internal override IEnumerable<UIElement> ChildElements()
        {
            UIElement element = content as UIElement;
            if (element != null)
            {
                yield return element;
            }
        }

        internal override string ScreenText()
        {
            return content is string ? (string)content : null;
        }
    }

    public class UserControl : Control
    {
        private UIElement content;

        public UIElement Content
        {
            get { return content; }
            set
            {
                FrameworkElement.Orphan(content);
                content = value;
                FrameworkElement.Adopt(this, value);
            }
        }

        internal override IEnumerable<UIElement> ChildElements()
        {
            if (content != null)
            {
                yield return content;
            }
        }
    }

    public class UIElementCollection : Collection<UIElement>
    {
        private readonly DependencyObject owner;

        internal UIElementCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            FrameworkElement.Adopt(owner, item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            FrameworkElement.Orphan(this[index]);
            base.SetItem(index, item);
            FrameworkElement.Adopt(owner, item);
        }

        protected override void RemoveItem(int index)
        {
            FrameworkElement.Orphan(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement item in this)
            {
                FrameworkElement.Orphan(item);
            }
            base.ClearItems();
        }
    }

    public class Panel : FrameworkElement
    {
        private readonly UIElementCollection children;

        public Panel()
        {
            children = new UIElementCollection(this);
        }

        public UIElementCollection Children
        {
            get { return children; }
        }

        public Brush Background { get; set; }

        internal override IEnumerable<UIElement> ChildElements()
        {
            return new List<UIElement>(children);
        }
    }

    public class RowDefinition
    {
        public RowDefinition()
        {
            Height = new GridLength(1, GridUnitType.Star);
        }

        public GridLength Height { get; set; }
    }

    public class ColumnDefinition
    {
        public ColumnDefinition()
        {
            Width = new GridLength(1, GridUnitType.Star);
        }

        public GridLength Width { get; set; }
    }

    public class Grid : Panel
    {
        private readonly List<RowDefinition> rowDefinitions = new List<RowDefinition>();
        private readonly List<ColumnDefinition> columnDefinitions = new List<ColumnDefinition>();

        public IList<RowDefinition> RowDefinitions
        {
            get { return rowDefinitions; }
        }

        public IList<ColumnDefinition> ColumnDefinitions
        {
            get { return columnDefinitions; }
        }

        public static void SetRow(UIElement element, int value)
        {
            element.Attached["Grid.Row"] = value;
        }

        public static int GetRow(UIElement element)
        {
            return (int)element.GetAttached("Grid.Row", 0);
        }

        public static void SetRowSpan(UIElement element, int value)
        {
            element.Attached["Grid.RowSpan"] = value;
        }

        public static void SetColumn(UIElement element, int value)
        {
            element.Attached["Grid.Column"] = value;
        }
    }

    public enum Orientation { Vertical, Horizontal }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class Canvas : Panel
    {
        public static void SetLeft(UIElement element, double length)
        {
            element.Attached["Canvas.Left"] = length;
        }

        public static void SetTop(UIElement element, double length)
        {
            element.Attached["Canvas.Top"] = length;
        }
    }

    public class ItemCollection : Collection<object>
    {
        private readonly ItemsControl owner;

        internal ItemCollection(ItemsControl owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, object item)
        {
            base.InsertItem(index, item);
            FrameworkElement.Adopt(owner, item);
        }

        protected override void RemoveItem(int index)
        {
            FrameworkElement.Orphan(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (object item in this)
            {
                FrameworkElement.Orphan(item);
            }
            base.ClearItems();
        }
    }

    public class ItemsControl : Control
    {
        private readonly ItemCollection items;
        private IEnumerable itemsSource;

        public ItemsControl()
        {
            items = new ItemCollection(this);
        }

        public ItemCollection Items
        {
            get { return items; }
        }

        /// <summary>Setting it fills Items with the source's items, as the phone shows them.</summary>
        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                // The source is copied into Items once, at this set: later changes to a source
                // that raises CollectionChanged do not reach Items, and Items stays open to Add
                // and Remove, unlike Silverlight, which follows the source and throws on changing
                // Items while ItemsSource is in use.
                itemsSource = value;
                items.Clear();
                if (value != null)
                {
                    foreach (object item in value)
                    {
                        items.Add(item);
                    }
                }
            }
        }

        public string DisplayMemberPath { get; set; }

        internal override IEnumerable<UIElement> ChildElements()
        {
            List<UIElement> list = new List<UIElement>();
            foreach (object item in items)
            {
                if (item is UIElement)
                {
                    list.Add((UIElement)item);
                }
            }
            return list;
        }

        /// <summary>The text the phone shows for an item that is not an element.</summary>
        internal string ItemText(object item)
        {
            if (item == null)
            {
                return string.Empty;
            }
            if (!string.IsNullOrEmpty(DisplayMemberPath))
            {
                Reflection.PropertyInfo property = item.GetType().GetProperty(DisplayMemberPath);
                if (property != null)
                {
                    return Convert.ToString(property.GetValue(item, null));
                }
            }
            return item.ToString();
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList AddedItems { get; private set; }

        public IList RemovedItems { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace System.Windows.Controls.Primitives
{
    public class Selector : ItemsControl
    {
        private int selectedIndex = -1;

        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set { Select(value >= 0 && value < Items.Count ? value : -1); }
        }

        public object SelectedItem
        {
            get { return selectedIndex >= 0 && selectedIndex < Items.Count ? Items[selectedIndex] : null; }
            set { Select(Items.IndexOf(value)); }
        }

        /// <summary>
        /// The selection changes only through here, so removing the selected item from Items leaves
        /// SelectedIndex as it was and raises no SelectionChanged, unlike Silverlight's Selector,
        /// which updates its selection when its items change.
        /// </summary>
        private void Select(int index)
        {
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
}
