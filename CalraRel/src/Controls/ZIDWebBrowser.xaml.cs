/*
 * Shows itemInfo's HTML in a browser and intercepts links of the form about:kind:value, running
 * app actions instead of navigating. Any other navigation is allowed and flagged in
 * IsUrlNavigation. After each page load it hides the page's loading indicator and shows the app
 * bar if it has buttons.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL;
using CalraRel.Controls.UIControl;

namespace CalraRel.Controls
{
    /// <summary>
    /// 首页HTML：显示频道列表返回的OrgHTML，页面中的about:链接执行频道的操作
    /// </summary>
    public partial class ZIDWebBrowser : UserControl
    {
        public PhoneApplicationPage ApplicationPage { get; set; }
        public string PageFrom { get; set; }
        public ApplicationBar _appBar { get; set; }
        public ItemInfo itemInfo { get; set; }
        public Loading _loading { get; set; }
        public string applicationName { get; set; }
        /// <summary>
        /// 是否已打开网页链接(返回键时恢复OrgHTML)
        /// </summary>
        public bool IsUrlNavigation { get; set; }

        public ZIDWebBrowser(double width, double height)
        {
            InitializeComponent();
            this.Width = width;
            this.Height = height;
            this.channelWebBrowser.Width = width;
            this.channelWebBrowser.Height = height;
        }

        #region "加载首页HTML"

        public void LoadZIDList()
        {
            // The flag is cleared before the HTML is shown, so it is set again only when a later
            // ordinary link is followed.
            IsUrlNavigation = false;
            channelWebBrowser.NavigateToString(itemInfo.OrgHTML.Unicode2HTML(true));
        }

        private void channelWebBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            _loading.Visibility = Visibility.Collapsed;
            if (_appBar.Buttons != null && _appBar.Buttons.Count > 0)
            {
                _appBar.IsVisible = true;
            }
        }

        /// <summary>
        /// about:actionitems:ZID / about:actiongroup:ZID 打开频道，about:actionitem: 打开操作，其他链接作为网页打开
        /// </summary>
        private void channelWebBrowser_Navigating(object sender, NavigatingEventArgs e)
        {
            string uri = e.Uri.ToString();
            // "about:actionitem:12" splits into "about", "actionitem" and "12"; "about:blank"
            // gives only two parts, so it counts as an ordinary page.
            string[] urlArray = uri.Split(new char[] { ':' });
            // Only about: links (about:actionitem:12) are actions; an address with a port or a
            // colon in its path or query is an ordinary page.
            if (urlArray.Length > 2 && string.Equals(urlArray[0], "about"))
            {
                // Every matching about: link is cancelled, even when its second part names no
                // known kind.
                e.Cancel = true;
                // These two kinds are matched case-sensitively, while actionitem is compared after
                // lower-casing.
                if (string.Equals(urlArray[1], "actionitems") || string.Equals(urlArray[1], "actiongroup"))
                {
                    // The third part is parsed as the ZID.
                    UIControlShow.GetActionItemsByZID(this.ApplicationPage, Parse.ParseInt(urlArray[2]), 0, this.PageFrom);
                }
                else if (string.Equals(urlArray[1].ToLower(), "actionitem"))
                {
                    // A numeric third part is passed on its own with mode 2; otherwise the whole
                    // link is passed with mode 0.
                    if (StringFun.IsNumber(urlArray[2]))
                    {
                        UIControlShow.ReturnNewActionItem(this.ApplicationPage, urlArray[2], 2, 0, this.PageFrom);
                    }
                    else
                    {
                        UIControlShow.ReturnNewActionItem(this.ApplicationPage, uri, 0, 0, this.PageFrom);
                    }
                }
            }
            else
            {
                IsUrlNavigation = true;
            }
        }

        #endregion
    }
}
