// Stand-in for the base of Silverlight's element tree (System.Windows): DependencyObject, UIElement and
// FrameworkElement, with the value types and event arguments they use. Properties hold values; the
// tree (Parent, children, names) is kept so that FindName, Loaded and the phone's screen work.
// Nothing is measured or drawn.
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public class DependencyObject
    {
        /// <summary>Attached property values (Grid.Row, SystemTray.IsVisible, ...), by "Owner.Property".</summary>
        internal readonly Dictionary<string, object> Attached = new Dictionary<string, object>();

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.UI; }
        }

        internal object GetAttached(string key, object defaultValue)
        {
            object value;
            return Attached.TryGetValue(key, out value) ? value : defaultValue;
        }
    }

    public enum Visibility { Visible, Collapsed }

    public enum HorizontalAlignment { Left, Center, Right, Stretch }

    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public enum TextWrapping { NoWrap, Wrap }

    public enum TextAlignment { Center, Left, Right, Justify }

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
        public Exception ErrorException { get; internal set; }
    }

    public class UIElement : DependencyObject
    {
        private double opacity = 1;

        public Visibility Visibility { get; set; }

        public double Opacity
        {
            get { return opacity; }
            set { opacity = value; }
        }

        public Transform RenderTransform { get; set; }

        public Projection Projection { get; set; }

        /// <summary>
        /// Of all these events, only Tap is ever raised, by RaiseTap; unlike the phone, this stub
        /// raises no double tap, hold, manipulation, mouse, focus or key events from input.
        /// </summary>
        public event EventHandler<System.Windows.Input.GestureEventArgs> Tap;

        public event EventHandler<System.Windows.Input.GestureEventArgs> DoubleTap;

        public event EventHandler<System.Windows.Input.GestureEventArgs> Hold;

        public event EventHandler<System.Windows.Input.ManipulationStartedEventArgs> ManipulationStarted;

        public event EventHandler<System.Windows.Input.ManipulationDeltaEventArgs> ManipulationDelta;

        public event EventHandler<System.Windows.Input.ManipulationCompletedEventArgs> ManipulationCompleted;

        public event System.Windows.Input.MouseButtonEventHandler MouseLeftButtonDown;

        public event System.Windows.Input.MouseButtonEventHandler MouseLeftButtonUp;

        public event System.Windows.Input.MouseEventHandler MouseMove;

        public event RoutedEventHandler GotFocus;

        public event System.Windows.Input.KeyEventHandler KeyUp;

        /// <summary>The phone taps this element.</summary>
        internal void RaiseTap()
        {
            // Tap fires on this element alone and nothing reads Handled; on the phone, Tap bubbles
            // up through the ancestors until a handler sets Handled.
            if (Tap != null)
            {
                Tap(this, new System.Windows.Input.GestureEventArgs { OriginalSource = this });
            }
        }

        /// <summary>Child elements in the tree (panels' children, content, items).</summary>
        internal virtual IEnumerable<UIElement> ChildElements()
        {
            yield break;
        }

        /// <summary>The phone follows a link that this element shows (a web browser's), by number or text; false when it shows none.</summary>
        internal virtual bool FollowLink(string numberOrText)
        {
            return false;
        }

        /// <summary>What the phone's screen shows for this element, or null.</summary>
        internal virtual string ScreenText()
        {
            return null;
        }
    }

    public class FrameworkElement : UIElement
    {
        private ResourceDictionary resources;
        private bool loaded;
        /// <summary>x:Name scope of a XAML root: every name its XAML declares.</summary>
        internal Dictionary<string, object> NameScope;

        public FrameworkElement()
        {
            Width = double.NaN;
            Height = double.NaN;
        }

        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>
        /// No layout runs in this stub, so ActualWidth is just Width, or 0 while Width is unset,
        /// where Silverlight reports the arranged size.
        /// </summary>
        public double ActualWidth
        {
            get { return double.IsNaN(Width) ? 0 : Width; }
        }

        public double ActualHeight
        {
            get { return double.IsNaN(Height) ? 0 : Height; }
        }

        public Thickness Margin { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public Style Style { get; set; }

        /// <summary>Empty until set, as on the phone.</summary>
        public string Name { get; set; } = string.Empty;

        public object Tag { get; set; }

        public object DataContext { get; set; }

        public DependencyObject Parent { get; internal set; }

        public ResourceDictionary Resources
        {
            get
            {
                if (resources == null)
                {
                    resources = new ResourceDictionary();
                }
                return resources;
            }
            set { resources = value; }
        }

        public event RoutedEventHandler Loaded;

        public event RoutedEventHandler Unloaded;

        public object FindName(string name)
        {
            object found;
            if (NameScope != null && NameScope.TryGetValue(name, out found))
            {
                return found;
            }
            return FindChild(this, name);
        }

        private static object FindChild(UIElement element, string name)
        {
            foreach (UIElement child in element.ChildElements())
            {
                FrameworkElement fe = child as FrameworkElement;
                if (fe != null && fe.Name == name)
                {
                    return fe;
                }
                object found = FindChild(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>Raises Loaded (or Unloaded) on this element and the tree below it, once each way.</summary>
        internal static void SetLoaded(UIElement element, bool value)
        {
            FrameworkElement fe = element as FrameworkElement;
            if (fe != null && fe.loaded != value)
            {
                fe.loaded = value;
                RoutedEventHandler handler = value ? fe.Loaded : fe.Unloaded;
                if (handler != null)
                {
                    handler(fe, new RoutedEventArgs { OriginalSource = fe });
                }
            }
            foreach (UIElement child in new List<UIElement>(element.ChildElements()))
            {
                SetLoaded(child, value);
            }
        }

        /// <summary>Makes child a child of parent; a child added to a loaded tree is loaded on the next UI turn.</summary>
        internal static void Adopt(DependencyObject parent, object child)
        {
            FrameworkElement fe = child as FrameworkElement;
            if (fe == null)
            {
                return;
            }
            fe.Parent = parent;
            FrameworkElement p = parent as FrameworkElement;
            if (parent != null && p != null && p.loaded)
            {
                Dispatcher.UI.BeginInvoke(() =>
                {
                    if (fe.Parent == parent)
                    {
                        SetLoaded(fe, true);
                    }
                });
            }
        }

        internal static void Orphan(object child)
        {
            FrameworkElement fe = child as FrameworkElement;
            if (fe != null)
            {
                fe.Parent = null;
            }
        }
    }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }
    }

    public enum GridUnitType { Auto, Pixel, Star }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; private set; }

        public GridUnitType GridUnitType { get; private set; }

        public static GridLength Auto
        {
            get { return new GridLength(1, GridUnitType.Auto); }
        }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan)
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; private set; }
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public struct Size
    {
        /// <summary>
        /// Negative sizes are stored as given here, unlike Silverlight's Size, whose constructor
        /// throws ArgumentException for a negative width or height.
        /// </summary>
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    public struct FontWeight
    {
        internal int Weight;
    }

    public static class FontWeights
    {
        public static FontWeight Normal
        {
            get { return new FontWeight { Weight = 400 }; }
        }

        public static FontWeight Bold
        {
            get { return new FontWeight { Weight = 700 }; }
        }
    }
}

namespace System.Windows.Input
{
    /// <summary>Stand-in for the arguments of UIElement.Tap (System.Windows.Input).</summary>
    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }
}
