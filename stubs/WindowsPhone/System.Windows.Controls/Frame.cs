// Stand-in for System.Windows.Controls.Page and Frame, navigating as the phone does: Navigate raises
// Navigating (which may cancel), then, on the UI thread's next turn, creates the page whose XAML the
// URI names, shows it, raises Navigated and calls OnNavigatedTo (NavigationMode.New, the URI's query
// in NavigationContext), then raises Loaded. GoBack returns to the previous page instance with
// NavigationMode.Back. The back stack (BackStack, RemoveBackEntry) is one list, newest first.
using System.Collections.Generic;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }

        public NavigationContext NavigationContext { get; internal set; }

        public string Title { get; set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo(NavigationEventArgs e)
        {
            OnNavigatedTo(e);
        }

        internal void NavigatedFrom(NavigationEventArgs e)
        {
            OnNavigatedFrom(e);
        }
    }

    public class Frame : ContentControl
    {
        private readonly List<JournalEntry> backStack = new List<JournalEntry>();

        public event NavigatingCancelEventHandler Navigating;

        public event NavigatedEventHandler Navigated;

        public event NavigationFailedEventHandler NavigationFailed;

        public Uri CurrentSource { get; private set; }

        public Uri Source
        {
            get { return CurrentSource; }
            set { Navigate(value); }
        }

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        public IEnumerable<JournalEntry> BackStack
        {
            get { return new List<JournalEntry>(backStack); }
        }

        public JournalEntry RemoveBackEntry()
        {
            if (backStack.Count == 0)
            {
                return null;
            }
            JournalEntry entry = backStack[0];
            backStack.RemoveAt(0);
            return entry;
        }

        public bool Navigate(Uri source)
        {
            if (!RaiseNavigating(source, NavigationMode.New))
            {
                return false;
            }
            Dispatcher.BeginInvoke(() =>
            {
                Page page;
                try
                {
                    page = (Page)Activator.CreateInstance(WindowsPhone.Xaml.XamlLoader.PageType(source));
                }
                catch (Exception ex)
                {
                    Exception error = ex is Reflection.TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                    NavigationFailedEventArgs failed = new NavigationFailedEventArgs(source, error);
                    if (NavigationFailed != null)
                    {
                        NavigationFailed(this, failed);
                    }
                    if (!failed.Handled)
                    {
                        throw error;
                    }
                    return;
                }
                Show(page, source, NavigationMode.New);
            });
            return true;
        }

        /// <summary>
        /// Shows the previous page at once, within this call, while Navigate waits a dispatcher
        /// turn; in Silverlight both kinds of navigation complete asynchronously.
        /// </summary>
        public void GoBack()
        {
            if (backStack.Count == 0)
            {
                throw new InvalidOperationException("No entries in back stack");
            }
            JournalEntry entry = backStack[0];
            if (!RaiseNavigating(entry.Source, NavigationMode.Back))
            {
                return;
            }
            backStack.RemoveAt(0);
            Show(entry.Page, entry.Source, NavigationMode.Back);
        }

        private bool RaiseNavigating(Uri source, NavigationMode mode)
        {
            NavigatingCancelEventArgs e = new NavigatingCancelEventArgs(source, mode);
            if (Navigating != null)
            {
                Navigating(this, e);
            }
            return !e.Cancel;
        }

        private void Show(Page page, Uri source, NavigationMode mode)
        {
            Page old = Content as Page;
            if (old != null)
            {
                old.NavigatedFrom(new NavigationEventArgs(page, source) { NavigationMode = mode });
                FrameworkElement.SetLoaded(old, false);
                if (mode == NavigationMode.New)
                {
                    backStack.Insert(0, new JournalEntry(CurrentSource, old));
                }
            }
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(source);
            Content = page;
            CurrentSource = source;
            NavigationEventArgs args = new NavigationEventArgs(page, source) { NavigationMode = mode };
            if (Navigated != null)
            {
                Navigated(this, args);
            }
            page.NavigatedTo(args);
            Dispatcher.BeginInvoke(() =>
            {
                if (Content == page)
                {
                    FrameworkElement.SetLoaded(page, true);
                }
            });
        }
    }
}
