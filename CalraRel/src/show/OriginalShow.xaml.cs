/*
 * Shows a web page inside the app with its own back, forward and refresh buttons. The target comes
 * in the url query argument, is decoded in OnNavigatedTo and loaded into wbOriginal.
 * wbOriginal_Navigating decides per link whether to load it, hand it to the system browser or turn
 * it into an in-app action. Navigated records new pages on backHistory, and LoadCompleted swaps
 * the loading view for the page and reveals the app bar. The two stacks and the isBack and
 * isRefresh flags tie the buttons to that history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using CalraRel.Controls.UIControl;
using ZENDENEX.API.objects;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL.Basic;

namespace CalraRel.show
{
    public partial class OriginalShow : PhoneApplicationPage
    {
        private string url = string.Empty;
        private string pagePath = "/OriginalShow.xaml";

        /// <summary>
        /// The top of backHistory is the page on screen; forwardHistory holds pages left by Back,
        /// newest on top.
        /// </summary>
        private Stack<Uri> backHistory;
        private Stack<Uri> forwardHistory;
        private ApplicationBarIconButton backBarIconButton;
        private ApplicationBarIconButton forwardhBarIconButton;
        private ApplicationBar mainBar;
        /// <summary>
        /// Set just before a Back or Refresh navigation so the next Navigated event does not push
        /// that Uri again.
        /// </summary>
        private bool isBack;
        private bool isRefresh;

        public OriginalShow()
        {
            InitializeComponent();
            SupportedOrientations = SupportedPageOrientation.Portrait;

            this.Width = Application.Current.Host.Content.ActualWidth;
            this.Height = Application.Current.Host.Content.ActualHeight;
            wbOriginal.Width = this.Width;
            wbOriginal.Height = this.Height - 105;
            backHistory = new Stack<Uri>();
            forwardHistory = new Stack<Uri>();

            mainBar = new ApplicationBar();
            mainBar.Opacity = Controls.UIControl.Function.ReturnApplicationOpacity("half");
            // Hidden until a LoadCompleted, so the buttons can only be used once a page has
            // loaded.
            mainBar.IsVisible = false;
            this.ApplicationBar = mainBar;

            backBarIconButton = new ApplicationBarIconButton();
            // Back stays disabled until two pages are in history, and Forward until Back has been
            // used.
            backBarIconButton.IsEnabled = false;
            backBarIconButton.Text = "后退";
            backBarIconButton.IconUri = new Uri(ActionImage.GetActionImage(backBarIconButton.Text), UriKind.RelativeOrAbsolute);
            mainBar.Buttons.Add(backBarIconButton);
            backBarIconButton.Click += new System.EventHandler(backBarIconButton_click);

            forwardhBarIconButton = new ApplicationBarIconButton();
            forwardhBarIconButton.IsEnabled = false;
            forwardhBarIconButton.Text = "向前";
            forwardhBarIconButton.IconUri = new Uri(ActionImage.GetActionImage(forwardhBarIconButton.Text), UriKind.RelativeOrAbsolute);
            mainBar.Buttons.Add(forwardhBarIconButton);
            forwardhBarIconButton.Click += new System.EventHandler(forwardhBarIconButton_click);

            ApplicationBarIconButton refreshhBarIconButton = new ApplicationBarIconButton();
            refreshhBarIconButton.Text = "刷新";
            refreshhBarIconButton.IconUri = new Uri(ActionImage.GetActionImage(refreshhBarIconButton.Text), UriKind.RelativeOrAbsolute);
            mainBar.Buttons.Add(refreshhBarIconButton);
            refreshhBarIconButton.Click += new System.EventHandler(refreshBarIconButton_click);
        }

        private void ShowLoading()
        {
            // Hides the browser through opacity rather than visibility, so it keeps its place in
            // the layout while the next page loads.
            _loading.ShowLoading(Message.ReturnErrorInfo(-7));
            _loading.Opacity = 1;
            wbOriginal.Opacity = 0;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Only a new navigation loads the url, so returning to this page does not reload it.
            if (e.NavigationMode == NavigationMode.New)
            {
                if (this.NavigationContext.QueryString.Keys.Count > 0 && this.NavigationContext.QueryString.Keys.Contains("url"))
                {
                    // The url argument is decoded once here. If it is not yet a URL, it is treated
                    // as Base64 wrapped in two layers of escaping. It is then decoded once more
                    // below.
                    string urlstr = System.Net.HttpUtility.UrlDecode(this.NavigationContext.QueryString["url"]);
                    if (!StringFun.IsURL(urlstr))
                    {
                        string str = Uri.UnescapeDataString(Uri.UnescapeDataString(urlstr));
                        urlstr = ZENDENEX.FUNC.Encrypt.DecodeBase64(str);
                    }
                    url = System.Net.HttpUtility.UrlDecode(urlstr);
                    wbOriginal.Navigate(new Uri(url, UriKind.RelativeOrAbsolute));
                }
            }
        }
        private void wbOriginal_Navigated(object sender, NavigationEventArgs e)
        {
            if (mainBar.Buttons.Count > 0)
            {
                // A normal navigation pushes its Uri; for example after pages A then B the stack
                // is B over A and Back is enabled. Both flags are cleared afterwards, so each
                // affects only one Navigated event.
                if (!isBack && !isRefresh)
                {
                    backHistory.Push(e.Uri);
                    if (backHistory.Count > 1)
                    {
                        backBarIconButton.IsEnabled = true;
                    }
                }
                isRefresh = false;
                isBack = false;
            }
        }

        private void wbOriginal_LoadCompleted(object sender, NavigationEventArgs e)
        {
            // A load that completes after Back has let go of the browser is left alone.
            if (wbOriginal == null)
            {
                return;
            }
            // Runs the script returned by App.ReplaceHtmlTag inside the loaded page through
            // execScript.
            wbOriginal.InvokeScript("execScript", App.ReplaceHtmlTag());

            _loading.Opacity = 0;
            wbOriginal.Opacity = 1;
            wbOriginal.VerticalAlignment = VerticalAlignment.Top;
            mainBar.IsVisible = true;
            // Posted to the dispatcher, so the Uri check runs after this handler has shown the
            // page.
            this.Dispatcher.BeginInvoke(() =>
            {
                Controls.UIControl.Function.CheckTabbaoUrl(e.Uri.ToString());
            });
        }

        private void wbOriginal_Navigating(object sender, NavigatingEventArgs e)
        {
            string linkurl = e.Uri.ToString();
            // Splitting on ':' puts the scheme first; for example x:actiongroup:12 yields the
            // parts x, actiongroup and 12.
            string[] linkArrny = e.Uri.ToString().Split(new Char[] { ':' });
            if (string.Equals(linkArrny[0].ToLower(), "http") || string.Equals(linkArrny[0].ToLower(), "https"))
            {
                // Any http or https link whose text contains down, in any letter case, is
                // cancelled and opened in the system browser instead; other web links load with
                // the loading view shown.
                if (linkurl.ToLower().IndexOf("down") != -1)
                {
                    e.Cancel = true;
                    WebBrowserTask webBrowserTask = new WebBrowserTask();
                    webBrowserTask.Uri = e.Uri;
                    webBrowserTask.Show();
                    return;
                }
                else
                {
                    ShowLoading();
                    e.Cancel = false;
                    return;
                }
            }
            else if (linkArrny.Length > 2)
            {
                if (string.Equals(linkArrny[1].ToLower(), "actionitems") || string.Equals(linkArrny[1].ToLower(), "actiongroup"))
                {
                    // The third part is read as an int, 12 in the example above, and handed to
                    // UIControlShow along with this page's path.
                    int zid = StringFun.GetQueryInt(linkArrny[2]);
                    UIControlShow.GetActionItemsByZID(this, zid, 0, pagePath);
                    e.Cancel = true;
                    return;
                }
                else if (string.Equals(linkArrny[1].ToLower(), "actionitem"))
                {
                    // The whole link is parsed into an ActionItem; when that yields null nothing
                    // opens, but the navigation is still cancelled.
                    ActionItem actionItem = Controls.UIControl.Function.ReturnNewActionItem(linkurl);
                    if (actionItem != null)
                    {
                        PageNavigation.PageNavigate(this, actionItem, pagePath);
                    }
                    e.Cancel = true;
                }
            }
        }

        private void wbOriginal_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            try
            {
                // Shows the failure text in the loading control; if that throws, a message box
                // reports it instead.
                _loading.ShowLoading(e.Exception.Message);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ",网页请求失败！");
            }
        }

        private void backBarIconButton_click(object sender, EventArgs e)
        {
            // Moves the current page to forwardHistory and shows the new top. With C over B over
            // A, Back leaves B over A and shows B; a second Back leaves only A and disables the
            // button.
            forwardhBarIconButton.IsEnabled = true;
            forwardHistory.Push(backHistory.Pop());
            isBack = true;
            wbOriginal.Navigate(backHistory.Peek());
            if (backHistory.Count <= 1)
            {
                backBarIconButton.IsEnabled = false;
            }
        }

        private void forwardhBarIconButton_click(object sender, EventArgs e)
        {
            // Navigates without a flag, so Navigated pushes the page back onto backHistory and
            // enables Back again.
            wbOriginal.Navigate(forwardHistory.Pop());
            if (forwardHistory.Count == 0)
            {
                forwardhBarIconButton.IsEnabled = false;
            }
        }

        private void refreshBarIconButton_click(object sender, EventArgs e)
        {
            // Reloads the top of backHistory; isRefresh stops Navigated from pushing it a second
            // time.
            isRefresh = true;
            wbOriginal.Navigate(backHistory.Peek());
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            wbOriginal = null;
        }
    }
}
