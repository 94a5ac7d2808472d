/*
 * Shows one content page in a web browser control and rebuilds the page's application bar to match
 * it. An ActionItem describes each page. LoadContentData either reads that page's cached XML from
 * isolated storage or posts a request, and the XML reply comes back to BindContentData.
 * BindContentData parses the reply, may cache it, builds bar buttons and menu items, renders HTML
 * and prefetches the next page. Bar clicks and custom links caught in the browser's Navigating
 * event become ActionItems and pass through ActionResult, which reloads in place, calls a server
 * action or navigates to another page. These paths all read and replace shared fields: the back
 * stack, the current item and the parsed content.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Device.Location;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using ZENDENEX.MODEL.Basic;
using ZENDENEX.MODEL;
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using ZENDENEX.MODEL.Param;
using ZENDENEX.FUNC;
using System.ComponentModel;
using System.Collections.ObjectModel;
using CalraRel.Controls.UIControl;
using Microsoft.Phone.Shell;

namespace CalraRel.Controls
{
    public partial class Show : UserControl
    {
        /// <summary>
        /// Root frame used by ShowImage to navigate; ActionResult(ActionItem) fetches it again on
        /// every call.
        /// </summary>
        PhoneApplicationFrame mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
        /// <summary>
        /// Status or error text last passed to the loading overlay; each failure or retry branch
        /// overwrites it before calling ControlShowChanage.
        /// </summary>
        string message = Message.ReturnErrorInfo(-7);
        IsolatedStorage isolatedStorage;
        StorageKey storageKey;
        ContentInfo contentInfo;
        ActionItem cacheActionItem;
        /// <summary>
        /// Items created locally for bar buttons the server does not supply; so far only the SMS
        /// share entry, which smsShare_Click looks up by name.
        /// </summary>
        Collection<ActionItem> showActionItems;
        /// <summary>
        /// Stack of items shown in this control: the last entry is the current page and the one
        /// before it is what the back button returns to.
        /// </summary>
        Collection<ActionItem> backActionItems;
        /// <summary>
        /// Item whose server action is in flight; ActionResult(string) reads its UIControl to
        /// choose a follow-up and sends it again when the user retries.
        /// </summary>
        ActionItem _actionResult;
        ActionResultInfo actionResultInfo;
        string applicationName = string.Empty;
        string originalURL = string.Empty;
        int fontSize = 15;
        string title = string.Empty;
        string smsShareName = "短信分享";
        string backUpName = "返回";

        /// <summary>
        /// Suffixes that keep the cached XML key and its expiry key for the same page apart.
        /// </summary>
        string cacheContentName = "show";
        string cachetimeName = "cachetime";

        public string PageFrom { get; set; }

        public bool IsPivot { get; set; }

        public Loading _loading { get; set; }
        public ApplicationBar _AppBar { get; set; }
        public ActionItem _actionItem { get; set; }

        public PhoneApplicationPage ApplicationPage { get; set; }

        /// <summary>
        /// Sent with every content and prefetch request URL; only "nav" links in the page change
        /// it.
        /// </summary>
        int navID = 0;
        /// <summary>
        /// True while returning along the back stack, so LoadContentData does not push the
        /// revisited item again.
        /// </summary>
        bool isBack;
        public string WebHtml = null;
        /// <summary>
        /// True when the current page is being reloaded rather than newly opened; it skips the
        /// cache and the back-stack push.
        /// </summary>
        bool isRefresh = false;
        /// <summary>
        /// Decides whether BindContentData puts a back button on the bar.
        /// </summary>
        bool hasBack = false;
        bool loadBackActionItem;
        int ZID;
        public bool IsUrlNavigation = false;
        /// <summary>
        /// Browser height chosen in wbContentShow_LoadCompleted; if that handler finds a bar with
        /// no buttons, it keeps the previous value.
        /// </summary>
        double wbHeight;

        /// <summary>
        /// The control and its browser both take the given size; the XAML supplies the rest through
        /// InitializeComponent.
        /// </summary>
        public Show(double width, double height)
        {
            InitializeComponent();

            //拉伸方向
            base.Width = width;
            base.Height = height;
            //横向竖向的内容区域宽度和高度，由于WP目前只支持竖向所以先这样赋值wbContentShow的高度
            wbContentShow.Width = base.Width;
            wbContentShow.Height = base.Height;

            // Application display name, used as the caption of message boxes and toasts.
            applicationName = Application.Current.Resources["ApplicationName"].ToString();

            isolatedStorage = new IsolatedStorage();
            contentInfo = new ContentInfo();
            actionResultInfo = new ActionResultInfo();
            storageKey = new StorageKey();
        }

        /// <summary>
        /// Drops every reference to the current page, back stack and pending action, then removes
        /// the grid's child elements. After this, _actionItem must be set again before
        /// LoadContentData is called.
        /// </summary>
        public void ClearResource()
        {
            _actionItem = null;
            cacheActionItem = null;
            _actionResult = null;
            if (showActionItems != null)
            {
                showActionItems.Clear();
                showActionItems = null;
            }
            if (backActionItems != null)
            {
                backActionItems.Clear();
                backActionItems = null;
            }
            if (actionResultInfo != null)
            {
                actionResultInfo = null;
            }
            ClearContentInfo();
            // Removes the visual children of the content grid through the shared helper.
            UIControl.Function.RemoveUIElement(this.gridContentShow.Children);
        }

        /// <summary>
        /// Empties each list inside the parsed content before dropping it, so contentInfo stays
        /// null until the next reply or cache read is parsed.
        /// </summary>
        void ClearContentInfo()
        {
            if (contentInfo != null)
            {
                if (contentInfo.actionItems != null)
                {
                    contentInfo.actionItems.Clear();
                    contentInfo.actionItems = null;
                }
                if (contentInfo.CacheActionItems != null)
                {
                    contentInfo.CacheActionItems.Clear();
                    contentInfo.CacheActionItems = null;
                }
                if (contentInfo.contentItems != null)
                {
                    contentInfo.contentItems.Clear();
                    contentInfo.contentItems = null;
                }
                if (contentInfo.pageInfo != null)
                {
                    contentInfo.pageInfo = null;
                }
                if (contentInfo.statusInfo != null)
                {
                    contentInfo.statusInfo = null;
                }
                contentInfo = null;
            }
        }

        /// <summary>
        /// 布局变换
        /// </summary>
        /// <param name="message"></param>
        public void ControlShowChanage(string message)
        {
            // Shows the loading overlay with the given text and hides the browser behind it; any
            // exception, for example from an unassigned _loading, is swallowed so a status update
            // never breaks the caller.
            try
            {
                _loading.ShowLoading(message);
                _loading.Opacity = 1;
                wbContentShow.Opacity = 0;
            }
            catch (Exception) { }
        }

        //内容请求处理
        /// <summary>
        /// 加载网页数据
        /// </summary>
        public void LoadContentData()
        {

            // Old content is discarded first, so bar clicks that arrive during the load find no
            // parsed content.
            ClearContentInfo();

            if (backActionItems == null)
            {
                backActionItems = new Collection<ActionItem>();
            }
            // Only genuinely new pages go on the back stack; back navigation and refreshes revisit
            // an item that is already there.
            if (!isBack && !isRefresh)
            {
                backActionItems.Add(_actionItem);
            }

            // The cached XML and its expiry share the prefix built from SourceID and ActionParam;
            // see GetStorageContentKey.
            string xml = isolatedStorage.ReadFile(GetStorageContentKey(_actionItem), false);
            // A missing expiry setting yields DateTime.Now, which the test below never finds to be
            // in the future, so a page without a stored expiry is always fetched from the network.
            DateTime dt = isolatedStorage.ReadIsolatedStorageSetting(GetStorageCacheTimeKey(_actionItem)) == null ? DateTime.Now : DateTime.Parse(isolatedStorage.ReadIsolatedStorageSetting(GetStorageCacheTimeKey(_actionItem)).ToString());
            // The cache is used only when XML exists, this is not a refresh, and the stored expiry
            // has not yet passed.
            if (!string.IsNullOrEmpty(xml) && !isRefresh && DateTime.Now < dt)
            {
                contentInfo = LoadXML.ReturnContentInfo(xml);
                BindContentData(contentInfo);
            }
            else
            {
                if (NetConnection.HaveConnection())
                {
                    if (!DesignerProperties.IsInDesignTool)
                    {
                        try
                        {
                            API api = new API();
                            // The request URL carries the URL-decoded ActionParam with the item's
                            // UIControl appended, plus navID; the other positional arguments are
                            // fixed.
                            api.Url = URLList.ShowURL(_actionItem.ZID, _actionItem.ActionID, _actionItem.SourceID, HttpUtility.UrlDecode(_actionItem.ActionParam) + "&UIControl=" + _actionItem.UIControl, 0, navID, 0, 300);
                            // The reply arrives asynchronously at BindContentData(string); nothing
                            // after PostFile may assume the page has loaded.
                            api.APIDelegateProperty = BindContentData;
                            api.PostFile();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("错误：" + ex.Message);
                        }
                    }
                }
                else
                {
                    // Offline: the user is told, and the overlay keeps showing the same message
                    // because no reply will come to replace it.
                    MessageBox.Show(Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                    ControlShowChanage(Message.ReturnErrorInfo(0));
                }
            }
        }

        /// <summary>
        /// Builds the cache key from the item, e.g. SourceID "12" and ActionParam "p=1" give
        /// "12_p=1_show"; the expiry key for the same item is "12_p=1_cachetime".
        /// </summary>
        string GetStorageContentKey(ActionItem ai)
        {
            return ai.SourceID + "_" + ai.ActionParam + "_" + cacheContentName;
        }

        string GetStorageCacheTimeKey(ActionItem ai)
        {
            return ai.SourceID + "_" + ai.ActionParam + "_" + cachetimeName;
        }

        /// <summary>
        /// Fetches a page in the background only to store it in the cache, not to show it; failures
        /// are logged and never shown.
        /// </summary>
        void LoadCacheData(ActionItem actionItem)
        {
            if (NetConnection.HaveConnection())
            {
                if (!DesignerProperties.IsInDesignTool)
                {
                    try
                    {
                        // Kept in a field because the callback receives only the XML and needs
                        // this item to build the cache keys.
                        cacheActionItem = actionItem;
                        API api = new API();
                        // Unlike LoadContentData, this uses ActionParam without URL-decoding it.
                        api.Url = URLList.ShowURL(actionItem.ZID, actionItem.ActionID, actionItem.SourceID, actionItem.ActionParam + "&UIControl=" + actionItem.UIControl, 0, navID, 0, 300);
                        api.APIDelegateProperty = BindCacheData;
                        api.PostFile();
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.WriteLog("Show_LoadCacheData():" + ex.Message);
                    }
                }
            }
            else
            {
                // Without a connection the prefetch is skipped, and the user only sees a toast.
                Prompt.ShowToastPrompt(applicationName, Message.ReturnErrorInfo(0));
            }
        }

        /// <summary>
        /// 绑定网页数据
        /// </summary>
        /// <param name="strXML"></param>
        void BindContentData(string strXML)
        {
            // Callback for content requests. A successful reply is cached and displayed. A failed
            // status shows its return code in the overlay. An unparsable or empty reply lets the
            // user retry or give up.
            try
            {
                if (!string.IsNullOrEmpty(strXML))
                {
                    contentInfo = LoadXML.ReturnContentInfo(strXML);
                    if (contentInfo != null && contentInfo.statusInfo != null)
                    {
                        if (contentInfo.statusInfo.Status)
                        {
                            // Successful replies are written to storage when the item has a
                            // positive CacheTime or the control sits in a pivot.
                            if ((_actionItem.CacheTime > 0 || IsPivot))
                            {
                                bool isSave = false;
                                // The flag passed with the expiry is true only when the item
                                // itself asks for caching.
                                if (_actionItem.CacheTime > 0)
                                {
                                    isSave = true;
                                }
                                isolatedStorage.WriteFile(GetStorageContentKey(_actionItem), strXML, false);
                                // GetCacheTime turns CacheTime into the expiry that
                                // LoadContentData later compares with the current time.
                                isolatedStorage.WirteIsolatedStorageSetting(GetStorageCacheTimeKey(_actionItem), UIControl.Function.GetCacheTime(_actionItem.CacheTime), isSave);
                            }
                            // The locally made items are rebuilt for every page, so the old
                            // entries are cleared here to keep the SMS entry from piling up.
                            if (showActionItems != null && showActionItems.Count > 0)
                            {
                                showActionItems.Clear();
                            }
                            BindContentData(contentInfo);
                        }
                        else
                        {
                            // The server answered but reported failure; its return code becomes
                            // the overlay text.
                            message = contentInfo.statusInfo.ReturnCode;
                            ControlShowChanage(message);
                        }
                    }
                    else
                    {
                        // The reply could not be parsed or had no status; OK reloads, Cancel
                        // leaves the error in the overlay.
                        MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OKCancel);
                        if (result == MessageBoxResult.OK)
                        {
                            message = Message.ReturnErrorInfo(-8);
                            // Retrying is a refresh, so LoadContentData does not push _actionItem
                            // onto the back stack a second time.
                            isRefresh = true;
                            LoadContentData();
                        }
                        else
                        {
                            message = Message.ReturnErrorInfo(2);
                            ControlShowChanage(message);
                        }
                    }
                }
                else
                {
                    // An empty reply gets the same retry choice, but with a different error
                    // message.
                    MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        message = Message.ReturnErrorInfo(-8);
                        isRefresh = true;
                        LoadContentData();
                    }
                    else
                    {
                        message = Message.ReturnErrorInfo(3);
                        ControlShowChanage(message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is only logged, so the loading overlay may stay on screen.
                ErrorLog.WriteLog("Show_BindContentData():" + ex.Message);
            }
        }

        /// <summary>
        /// Callback for prefetches: only a parsed reply whose status is true is stored, and nothing
        /// is displayed. The expiry is always written with the flag set to true.
        /// </summary>
        void BindCacheData(string strXML)
        {
            if (!string.IsNullOrEmpty(strXML))
            {
                ContentInfo ci = LoadXML.ReturnContentInfo(strXML);
                if (ci != null && ci.statusInfo != null && ci.statusInfo.Status)
                {
                    isolatedStorage.WriteFile(GetStorageContentKey(cacheActionItem), strXML, false);
                    isolatedStorage.WirteIsolatedStorageSetting(GetStorageCacheTimeKey(cacheActionItem), UIControl.Function.GetCacheTime(_actionItem.CacheTime), true);
                }
            }
        }
        /// <summary>
        /// 绑定网页数据
        /// </summary>
        /// <param name="contentInfo"></param>
        void BindContentData(ContentInfo contentInfo)
        {
            // A page marked as the start-up page stores its item under the start-read key.
            if (contentInfo.statusInfo.IsStartUp)
            {
                isolatedStorage.WirteIsolatedStorageSetting(storageKey.StartReadKey, _actionItem, true);
            }

            // On a forward load the back button appears once the stack holds at least two items.
            // On a back load, isBack is cleared only when the stack has shrunk to a single item.
            if (!isBack)
            {
                if (backActionItems != null && backActionItems.Count > 1)
                {
                    hasBack = true;
                }
                else
                {
                    hasBack = false;
                }
            }
            else
            {
                if (backActionItems != null && backActionItems.Count <= 1)
                {
                    hasBack = false;
                    isBack = false;
                }
            }

            // The bar is rebuilt from nothing for every page, so earlier buttons and menu items
            // are removed first.
            if (_AppBar != null)
            {
                if (_AppBar.Buttons != null && _AppBar.Buttons.Count > 0)
                {
                    _AppBar.Buttons.Clear();
                }

                if (_AppBar.MenuItems != null && _AppBar.MenuItems.Count > 0)
                {
                    _AppBar.MenuItems.Clear();
                }
            }

            if (showActionItems == null)
            {
                showActionItems = new Collection<ActionItem>();
            }
            // Counts the bar slots used so far; it decides which entries become icon buttons and
            // which go into the menu.
            int i = 0;
            //返回上一级，仅限于点击网页请求过来的
            if (hasBack)
            {
                // Placed first so it always takes the leftmost icon slot.
                ApplicationBarIconButton BackBarIconBtn = new ApplicationBarIconButton();
                BackBarIconBtn.IconUri = new Uri(ActionImage.GetActionImage(backUpName), UriKind.RelativeOrAbsolute);
                BackBarIconBtn.Text = backUpName;
                BackBarIconBtn.Click += new System.EventHandler(BackBarIconBtn_Click);
                _AppBar.Buttons.Add(BackBarIconBtn);
                i++;
            }
            if (!string.IsNullOrEmpty(contentInfo.Title))
            {
                title = contentInfo.Title;
            }
            //短信分享
            ApplicationBarIconButton barIconSms = new ApplicationBarIconButton();
            barIconSms.Text = smsShareName;

            barIconSms.IconUri = new Uri(ActionImage.GetActionImage(barIconSms.Text), UriKind.RelativeOrAbsolute);
            barIconSms.Click += new EventHandler(smsShare_Click);
            _AppBar.Buttons.Add(barIconSms);
            // A copy of the current item named after the share button is recorded so
            // smsShare_Click can find it by name.
            showActionItems.Add(UIControl.Function.ReturnNewActionItem(_actionItem, smsShareName));
            i++;
            //重新刷新本页
            if (contentInfo.CanRefresh)
            {
                // The refresh button uses one slot and is added only when the content allows
                // refreshing.
                ApplicationBarIconButton barIconRefresh = new ApplicationBarIconButton();
                barIconRefresh.Text = "刷新";
                barIconRefresh.IconUri = new Uri(ActionImage.GetActionImage(barIconRefresh.Text), UriKind.RelativeOrAbsolute);
                barIconRefresh.Click += new EventHandler(barIconRefresh_Click);
                _AppBar.Buttons.Add(barIconRefresh);
                i++;
            }
            //加载barIcon菜单
            if (contentInfo.actionItems != null && contentInfo.actionItems.Count > 0)
            {
                // The counter rises before each test, so with back and refresh present (i = 3),
                // the first server action becomes button 4 and every later one a menu item; with
                // only SMS present (i = 1), three actions fit as buttons.
                foreach (ActionItem ai in contentInfo.actionItems)
                {
                    i++;
                    // The phone application bar allows at most four icon buttons; everything
                    // beyond that goes into the text menu.
                    if (i <= 4)
                    {
                        ApplicationBarIconButton barIconBtn = new ApplicationBarIconButton();
                        barIconBtn.IconUri = new Uri(ActionImage.GetActionImage(ai.ActionName), UriKind.RelativeOrAbsolute);
                        barIconBtn.Text = ai.ActionName;
                        barIconBtn.Click += new EventHandler(barIconBtn_Click);
                        _AppBar.Buttons.Add(barIconBtn);
                    }
                    else
                    {
                        ApplicationBarMenuItem barMenuItem = new ApplicationBarMenuItem();
                        barMenuItem.Text = ai.ActionName;
                        barMenuItem.Click += new EventHandler(barMenuItem_Click);
                        _AppBar.MenuItems.Add(barMenuItem);
                    }
                }
            }
            // Full screen takes an icon slot only when one is free. For example, with i = 3 it
            // becomes the fourth button, and a following original-URL entry then falls into the
            // menu.
            if (i >= 4)
            {
                ApplicationBarMenuItem barMenuItemFullScreen = new ApplicationBarMenuItem();
                barMenuItemFullScreen.Text = "全屏";
                barMenuItemFullScreen.Click += new EventHandler(barMenuFullScreen_Click);
                _AppBar.MenuItems.Add(barMenuItemFullScreen);
            }
            else
            {
                ApplicationBarIconButton barIconFullScreen = new ApplicationBarIconButton();
                barIconFullScreen.Text = "全屏";
                barIconFullScreen.IconUri = new Uri(ActionImage.GetActionImage(barIconFullScreen.Text), UriKind.Relative);
                barIconFullScreen.Click += new EventHandler(barMenuFullScreen_Click);
                _AppBar.Buttons.Add(barIconFullScreen);
                i++;
            }
            if (!string.IsNullOrEmpty(contentInfo.URL))
            {
                if (i >= 4)
                {
                    // The address is stored in both branches, because barMenuItemOriginal_Click
                    // reads it no matter which kind of entry was clicked.
                    originalURL = contentInfo.URL;
                    ApplicationBarMenuItem barMenuItemOriginal = new ApplicationBarMenuItem();
                    barMenuItemOriginal.Text = "打开原始网页";
                    barMenuItemOriginal.Click += new EventHandler(barMenuItemOriginal_Click);
                    _AppBar.MenuItems.Add(barMenuItemOriginal);
                }
                else
                {
                    originalURL = contentInfo.URL;
                    ApplicationBarIconButton barIconOriginal = new ApplicationBarIconButton();
                    barIconOriginal.Text = "打开原始网页";
                    barIconOriginal.IconUri = new Uri(ActionImage.GetActionImage(barIconOriginal.Text), UriKind.Relative);
                    barIconOriginal.Click += new EventHandler(barMenuItemOriginal_Click);
                    _AppBar.Buttons.Add(barIconOriginal);
                    i++;
                }

            }
            // Content is either raw HTML from the server or HTML generated from the parsed items
            // with the current fontSize.
            WebHtml = string.Empty;
            if (!string.IsNullOrEmpty(contentInfo.OrgHtml))
            {
                // Raw HTML is only converted, so the font menu is not offered for it; fontSize
                // affects only generated HTML.
                WebHtml = StringFun.Unicode2HTML(contentInfo.OrgHtml, true);
            }
            else
            {
                // Generated pages get three font entries; they share one handler, which tells them
                // apart by their text.
                WebHtml = HtmlShow.LoadWebContent(contentInfo, true, fontSize);

                ApplicationBarMenuItem barMenuItembig = new ApplicationBarMenuItem();
                barMenuItembig.Text = "大字体";
                barMenuItembig.Click += new EventHandler(barMenuItemFontSize_Click);
                _AppBar.MenuItems.Add(barMenuItembig);

                ApplicationBarMenuItem barMenuItemmid = new ApplicationBarMenuItem();
                barMenuItemmid.Text = "中字体";
                barMenuItemmid.Click += new EventHandler(barMenuItemFontSize_Click);
                _AppBar.MenuItems.Add(barMenuItemmid);

                ApplicationBarMenuItem barMenuItemsmall = new ApplicationBarMenuItem();
                barMenuItemsmall.Text = "小字体";
                barMenuItemsmall.Click += new EventHandler(barMenuItemFontSize_Click);
                _AppBar.MenuItems.Add(barMenuItemsmall);
            }
            if (!string.IsNullOrEmpty(WebHtml))
            {
                // Nothing is shown for an empty result, and the loading overlay then stays until
                // something else changes it.
                this.wbContentShow.NavigateToString(WebHtml);
            }
            if (contentInfo.pageInfo != null && contentInfo.pageInfo.NextActionItem != null)
            {
                // The prefetch is queued on the dispatcher so it runs after the current page has
                // been bound; the lambda captures the parameter, which is the same parsed content.
                base.Dispatcher.BeginInvoke(delegate
                {
                    LoadCacheData(contentInfo.pageInfo.NextActionItem); //预缓存读取下一页
                });
            }
        }

        /// <summary>
        /// Hides the bar and shows the overlay, then reloads the current item from the network
        /// without pushing it onto the back stack again.
        /// </summary>
        void barIconRefresh_Click(object sender, EventArgs e)
        {
            message = Message.ReturnErrorInfo(-8);
            ControlShowChanage(message);
            _AppBar.IsVisible = false;
            isRefresh = true;
            LoadContentData();
        }

        /// <summary>
        /// Finds the server action by button text; with duplicate names the first match wins.
        /// </summary>
        void barIconBtn_Click(object sender, EventArgs e)
        {
            string actionName = ((ApplicationBarIconButton)sender).Text;
            foreach (ActionItem ai in contentInfo.actionItems)
            {
                if (string.Equals(actionName, ai.ActionName))
                {
                    ActionResult(ai);
                    break;
                }
            }
        }

        /// <summary>
        /// Shares the current item's copy recorded under the share name, together with the page
        /// title.
        /// </summary>
        void smsShare_Click(object sender, EventArgs e)
        {
            if (showActionItems != null && showActionItems.Count > 0)
            {
                foreach (ActionItem ai in showActionItems)
                {
                    if (string.Equals(ai.ActionName, smsShareName))
                    {
                        UIControlShow.SmsShare(ai, title);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Example: with the stack [A, B, C], C is removed and B is opened with isBack set, so
        /// LoadContentData does not push B again and the stack stays [A, B].
        /// </summary>
        void BackBarIconBtn_Click(object sender, EventArgs e)
        {
            if (backActionItems != null && backActionItems.Count > 1)
            {
                ActionItem tempActionItem = backActionItems[backActionItems.Count - 2];
                backActionItems.RemoveAt(backActionItems.Count - 1);
                isBack = true;
                ActionResult(tempActionItem);
            }
        }

        /// <summary>
        /// Same lookup as barIconBtn_Click, but for actions that overflowed into the menu.
        /// </summary>
        void barMenuItem_Click(object sender, EventArgs e)
        {
            string actionName = ((ApplicationBarMenuItem)sender).Text;
            foreach (ActionItem ai in contentInfo.actionItems)
            {
                if (string.Equals(actionName, ai.ActionName))
                {
                    ActionResult(ai);
                    break;
                }
            }
        }

        /// <summary>
        /// Reads the chosen size from application resources; an unknown text keeps the current
        /// size. The page then reloads with isRefresh set, so it is fetched again instead of read
        /// from cache, and it is not pushed.
        /// </summary>
        void barMenuItemFontSize_Click(object sender, EventArgs e)
        {
            _AppBar.IsVisible = false;
            isRefresh = true;
            ApplicationBarMenuItem barMenuItem = sender as ApplicationBarMenuItem;
            string strBarMenuItem = barMenuItem.Text;
            switch (strBarMenuItem)
            {
                case "大字体":
                    fontSize = StringFun.GetQueryInt(Application.Current.Resources["BigFontSize"]);
                    break;
                case "中字体":
                    fontSize = StringFun.GetQueryInt(Application.Current.Resources["MidFontSize"]);
                    break;
                case "小字体":
                    fontSize = StringFun.GetQueryInt(Application.Current.Resources["SmallFontSize"]);
                    break;
                default:
                    break;
            }
            LoadContentData();
        }

        void barMenuItemOriginal_Click(object sender, EventArgs e)
        {
            // Builds a native open-URL action carrying the stored address, URL-encoded as its
            // SourceID, and hands it to page navigation.
            ActionItem item = new ActionItem();
            item.ActionName = "网页中的原始链接";
            item.ActionID = (long)ActionItemHelper.ActionItemEnum.OpenOrgLink;
            item.ActionType = (int)ActionItemHelper.ActionTypeEnum.Action_Native_OrgURL;
            item.SourceID = HttpUtility.UrlEncode(originalURL);
            PageNavigation.PageNavigate(ApplicationPage, item, PageFrom);
        }

        /// <summary>
        /// The same handler serves both the menu item and the icon button forms of full screen. The
        /// control's text records the state, and each click toggles it, the system tray and the bar
        /// mode.
        /// </summary>
        void barMenuFullScreen_Click(object sender, EventArgs e)
        {
            if (sender is ApplicationBarMenuItem)
            {
                ApplicationBarMenuItem barMenuItem = sender as ApplicationBarMenuItem;
                if (barMenuItem.Text == "全屏")
                {
                    SystemTray.IsVisible = false;
                    barMenuItem.Text = "原始屏幕";

                    wbContentShow.Height += 75; // 全屏时的高度，iphone、android为72，这个为75，因为这项比较正常点。

                    _AppBar.Mode = UIControl.Function.ReturnApplicationBarMode("mini");
                }
                else
                {
                    SystemTray.IsVisible = true;
                    barMenuItem.Text = "全屏";

                    // Taking away exactly what entering full screen added means alternate clicks
                    // bring back the earlier height.
                    wbContentShow.Height -= 75;

                    _AppBar.Mode = UIControl.Function.ReturnApplicationBarMode("default");
                }
            }
            else
            {
                // Any sender that is not a menu item is taken to be the icon button.
                ApplicationBarIconButton barIconButton = sender as ApplicationBarIconButton;
                if (barIconButton.Text == "全屏")
                {
                    SystemTray.IsVisible = false;
                    barIconButton.Text = "原始屏幕";

                    wbContentShow.Height += 75; // 全屏时的高度，iphone、android为72，这个为75，因为这项比较正常点。

                    _AppBar.Mode = UIControl.Function.ReturnApplicationBarMode("mini");
                }
                else
                {
                    SystemTray.IsVisible = true;
                    barIconButton.Text = "全屏";

                    wbContentShow.Height -= 75;

                    _AppBar.Mode = UIControl.Function.ReturnApplicationBarMode("default");
                }
            }
        }

        /// <summary>
        /// 后台发数据到前台执行
        /// </summary>
        /// <param name="action"></param>
        void ActionResult(ActionItem action)
        {
            // Sends an item to the handler for its type. Content items reload inside this control,
            // server actions are posted and answered through ActionResult(string), and every other
            // type leaves for another page.
            mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
            if (action != null)
            {
                switch (action.ActionType)
                {
                    case (int)ActionItemHelper.ActionTypeEnum.Content:
                        _AppBar.IsVisible = false;
                        isRefresh = false;
                        // Action names that begin with the two characters checked here always
                        // count as refreshes, so they skip the cache and the back-stack push.
                        if (StringFun.Left(action.ActionName, 2) == "随机")
                        {
                            isRefresh = true;
                        }
                        ControlShowChanage(Message.ReturnErrorInfo(-7));
                        _actionItem = action;
                        // Loading is queued on the dispatcher so the overlay and the hidden bar
                        // can update before the work starts.
                        base.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            LoadContentData();
                        }
                      ));

                        break;
                    case (int)ActionItemHelper.ActionTypeEnum.ActionResult:
                        if (NetConnection.HaveConnection())
                        {
                            API api = new API();
                            _actionResult = action;
                            api.Url = URLList.actionResultURL(action.ZID, action.ActionID, action.SourceID, action.ActionParam);
                            // The reply goes to the string overload, which can send further items
                            // back through this method.
                            api.APIDelegateProperty = ActionResult;
                            api.PostFile();
                        }
                        else
                        {
                            Prompt.ShowToastPrompt(applicationName, Message.ReturnErrorInfo(0));
                        }
                        break;
                    default:
                        // Before leaving, the current item is stored in App._RefreshActionItem,
                        // where the destination page can read it.
                        App._RefreshActionItem = _actionItem;
                        PageNavigation.PageNavigate(ApplicationPage, action, PageFrom);
                        break;
                }
            }
        }
        //调用服务端方法分析数据
        /// <summary>
        /// 后台发数据到前台执行
        /// </summary>
        /// <param name="strXML"></param>
        void ActionResult(string strXML)
        {
            // Parses a server action reply. If the reply holds items, each is sent back through
            // ActionResult(ActionItem). Otherwise, a true status triggers the follow-up chosen by
            // the pending item's UIControl and shows a toast; a false status shows its return code
            // in a message box.
            if (!string.IsNullOrEmpty(strXML))
            {
                actionResultInfo = LoadXML.ReturnActionResultInfo(strXML);
                if (actionResultInfo != null)
                {
                    if (actionResultInfo.statusInfo != null)
                    {
                        if (actionResultInfo.actionItems != null && actionResultInfo.actionItems.Count > 0)
                        {
                            foreach (ActionItem item in actionResultInfo.actionItems)
                            {
                                ActionResult(item);
                            }
                        }
                        else
                        {
                            if (actionResultInfo.statusInfo.Status)
                            {
                                // The follow-up is chosen by the UIControl of the item that
                                // started the action, not by anything in the reply.
                                switch (_actionResult.UIControl)
                                {
                                    case (int)ActionResultUIControlType.Back:
                                        if (!string.IsNullOrEmpty(PageFrom))
                                        {
                                            // Adds the refresh flag with the right separator, e.g.
                                            // "/Main.xaml" becomes "/Main.xaml?refresh=1" and
                                            // "/Main.xaml?id=3" becomes
                                            // "/Main.xaml?id=3&refresh=1".
                                            string url = PageFrom;
                                            if (PageFrom.IndexOf("?") == -1)
                                            {
                                                url += "?";
                                            }
                                            else
                                            {
                                                url += "&";
                                            }
                                            ApplicationPage.NavigationService.Navigate(new Uri(url + "refresh=1", UriKind.Relative));
                                            break;
                                        }
                                        break;
                                    case (int)ActionResultUIControlType.ClearBuffer:
                                        // Removes cached files through the storage helper, so
                                        // later loads go back to the network.
                                        isolatedStorage.ClearCacheFiles(false);
                                        break;
                                    case (int)ActionResultUIControlType.RefreshActionResult:
                                        ControlShowChanage(Message.ReturnErrorInfo(-8));
                                        // Reloads the current page through the Content path.
                                        ActionResult(_actionItem);
                                        break;
                                    case (int)ActionResultUIControlType.InputHeight:
                                        break;
                                    case (int)ActionResultUIControlType.Share:
                                        break;
                                    case (int)ActionResultUIControlType.Connect:
                                        break;
                                    default:
                                        break;
                                }
                                // A success toast is shown after the follow-up, even when that
                                // follow-up has already navigated away.
                                Prompt.ShowToastPrompt(applicationName, actionResultInfo.statusInfo.ReturnCode);
                            }
                            else
                            {
                                MessageBox.Show(actionResultInfo.statusInfo.ReturnCode, applicationName, MessageBoxButton.OK);
                            }
                        }
                    }
                    else
                    {
                        // A reply with no status offers to send the same action again.
                        MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OKCancel);
                        if (result == MessageBoxResult.OK)
                        {
                            message = Message.ReturnErrorInfo(-8);
                            ActionResult(_actionResult);
                        }
                        else
                        {
                            message = Message.ReturnErrorInfo(2);
                            ControlShowChanage(message);
                        }
                    }
                }
                else
                {
                    MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        message = Message.ReturnErrorInfo(-8);
                        ActionResult(_actionResult);
                    }
                    else
                    {
                        message = Message.ReturnErrorInfo(2);
                        ControlShowChanage(message);
                    }
                }
            }
            else
            {
                // An empty reply gets the same retry choice, but with a different error message.
                MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    message = Message.ReturnErrorInfo(-8);
                    ActionResult(_actionResult);
                }
                else
                {
                    message = Message.ReturnErrorInfo(3);
                    ControlShowChanage(message);
                }
            }
        }

        /// <summary>
        /// 响应网页按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void wbContentShow_Navigating(object sender, NavigatingEventArgs e)
        {
            // Catches every navigation in the browser. Web addresses are sent to the native URL
            // action. Addresses of the form scheme:key:param are cancelled and handled by key. Any
            // other address is allowed through.
            string uri = HttpUtility.UrlDecode(e.Uri.AbsoluteUri);
            //HTML的about:blank页面有问题
            if (uri.ToLower() == "about:blank")
            {
                // about:blank must be allowed through, or the browser cannot start from an empty
                // page.
                e.Cancel = false;
                return;
            }
            string[] strURIParam = e.Uri.ToString().Split(new char[] { ':' });
            if (strURIParam[0].ToLower() == "http" || strURIParam[0].ToLower() == "https")
            {
                ActionItem item = new ActionItem();
                // Ordinary web links are opened through the native URL action instead of inside
                // this browser.
                item.ActionType = (int)ActionItemHelper.ActionTypeEnum.Action_Native_OrgURL;
                item.SourceID = HttpUtility.UrlEncode(uri);
                ActionResult(item);
                e.Cancel = true;
                return;
            }
            string preKey = "";
            string param = "";
            // Example: "x:link:abc:def" gives the key "link" and the parameter "abc:def", because
            // the loop puts the extra parts back together and the last colon is trimmed. An
            // address with fewer than three parts is not handled here.
            if (strURIParam.Length >= 3)
            {
                e.Cancel = true;
                preKey = strURIParam[1];
                for (int i = 2; i < strURIParam.Length; i++)
                {
                    param = param + strURIParam[i] + ":";
                }
                param = param.Substring(0, param.Length - 1);

            }
            else
            {
                e.Cancel = false;
                return;
            }
            e.Cancel = true;
            switch (preKey.ToLower())
            {
                case "link":
                    // A link parameter becomes the SourceID of a new item, and the original
                    // address is left empty.
                    OpenLink(string.Empty, param);
                    break;
                case "action":
                    if (contentInfo != null && contentInfo.actionItems != null && contentInfo.actionItems.Count > 0)
                    {
                        loadBackActionItem = true;
                        // The parameter is read as an index into the page's server actions.
                        ActionItem item = contentInfo.actionItems[StringFun.GetQueryInt(param)];
                        ActionResult(item);
                    }
                    break;
                case "actionitem":
                    // A numeric parameter opens a form-value content item; anything else is passed
                    // with zero type and id.
                    if (StringFun.IsNumber(param))
                    {
                        UIControlShow.ReturnNewActionItem(ApplicationPage, param, (int)ActionItemHelper.ActionTypeEnum.Content, (int)ActionItemHelper.ActionItemEnum.GetValueFromForm, PageFrom);
                    }
                    else
                    {
                        UIControlShow.ReturnNewActionItem(ApplicationPage, param, 0, 0, PageFrom);
                    }
                    break;
                case "actiongroup":
                case "actionitems":
                    // The parameter is parsed as a ZID, and that group's actions are requested.
                    ZID = ZENDENEX.FUNC.Parse.ParseInt(param);
                    UIControlShow.GetActionItemsByZID(ApplicationPage, ZID, 0, PageFrom);
                    break;
                case "linkorimg":
                    {
                        try
                        {
                            string[] linkorimg = param.Split(new char[] { ':' });
                            // The parameter must hold exactly two colon-separated parts: the first
                            // is a link and the second an image address; any other shape is
                            // ignored.
                            if (linkorimg.Length == 2)
                            {
                                MessageBoxResult linkorimgResult = MessageBox.Show("请选择要打开链接还是图片？选择“OK”打开链接，“Cancel”打开图片", applicationName, MessageBoxButton.OKCancel);
                                if (linkorimgResult == MessageBoxResult.OK)
                                {
                                    OpenLink(linkorimg[0], linkorimg[0]);
                                }
                                else if (linkorimgResult == MessageBoxResult.Cancel)
                                {
                                    ShowImage(linkorimg[1]);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.WriteLog("Show_wbContentShow_Navigating()_linkorimg:" + ex.Message);
                            // The exception is logged and then rethrown to the browser's event
                            // source.
                            throw;
                        }
                        break;
                    }
                case "viewlink":
                    // Here the parameter goes in as the original address, which OpenLink
                    // base64-decodes, with the fixed SourceID "0".
                    OpenLink(param, "0");
                    break;
                case "down":
                    {
                        MessageBoxResult rightResult = MessageBox.Show("您确实要下载这个文件吗？", applicationName, MessageBoxButton.OKCancel);
                        // The parameter is unescaped and base64-decoded before the answer is
                        // checked; the file opens in the system browser only after OK.
                        string url = Encrypt.DecodeBase64(Uri.UnescapeDataString(param));
                        if (rightResult == MessageBoxResult.OK)
                        {
                            WebBrowserTask task = new WebBrowserTask();
                            task.Uri = new Uri(url, UriKind.RelativeOrAbsolute);
                            task.Show();

                        }
                        break;
                    }
                case "nav": //点击“我的追书”封面跟踪的
                    // Updates navID for every later request, then opens the parameter from the
                    // current item's SourceID.
                    navID = ZENDENEX.FUNC.StringFun.GetQueryInt(param);
                    OpenLink(_actionItem.SourceID, param);
                    break;
                case "image":
                    // Opens the image viewer only after the user confirms.
                    MessageBoxResult imageResult = MessageBox.Show("您确实要打开图片浏览器缩放查看这张图片？", applicationName, MessageBoxButton.OKCancel);
                    if (imageResult == MessageBoxResult.OK)
                    {
                        ShowImage(param);
                    }
                    break;
            }
        }

        void wbContentShow_LoadCompleted(object sender, NavigationEventArgs e)
        {
            // Runs the application's HTML clean-up script inside the page once it has loaded.
            this.wbContentShow.InvokeScript("execScript", new string[] { App.ReplaceHtmlTag() });

            // Hides the loading overlay and shows the browser again.
            _loading.Opacity = 0;
            wbContentShow.Opacity = 1;

            wbContentShow.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            // The browser height depends on whether the bar shows buttons; e.g. for a control 800
            // high it becomes 697 with visible bar buttons and 780 without a bar or during URL
            // navigation.
            if (!IsUrlNavigation)
            {
                if (_AppBar != null)
                {
                    if (_AppBar.Buttons != null && _AppBar.Buttons.Count > 0)
                    {
                        _AppBar.IsVisible = true;
                        wbHeight = base.Height - 103;
                    }
                }
                else
                {
                    wbHeight = base.Height - 20;
                }
            }
            else
            {
                wbHeight = base.Height - 20;
            }

            wbContentShow.Height = wbHeight;

            // The loaded address is checked after this handler returns, through the dispatcher.
            Dispatcher.BeginInvoke(delegate()
            {
                UIControl.Function.CheckTabbaoUrl(e.Uri.ToString());
            });
        }

        /// <summary>
        /// Opens a link as a Content-style item copied from the current one, so it loads inside
        /// this control when the current item is Content. The first argument is base64-decoded and
        /// kept as the original address for the open-original entry.
        /// </summary>
        void OpenLink(string orgURL, string url)
        {
            originalURL = Encrypt.DecodeBase64(orgURL);

            ActionItem item = new ActionItem();
            item.ActionName = "打开网页链接";
            item.UIBack = true;
            // Copying ActionID, ZID and ActionType makes the link travel through the same
            // ActionResult branch as the page it came from.
            item.ActionID = _actionItem.ActionID;
            item.ZID = _actionItem.ZID;
            item.ActionType = _actionItem.ActionType;
            item.SourceID = url;
            loadBackActionItem = true;
            ActionResult(item);
        }

        /// <summary>
        /// Opens the image page through the root frame, not this page's navigation service.
        /// </summary>
        void ShowImage(string sourceID)
        {
            // sourceID is escaped as one query value, so an address with its own query arrives whole.
            mainFrame.Navigate(new Uri("/show/ShowImage.xaml?url=" + Uri.EscapeDataString(sourceID), UriKind.RelativeOrAbsolute));
        }

        void wbContentShow_ScriptNotify(object sender, NotifyEventArgs e)
        {
        }
    }
}
