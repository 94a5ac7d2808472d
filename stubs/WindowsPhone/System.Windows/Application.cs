// Stand-in for System.Windows.Application and what hangs off it: the resource dictionary (null for a
// missing key, as on the phone), styles and data templates as opaque values, the host's screen size
// (480x800) and LoadComponent, which builds a XAML component with the stand-in's loader.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Interop;

[assembly: InternalsVisibleTo("PhoneHost")]

namespace System.Windows
{
    public class Application
    {
        private static Application current;
        private readonly SilverlightHost host = new SilverlightHost();
        private readonly ResourceDictionary resources = new ResourceDictionary();
        private readonly List<object> lifetimeObjects = new List<object>();

        public Application()
        {
            current = this;
        }

        public static Application Current
        {
            get { return current; }
        }

        /// <summary>A package file of the app (a resource of its assembly named by the file's path), or null.</summary>
        public static System.Windows.Resources.StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            System.IO.Stream stream = current.GetType().Assembly.GetManifestResourceStream(uriResource.OriginalString.Replace('\\', '/'));
            return stream == null ? null : new System.Windows.Resources.StreamResourceInfo(stream, null);
        }

        public SilverlightHost Host
        {
            get { return host; }
        }

        public ResourceDictionary Resources
        {
            get { return resources; }
        }

        public UIElement RootVisual { get; set; }

        /// <summary>The app's first PhoneApplicationFrame, which the phone navigates to the start page.</summary>
        internal Microsoft.Phone.Controls.PhoneApplicationFrame PhoneFrame { get; set; }

        public IList ApplicationLifetimeObjects
        {
            get { return lifetimeObjects; }
        }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Reports an exception that no app code caught; true when a handler marked it handled.</summary>
        internal bool RaiseUnhandledException(Exception exception)
        {
            ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(exception);
            if (UnhandledException != null)
            {
                UnhandledException(this, args);
            }
            return args.Handled;
        }

        /// <summary>Builds component from the XAML that uri names ("/Assembly;component/path.xaml").</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            WindowsPhone.Xaml.XamlLoader.LoadComponent(component, resourceLocator);
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex)
        {
            ExceptionObject = ex;
        }

        public Exception ExceptionObject { get; private set; }

        public bool Handled { get; set; }
    }

    public class ResourceDictionary : IEnumerable
    {
        private readonly Dictionary<object, object> items = new Dictionary<object, object>();

        /// <summary>The value under key, or null when there is none.</summary>
        public object this[object key]
        {
            get
            {
                object value;
                return items.TryGetValue(key, out value) ? value : null;
            }
            set { items[key] = value; }
        }

        public void Add(object key, object value)
        {
            items.Add(key, value);
        }

        public bool Contains(object key)
        {
            return items.ContainsKey(key);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class Setter
    {
        public string Property { get; set; }

        public object Value { get; set; }
    }

    public class Style
    {
        private readonly List<Setter> setters = new List<Setter>();

        public Type TargetType { get; set; }

        public IList<Setter> Setters
        {
            get { return setters; }
        }
    }

    public class FrameworkTemplate
    {
    }

    /// <summary>A data template: the XAML of its content is kept, not built.</summary>
    public class DataTemplate : FrameworkTemplate
    {
        internal string Xaml { get; set; }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        private readonly Content content = new Content();
        private readonly Settings settings = new Settings();

        public Content Content
        {
            get { return content; }
        }

        public Settings Settings
        {
            get { return settings; }
        }
    }

    /// <summary>The phone's screen: 480x800 in portrait.</summary>
    public class Content
    {
        public double ActualWidth
        {
            get { return 480; }
        }

        public double ActualHeight
        {
            get { return 800; }
        }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.ComponentModel
{
    /// <summary>Stand-in for Silverlight's DesignerProperties: the phone is never the designer.</summary>
    public static class DesignerProperties
    {
        public static bool IsInDesignTool
        {
            get { return false; }
        }
    }
}
