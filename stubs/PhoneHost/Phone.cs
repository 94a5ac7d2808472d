// Stand-in for the phone itself: it launches the app (creates App, raises PhoneApplicationService.Launching,
// navigates the root frame to the start page that Properties/WMAppManifest.xml names), runs the one UI
// thread, and does what a user does: tap, type, press the application bar and the Back key, follow a
// browser link, answer message boxes, hand a file to the next chooser. Screen() prints what is shown.
// Wait() runs the UI thread until it is idle, no HTTP request is in flight (counted from .NET's
// HttpClient diagnostics events) and no thread-pool work is queued unstarted (a request the app has
// begun may wait there), for a quiet 300 ms, or 20 s at most.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using WindowsPhone;

namespace PhoneHost
{
    public class Phone
    {
        private static int inFlight;
        private static bool listening;

        public Phone(string appAssembly = "CalraRel")
        {
            AppAssembly = Assembly.Load(appAssembly);
            Listen();
        }

        public Assembly AppAssembly { get; }

        public Application App { get; private set; }

        public PhoneApplicationFrame Frame => App?.PhoneFrame;

        public PhoneApplicationPage Page => Frame?.Content as PhoneApplicationPage;

        /// <summary>The app closed (Back from the first page, or an unhandled exception).</summary>
        public bool Closed { get; private set; }

        /// <summary>Every navigation the frame finished or failed, in order ("/Login/Login.xaml", "failed /X.xaml: ...").</summary>
        public List<string> Navigations { get; } = new List<string>();

        /// <summary>Deletes everything the app keeps in isolated storage: a fresh phone.</summary>
        public static void WipeStore()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            foreach (string key in settings.Keys)
            {
                settings.Remove(key);
            }
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                foreach (string file in store.GetFileNames())
                {
                    store.DeleteFile(file);
                }
            }
            settings.Save();
        }

        /// <summary>Starts the app as the phone does, at the manifest's start page (or at startUri).</summary>
        public void Launch(string startUri = null)
        {
            Dispatcher.UI.Attach();
            Dispatcher.UI.Clear();
            Device.Crash = null;
            Closed = false;
            Navigations.Clear();
            Type appType = AppAssembly.GetTypes().Single(t => typeof(Application).IsAssignableFrom(t));
            Dispatcher.UI.Invoke(() =>
            {
                App = (Application)Activator.CreateInstance(appType);
                Frame.Navigated += (s, e) => Navigations.Add(e.Uri.OriginalString);
                Frame.NavigationFailed += (s, e) => Navigations.Add("failed " + e.Uri.OriginalString + ": " + e.Exception.Message);
                PhoneApplicationService.Current.RaiseLaunching();
                Frame.Navigate(new Uri(startUri ?? "/" + StartPage(), UriKind.Relative));
            });
            Settle();
        }

        private string StartPage()
        {
            using (Stream manifest = AppAssembly.GetManifestResourceStream("WMAppManifest.xml"))
            {
                return XDocument.Load(manifest).Descendants("DefaultTask").Single().Attribute("NavigationPage").Value;
            }
        }

        /// <summary>Runs the UI work that is queued now, and what it queues in turn.</summary>
        public void Settle()
        {
            while (!Closed && Dispatcher.UI.RunPending(TimeSpan.Zero) > 0)
            {
            }
            Closed |= Device.Crash != null;
        }

        /// <summary>Runs the UI thread until it is idle, no HTTP request is pending and no thread-pool work is queued, for a quiet 300 ms (20 s at most).</summary>
        public void Wait()
        {
            Stopwatch total = Stopwatch.StartNew(), quiet = Stopwatch.StartNew();
            while (!Closed && total.Elapsed < TimeSpan.FromSeconds(20))
            {
                if (Dispatcher.UI.RunPending(TimeSpan.FromMilliseconds(20)) > 0 || Volatile.Read(ref inFlight) > 0 || ThreadPool.PendingWorkItemCount > 0)
                {
                    quiet.Restart();
                }
                else if (quiet.ElapsedMilliseconds > 300)
                {
                    break;
                }
                Closed |= Device.Crash != null;
            }
        }

        public void Tap(string nameOrText)
        {
            UIElement element = Find(nameOrText);
            Dispatcher.UI.Invoke(() =>
            {
                ButtonBase button = element as ButtonBase;
                if (button != null)
                {
                    button.RaiseClick();
                    return;
                }
                for (UIElement e = element; e != null; e = (e as FrameworkElement)?.Parent as UIElement)
                {
                    Selector list = (e as FrameworkElement)?.Parent as Selector;
                    if (list != null)
                    {
                        list.SelectedItem = e;
                    }
                    e.RaiseTap();
                }
            });
            Settle();
        }

        public void Type(string name, string text)
        {
            UIElement element = Find(name);
            Dispatcher.UI.Invoke(() =>
            {
                if (element is PasswordBox)
                {
                    ((PasswordBox)element).Password = text;
                }
                else
                {
                    ((TextBox)element).Text = text;
                }
            });
            Settle();
        }

        public void Bar(string text)
        {
            IApplicationBar bar = Page?.ApplicationBar;
            ApplicationBarMenuItem item = bar == null ? null : bar.Buttons.Cast<ApplicationBarMenuItem>()
                .Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>()).FirstOrDefault(i => i.Text == text);
            if (item == null)
            {
                throw new InvalidOperationException("no application bar item '" + text + "'");
            }
            Dispatcher.UI.Invoke(item.RaiseClick);
            Settle();
        }

        public void Link(string numberOrText)
        {
            if (!Visible(Page).Any(e => e.FollowLink(numberOrText)))
            {
                throw new InvalidOperationException("no link '" + numberOrText + "'");
            }
            Settle();
        }

        public void Back()
        {
            Dispatcher.UI.Invoke(() =>
            {
                if (!Frame.PressBackKey())
                {
                    PhoneApplicationService.Current.RaiseClosing();
                    Closed = true;
                    Device.Show("app closed (Back from the first page)");
                }
            });
            Settle();
        }

        /// <summary>The phone's answer to the next message box.</summary>
        public void Answer(bool ok)
        {
            lock (Device.Answers)
            {
                Device.Answers.Enqueue(ok ? MessageBoxResult.OK : MessageBoxResult.Cancel);
            }
        }

        /// <summary>The image file that the next chooser or the camera gets.</summary>
        public void File(string path)
        {
            Device.NextFile = path;
        }

        /// <summary>The screen: the page's named and text-bearing elements, the application bar, and what message
        /// boxes, toasts and launchers showed since the last look.</summary>
        public string Screen()
        {
            StringBuilder screen = new StringBuilder();
            screen.AppendLine("page: " + (Closed ? "(the app has closed)" : Frame?.CurrentSource == null ? "(none)" : Frame.CurrentSource.OriginalString));
            foreach (UIElement element in Closed ? Enumerable.Empty<UIElement>() : Visible(Page))
            {
                string name = (element as FrameworkElement)?.Name;
                string text = element.ScreenText();
                if (!string.IsNullOrEmpty(text) || (!string.IsNullOrEmpty(name) && !element.ChildElements().Any()))
                {
                    screen.AppendLine("  " + element.GetType().Name + (string.IsNullOrEmpty(name) ? "" : " " + name)
                        + (text == null ? "" : ": " + text.Replace("\n", "\n    ")));
                }
            }
            IApplicationBar bar = Closed ? null : Page?.ApplicationBar;
            if (bar != null && bar.IsVisible && bar.Buttons.Count + bar.MenuItems.Count > 0)
            {
                screen.AppendLine("bar: " + string.Join(" ", bar.Buttons.Cast<ApplicationBarMenuItem>().Select(b => "[" + b.Text + "]"))
                    + " menu: " + string.Join(", ", bar.MenuItems.Cast<ApplicationBarMenuItem>().Select(m => m.Text)));
            }
            foreach (List<string> shown in new[] { Device.Shown, Device.Opened })
            {
                lock (shown)
                {
                    foreach (string line in shown)
                    {
                        screen.AppendLine((shown == Device.Opened ? "opened: " : "") + line);
                    }
                    shown.Clear();
                }
            }
            return screen.ToString();
        }

        private UIElement Find(string nameOrText)
        {
            List<UIElement> visible = Visible(Page).ToList();
            UIElement found = visible.FirstOrDefault(e => (e as FrameworkElement)?.Name == nameOrText)
                ?? visible.FirstOrDefault(e => e.ScreenText() == nameOrText);
            if (found == null)
            {
                throw new InvalidOperationException("no element '" + nameOrText + "' on the screen");
            }
            return found;
        }

        /// <summary>The elements shown: the tree below root, less what is collapsed or transparent.</summary>
        private static IEnumerable<UIElement> Visible(UIElement root)
        {
            if (root == null || root.Visibility == Visibility.Collapsed || root.Opacity == 0)
            {
                yield break;
            }
            yield return root;
            foreach (UIElement child in root.ChildElements())
            {
                foreach (UIElement element in Visible(child))
                {
                    yield return element;
                }
            }
        }

        /// <summary>Counts HTTP requests in flight, from HttpClient's diagnostics (HttpWebRequest and WebClient use it).</summary>
        private static void Listen()
        {
            if (listening)
            {
                return;
            }
            listening = true;
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                        {
                            Interlocked.Increment(ref inFlight);
                        }
                        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                        {
                            Interlocked.Decrement(ref inFlight);
                        }
                    }));
                }
            }));
        }

        private sealed class Observer<T> : IObserver<T>
        {
            private readonly Action<T> next;

            public Observer(Action<T> next)
            {
                this.next = next;
            }

            public void OnNext(T value) => next(value);

            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }
    }
}
