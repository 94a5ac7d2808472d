// Stand-in for Microsoft.Phone.Controls.WebBrowser, with NavigatingEventArgs and NotifyEventArgs: it holds
// the page it shows (an HTML string, or the address it was sent to) and raises Navigating (which may cancel),
// then Navigated and LoadCompleted on the next UI turn. No script runs and nothing is drawn or downloaded.
// The phone's screen shows the HTML's text with its links numbered, and the phone follows a link by number
// or text as a tap on it does.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class NavigatingEventArgs : CancelEventArgs
    {
        public NavigatingEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; private set; }
    }

    public class NotifyEventArgs : EventArgs
    {
        public string Value { get; internal set; }
    }

    public class WebBrowser : FrameworkElement
    {
        private string html;
        private UIElement template;
        private readonly List<KeyValuePair<string, string>> links = new List<KeyValuePair<string, string>>();

        public bool IsScriptEnabled { get; set; }

        private Uri source;

        /// <summary>Setting it navigates, as on the phone.</summary>
        public Uri Source
        {
            get { return source; }
            set { Navigate(value); }
        }

        public event EventHandler<NavigatingEventArgs> Navigating;

        public event EventHandler<NavigationEventArgs> Navigated;

        public event LoadCompletedEventHandler LoadCompleted;

        public event NavigationFailedEventHandler NavigationFailed;

        public event EventHandler<NotifyEventArgs> ScriptNotify;

        public void Navigate(Uri uri)
        {
            NavigatingEventArgs e = new NavigatingEventArgs(uri);
            if (Navigating != null)
            {
                Navigating(this, e);
            }
            if (!e.Cancel)
            {
                Show(uri.IsAbsoluteUri ? null : StoredPage(uri), uri);
            }
        }

        /// <summary>A relative address names a file in isolated storage, as on the phone; null when there is none.</summary>
        private static string StoredPage(Uri uri)
        {
            using (System.IO.IsolatedStorage.IsolatedStorageFile store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(uri.OriginalString))
                {
                    return null;
                }
                using (System.IO.StreamReader reader = new System.IO.StreamReader(store.OpenFile(uri.OriginalString, System.IO.FileMode.Open)))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>The template's chain of four Grids down to a Border, as the phone's visual tree has it.</summary>
        internal override IEnumerable<UIElement> ChildElements()
        {
            if (template == null)
            {
                template = new System.Windows.Controls.Border();
                for (int i = 0; i < 4; i++)
                {
                    System.Windows.Controls.Grid grid = new System.Windows.Controls.Grid();
                    grid.Children.Add(template);
                    template = grid;
                }
            }
            yield return template;
        }

        public void NavigateToString(string html)
        {
            Show(html, new Uri("about:blank"));
        }

        public object InvokeScript(string scriptName, params string[] args)
        {
            return null;
        }

        private void Show(string page, Uri uri)
        {
            html = page;
            source = uri;
            Dispatcher.BeginInvoke(() =>
            {
                if (Navigated != null)
                {
                    Navigated(this, new NavigationEventArgs(null, uri));
                }
                if (LoadCompleted != null)
                {
                    LoadCompleted(this, new NavigationEventArgs(null, uri));
                }
            });
        }

        internal override string ScreenText()
        {
            links.Clear();
            if (html == null)
            {
                return Source == null ? null : "(web page " + Source.OriginalString + ")";
            }
            string text = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<img[^>]*?src\s*=\s*[""']([^""']*)[""'][^>]*>", m => " (image " + m.Groups[1].Value + ") ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<a[^>]*?href\s*=\s*[""']([^""']*)[""'][^>]*>(.*?)</a>", m =>
            {
                string linkText = WebUtility.HtmlDecode(Regex.Replace(m.Groups[2].Value, "<[^>]*>", "")).Trim();
                links.Add(new KeyValuePair<string, string>(WebUtility.HtmlDecode(m.Groups[1].Value), linkText));
                return " [" + links.Count + " " + linkText + "] ";
            }, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(br|/p|/div|/h\d|/li|/tr)[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            StringBuilder screen = new StringBuilder();
            foreach (string line in text.Split('\n'))
            {
                string trimmed = Regex.Replace(line, @"\s+", " ").Trim();
                if (trimmed.Length > 0)
                {
                    screen.Append(screen.Length > 0 ? "\n" : "").Append(trimmed);
                }
            }
            return screen.ToString();
        }

        internal override bool FollowLink(string numberOrText)
        {
            ScreenText();
            int number;
            int index = int.TryParse(numberOrText, out number) ? number - 1 : links.FindIndex(l => l.Value == numberOrText);
            if (index < 0 || index >= links.Count)
            {
                return false;
            }
            Navigate(new Uri(links[index].Key, UriKind.RelativeOrAbsolute));
            return true;
        }
    }
}
