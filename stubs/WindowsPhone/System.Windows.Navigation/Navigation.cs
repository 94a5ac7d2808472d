// Stand-in for System.Windows.Navigation: the arguments and delegates of a frame's navigation, the
// journal entry, the page's NavigationContext (the URI's query, decoded) and NavigationService, which
// hands each call to the page's frame.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;

namespace System.Windows.Navigation
{
    public enum NavigationMode { New, Back, Forward, Refresh, Reset }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri)
        {
            Content = content;
            Uri = uri;
        }

        public object Content { get; private set; }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; internal set; }
    }

    public class NavigatingCancelEventArgs : CancelEventArgs
    {
        public NavigatingCancelEventArgs(Uri uri, NavigationMode mode)
        {
            Uri = uri;
            NavigationMode = mode;
        }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; private set; }

        public Exception Exception { get; private set; }

        public bool Handled { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public delegate void LoadCompletedEventHandler(object sender, NavigationEventArgs e);

    public class JournalEntry
    {
        internal JournalEntry(Uri source, Page page)
        {
            Source = source;
            Page = page;
        }

        public Uri Source { get; private set; }

        internal Page Page { get; private set; }
    }

    public sealed class NavigationContext
    {
        private readonly IDictionary<string, string> queryString = new Dictionary<string, string>();

        internal NavigationContext(Uri uri)
        {
            string text = uri.OriginalString;
            int at = text.IndexOf('?');
            if (at < 0)
            {
                return;
            }
            foreach (string pair in text.Substring(at + 1).Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                queryString[key] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
        }

        public IDictionary<string, string> QueryString
        {
            get { return queryString; }
        }
    }

    /// <summary>
    /// Each member hands straight to the frame given at construction; unlike the phone's
    /// NavigationService, this stub has no GoForward, CanGoForward or StopLoading, and raises no
    /// navigation events of its own.
    /// </summary>
    public sealed class NavigationService
    {
        private readonly Frame frame;

        internal NavigationService(Frame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }

        public bool CanGoBack
        {
            get { return frame.CanGoBack; }
        }

        public Uri CurrentSource
        {
            get { return frame.CurrentSource; }
        }

        public Uri Source
        {
            get { return frame.Source; }
        }

        public IEnumerable<JournalEntry> BackStack
        {
            get { return frame.BackStack; }
        }

        public JournalEntry RemoveBackEntry()
        {
            return frame.RemoveBackEntry();
        }
    }
}
