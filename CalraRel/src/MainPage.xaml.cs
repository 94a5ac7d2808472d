/*
 * Runs the app's start page: it fetches the channel list from the server, or falls back to a
 * cached copy, then builds the application bar and picks one content view to show. A navigation
 * arrives at OnNavigatedTo, which reads the query string and calls LoadAllData. LoadAllData either
 * starts a background auto-registration, whose handler AutoRegisterResult stores the credentials
 * and resumes, or goes straight to LoadZIDList. LoadZIDList requests the update notice and the
 * channel list. The channel-list reply goes to BindZIDData(string), which parses it into the
 * shared itemInfo field and hands it to BindZIDData(ItemInfo) to build the bar and the view. The
 * bar handlers and the back key later read that same itemInfo, along with encryptUserInfo,
 * menuActionItem and browser.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.ComponentModel;

//引入zhuiapi
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using ZENDENEX.MODEL;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL.Basic;
using Microsoft.Phone.Tasks;

namespace CalraRel
{
    public partial class MainPage : PhoneApplicationPage
    {
        private PhoneApplicationFrame mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
        private long SCID;
        private int actionID, isPush, channelZID;
        private string encryptUserInfo = string.Empty, loginName = string.Empty, applicationName = string.Empty;
        /// <summary>
        /// Text that ControlShowChanage shows on the loading overlay; callers assign it first, and
        /// it starts as the code -1 error text.
        /// </summary>
        private string message = Controls.UIControl.Message.ReturnErrorInfo(-1);
        /// <summary>
        /// Replaced by every parse of channel-list XML, from the server or from the cache, and read
        /// later by the menu handlers and the back key.
        /// </summary>
        private ItemInfo itemInfo;
        private ApplicationBar mainBar;
        private IsolatedStorage isolatedStorage;
        private StorageKey storageKey;
        /// <summary>
        /// Every server-defined action that became a bar entry; menuActionItem_Click finds the
        /// clicked action here by its display name.
        /// </summary>
        private Collection<ActionItem> menuActionItem;
        /// <summary>
        /// Set only when BindZIDData picks the ZIDWebBrowser view, so it stays null for the other
        /// views; the back key and the full-screen toggle depend on it.
        /// </summary>
        private Controls.ZIDWebBrowser browser;
        /// <summary>
        /// Given to each child view as PageFrom and to the navigation helpers, so they know which
        /// page started them.
        /// </summary>
        private string pagePath = "/MainPage.xaml";

        public MainPage()
        {
            InitializeComponent();
            this.SupportedOrientations = SupportedPageOrientation.Portrait;
            
            // The page takes the host's current size; BindZIDData swaps these two values if the
            // channel data fixes the page to landscape.
            this.Width = Application.Current.Host.Content.ActualWidth;
            this.Height = Application.Current.Host.Content.ActualHeight;
            applicationName = Application.Current.Resources["ApplicationName"].GetQueryStr();
            // SCID decides two later branches: only 0 adds the log-out menu item, and only a value
            // above 0 lets "more channels" open MoreURL.
            SCID = Application.Current.Resources["SCID"].ParseInt();
            itemInfo = new ItemInfo();
            mainBar = new ApplicationBar();
            // The page is given its bar here, before it has any entries; LoadApplicationMenus and
            // BindZIDData fill it after the channel list arrives.
            this.ApplicationBar = mainBar;
            mainBar.Opacity = Controls.UIControl.Function.ReturnApplicationOpacity("half");
            isolatedStorage = new IsolatedStorage();
            storageKey = new StorageKey();
            menuActionItem = new Collection<ActionItem>();
        }

        #region "显示完成状态"

        /// <summary>
        /// Shows the current value of the message field on the loading overlay, so every caller
        /// sets message just before calling this.
        /// </summary>
        private void ControlShowChanage()
        {
            _loading.ShowLoading(message);
        }

        #endregion

        #region "创建执行栏"

        /// <summary>
        /// Rebuilds the bar from scratch. The icon buttons added here count toward the limit of
        /// four that BindZIDData enforces when it appends server actions. When logged in, this
        /// method adds settings always and manage and account only if they are not hidden, so
        /// between one and three icon buttons. When logged out it adds only the login button and
        /// returns early.
        /// </summary>
        private void LoadApplicationMenus(ItemInfo itemInfo)
        {
            ClearApplicationMenus();

            // A missing setting becomes an empty string. Log-out also writes an empty string, so
            // both cases count as logged out; the refreshed field is what barBtnLogin_Click later
            // checks.
            encryptUserInfo = isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) == null ? string.Empty : isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey).ToString();
            if (string.IsNullOrEmpty(encryptUserInfo))
            {
                ApplicationBarIconButton barBtnLogin = new ApplicationBarIconButton();
                barBtnLogin.IconUri = new Uri(ActionImage.GetActionImage("登录"), UriKind.RelativeOrAbsolute);
                barBtnLogin.Text = "登录|注册";
                // The same handler serves the logged-in "管理账户" button below; it sends the user to
                // account management or to login, based on encryptUserInfo.
                barBtnLogin.Click += new EventHandler(barBtnLogin_Click);
                mainBar.Buttons.Add(barBtnLogin);
                return;
            }

            ApplicationBarIconButton barBtnNew = new ApplicationBarIconButton();
            barBtnNew.IconUri = new Uri(ActionImage.GetActionImage("更新"), UriKind.Relative);
            barBtnNew.Text = "最新";
            barBtnNew.Click += new EventHandler(barBtnNew_Click);

            //隐藏『我追』
            if (!itemInfo.HideDZ)
            {
                // Added only when itemInfo.HideDZ is false; its caption comes from the "zendenex"
                // application resource rather than from a fixed string.
                ApplicationBarIconButton barBtnManage = new ApplicationBarIconButton();
                barBtnManage.IconUri = new Uri(ActionImage.GetActionImage("管理"), UriKind.Relative);
                barBtnManage.Text = Application.Current.Resources["zendenex"].GetQueryStr();
                barBtnManage.Click += new EventHandler(barBtnManage_Click);
                mainBar.Buttons.Add(barBtnManage);
            }

            ApplicationBarIconButton barBtnZendenexSet = new ApplicationBarIconButton();
            barBtnZendenexSet.IconUri = new Uri(ActionImage.GetActionImage("设置"), UriKind.RelativeOrAbsolute);
            barBtnZendenexSet.Text = "设置";
            barBtnZendenexSet.Click += new EventHandler(barBtnZendenexSet_Click);

            mainBar.Buttons.Add(barBtnZendenexSet);

            //隐藏『账户』
            if (!itemInfo.HideAccount)
            {
                // Added only when itemInfo.HideAccount is false. With both hide flags false, the
                // bar now holds three buttons, so exactly one server action can still become an
                // icon button.
                ApplicationBarIconButton barBtnLogin = new ApplicationBarIconButton();
                barBtnLogin.IconUri = new Uri(ActionImage.GetActionImage("账户"), UriKind.RelativeOrAbsolute);
                barBtnLogin.Text = "管理账户";
                barBtnLogin.Click += new EventHandler(barBtnLogin_Click);
                mainBar.Buttons.Add(barBtnLogin);
            }

            ApplicationBarMenuItem barMenuNotifiySet = new ApplicationBarMenuItem();
            barMenuNotifiySet.Text = "通知设置";
            barMenuNotifiySet.Click += new EventHandler(barBtnNotifitySet_Click);
            mainBar.MenuItems.Add(barMenuNotifiySet);

            ApplicationBarMenuItem barClearCache = new ApplicationBarMenuItem();
            barClearCache.Text = "清理缓存";
            barClearCache.Click += new EventHandler(barClearCache_Click);
            mainBar.MenuItems.Add(barClearCache);

            //地图
            ApplicationBarMenuItem barMenuMap = new ApplicationBarMenuItem();
            barMenuMap.Text = "地图";
            barMenuMap.Click += new EventHandler(barMenuMap_Click);

            //隐藏『更多频道』
            if (!itemInfo.HideMore)
            {
                // Added only when itemInfo.HideMore is false; the handler chooses between MoreURL
                // and the channel manager page.
                ApplicationBarMenuItem barMenuManageChannel = new ApplicationBarMenuItem();
                barMenuManageChannel.Text = "更多频道";
                barMenuManageChannel.Click += new EventHandler(barMenuManageChannel_Click);
                mainBar.MenuItems.Add(barMenuManageChannel);
            }

            // Log-out is offered only when the SCID resource parses to 0.
            if (SCID == 0)
            {
                ApplicationBarMenuItem barMenuLoginOut = new ApplicationBarMenuItem();
                barMenuLoginOut.Text = "注 销";
                barMenuLoginOut.Click += new EventHandler(barMenuLoginOut_Click);
                mainBar.MenuItems.Add(barMenuLoginOut);
            }
        }

        /// <summary>
        /// Switches state by the item's own caption: "全屏" hides the system tray and adds 30 to the
        /// browser's height, the other caption undoes both. Because it changes
        /// browser.channelWebBrowser, browser must already be set when this runs.
        /// </summary>
        private void barMenuFullScreen_Click(object sender, EventArgs e)
        {
            ApplicationBarMenuItem item = sender as ApplicationBarMenuItem;
            if (item.Text == "全屏")
            {
                SystemTray.IsVisible = false;
                item.Text = "原始屏幕";
                browser.channelWebBrowser.Height += 30;
            }
            else
            {
                SystemTray.IsVisible = true;
                item.Text = "全屏";
                browser.channelWebBrowser.Height -= 30;
            }
        }

        /// <summary>
        /// 清除页面菜单控件
        /// </summary>
        private void ClearApplicationMenus()
        {
            // Each collection is cleared only when it is non-null and non-empty, so this does
            // nothing when there is no bar or it is already empty.
            if (mainBar != null)
            {
                if (mainBar.Buttons != null && mainBar.Buttons.Count > 0)
                {
                    mainBar.Buttons.Clear();
                }
                if (mainBar.MenuItems != null && mainBar.MenuItems.Count > 0)
                {
                    mainBar.MenuItems.Clear();
                }
            }
        }

        #endregion

        #region "页面加载事件"

        /// <summary>
        /// Resets the deep-link fields on every arrival, then reads at most one query key, in the
        /// order refresh, actionitem, actionitems. For example, "?actionitem=12" sets actionID to
        /// 12 and isPush to 1, and the content for 12 opens after the view is built.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            actionID = 0;
            channelZID = 0;
            isPush = 0;
            bool refresh = false;
            if (this.NavigationContext.QueryString.Keys.Count > 0)
            {
                if (this.NavigationContext.QueryString.Keys.Contains("refresh"))
                {
                    refresh = this.NavigationContext.QueryString["refresh"].ToString().GetQueryBool();
                }
                else if (this.NavigationContext.QueryString.Keys.Contains("actionitem"))
                {
                    actionID = this.NavigationContext.QueryString["actionitem"].ToString().ParseInt();
                    isPush = 1;
                }
                else if (this.NavigationContext.QueryString.Keys.Contains("actionitems"))
                {
                    channelZID = this.NavigationContext.QueryString["actionitems"].ToString().ParseInt();
                    isPush = 1;
                }
            }
            base.OnNavigatedTo(e);
            // A back navigation without refresh=true keeps the content already on the page; only a
            // new navigation or an explicit refresh reloads everything.
            if (e.NavigationMode == NavigationMode.New || refresh)
            {
                _loading.ShowLoading(Controls.UIControl.Message.ReturnErrorInfo(-1));
                // The bar is hidden while the data loads, so the user cannot use entries from a
                // previous load.
                mainBar.IsVisible = false;
                LoadAllData();
            }
        }

        /// <summary>
        /// Auto-registration runs only when no login is stored and the BackgroundAutoReg resource
        /// is true; in every other case, including logged out with auto-registration off, it goes
        /// straight to LoadZIDList.
        /// </summary>
        private void LoadAllData()
        {
            encryptUserInfo = isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) == null ? string.Empty : isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey).ToString();
            Boolean backgroundAutoReg = Application.Current.Resources["BackgroundAutoReg"].GetQueryBool();
            if (string.IsNullOrEmpty(encryptUserInfo))
            {
                if (backgroundAutoReg)
                {
                    if (NetConnection.HaveConnection())
                    {
                        ZENDENEX.API.http.API registerAPI = new ZENDENEX.API.http.API() { Url = URLList.UserRegAutoURL(), APIDelegateProperty = new ZENDENEX.API.http.API.APIDelegate(AutoRegisterResult) };
                        registerAPI.PostFile();
                        // The notification flag is written to true as soon as the request is sent,
                        // before the registration result is known.
                        isolatedStorage.WirteIsolatedStorageSetting(storageKey.NotificationSetKey, true, true);
                    }
                    else
                    {
                        MessageBox.Show(Controls.UIControl.Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                    }
                    // Returning here means the channel list loads only from AutoRegisterResult
                    // after a successful registration; when offline, only the message box is
                    // shown.
                    return;
                }
            }
            LoadZIDList();
        }

        /// <summary>
        /// The local encryptUserInfo hides the field, so this method reads the stored login without
        /// updating the field that the login button checks.
        /// </summary>
        public void LoadZIDList()
        {
            string encryptUserInfo = isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) == null ? string.Empty : isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey).ToString();
            if (!string.IsNullOrEmpty(encryptUserInfo))
            {
                NotificationSet noti = new NotificationSet();
                // Push notifications are set up only when a login is stored.
                noti.PushNotification();
            }
            // The update-notice request is sent before the channel-list request; each reply goes
            // to its own handler.
            GetSoftUpdate();
            // Network calls are skipped when the page is rendered in a design tool.
            if (!DesignerProperties.IsInDesignTool)
            {
                try
                {
                    if (NetConnection.HaveConnection())
                    {
                        // BindZIDData is set as the handler for the reply XML of this request.
                        ZENDENEX.API.http.API channelAPI = new ZENDENEX.API.http.API() { Url = URLList.ChannelListURL(0, 0, 0, 0, null), APIDelegateProperty = new ZENDENEX.API.http.API.APIDelegate(BindZIDData) };
                        channelAPI.PostFile();
                    }
                    else
                    {
                        MessageBox.Show(Controls.UIControl.Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                        // Offline, the overlay keeps showing the code-0 error text, because no
                        // reply will arrive to replace it.
                        message = Controls.UIControl.Message.ReturnErrorInfo(0);
                        ControlShowChanage();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("错误：" + ex.Message);
                }
            }
        }

        /// <summary>
        /// 获取应用更新通知
        /// </summary>
        private void GetSoftUpdate()
        {
            try
            {
                if (NetConnection.HaveConnection())
                {
                    // Sends the last notice id stored on the device, so the reply can be compared
                    // with it in GetSoftUpdate(string).
                    ZENDENEX.API.http.API softUpdateAPI = new ZENDENEX.API.http.API() { Url = URLList.NotifyURL(isolatedStorage.ReadIsolatedStorageSetting(storageKey.SoftUpdateIDKey).ParseInt()), APIDelegateProperty = new ZENDENEX.API.http.API.APIDelegate(GetSoftUpdate) };
                    softUpdateAPI.PostFile();
                }
                else
                {
                    MessageBox.Show(Controls.UIControl.Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                    message = Controls.UIControl.Message.ReturnErrorInfo(0);
                    ControlShowChanage();
                }
            }
            catch (Exception ex)
            {
                // A failure here is only logged, so a broken update check never stops the channel
                // list from loading.
                ErrorLog.WriteLog("MainPage_GetSoftUpdate():" + ex.Message);
            }
        }

        /// <summary>
        /// Handles the update-notice reply, and only when its status is true. On a new install it
        /// stores the server's NewLastID without prompting, so old notices are never shown.
        /// Otherwise it prompts once for each newer id: with 5 stored and NewLastID 7, it writes 7
        /// first, then shows nitems[0]; on the next run 7 &gt; 7 fails, so Cancel does not bring
        /// the notice back.
        /// </summary>
        private void GetSoftUpdate(string strXML)
        {
            if (!string.IsNullOrEmpty(strXML))
            {
                SoftNotify softNotify = LoadXML.ReturnSoftNotify(strXML);
                if (softNotify != null && softNotify.statusInfo != null && softNotify.statusInfo.Status)
                {
                    if (App.IsNewInstall)
                    {
                        isolatedStorage.WirteIsolatedStorageSetting(storageKey.SoftUpdateIDKey, softNotify.NewLastID, true);
                    }
                    else
                    {
                        int lastNotifyID = isolatedStorage.ReadIsolatedStorageSetting(storageKey.SoftUpdateIDKey).ParseInt();

                        if (softNotify.nitems != null && softNotify.nitems.Count > 0 && softNotify.NewLastID > lastNotifyID)
                        {
                            isolatedStorage.WirteIsolatedStorageSetting(storageKey.SoftUpdateIDKey, softNotify.NewLastID, true);
                            MessageBoxResult result = MessageBox.Show(softNotify.nitems[0].NotifyTxt, applicationName, MessageBoxButton.OKCancel);
                            if (result == MessageBoxResult.OK)
                            {
                                WebBrowserTask webBrowserTask = new WebBrowserTask();
                                // DownURL must be an absolute URI, or building the Uri throws
                                // before the browser opens.
                                webBrowserTask.Uri = new Uri(softNotify.nitems[0].DownURL, UriKind.Absolute);
                                webBrowserTask.Show();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On success it stores the login string, the user name and the password, then calls
        /// LoadZIDList, which finds the new login and enables push. A failed status shows the
        /// server's ReturnCode, and an empty reply shows the code-5 error text.
        /// </summary>
        private void AutoRegisterResult(string strXML)
        {
            if (!string.IsNullOrEmpty(strXML))
            {
                AutoRegisterInfo autoRegisterInfo = LoadXML.ReturnAutoRegisterInfo(strXML);
                if (autoRegisterInfo != null && autoRegisterInfo.statusInfo != null)
                {
                    if (autoRegisterInfo.statusInfo.Status)
                    {
                        isolatedStorage.WirteIsolatedStorageSetting(storageKey.EncryptUserInfoKey, autoRegisterInfo.LoginStr, true);
                        isolatedStorage.WirteIsolatedStorageSetting(storageKey.UserNameKey, autoRegisterInfo.UserName, true);
                        isolatedStorage.WirteIsolatedStorageSetting(storageKey.PassWordKey, autoRegisterInfo.PassWord, true);
                        LoadZIDList();
                        return;
                    }
                    else
                    {
                        MessageBox.Show(autoRegisterInfo.statusInfo.ReturnCode, applicationName, MessageBoxButton.OK);
                    }
                }
            }
            else
            {
                MessageBox.Show(Controls.UIControl.Message.ReturnErrorInfo(5), applicationName, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Handles the channel-list reply. There are three failure paths: a status of false, XML
        /// that does not parse into a status, and an empty reply. Each one first tries the cached
        /// copy, and only if there is none asks the user: OK shows the code -2 text and reruns
        /// LoadAllData, while Cancel leaves the error text on the overlay.
        /// </summary>
        private void BindZIDData(string strXML)
        {
            if (!string.IsNullOrEmpty(strXML))
            {
                itemInfo = LoadXML.ReturnZIDList(strXML);
                if (itemInfo != null && itemInfo.statusInfo != null)
                {
                    if (itemInfo.statusInfo != null && itemInfo.statusInfo.Status)
                    {
                        // Only a reply with a true status is written to the cache file, so the
                        // fallback below always replays the last good list.
                        isolatedStorage.WriteFile(storageKey.ChannelListKey, strXML, true);
                        BindZIDData(itemInfo);
                        return;
                    }
                    else
                    {
                        // When a cached list exists, the error is not shown at all and the page
                        // binds the cached data instead.
                        bool bln = GetCacheChannelList();
                        if (!bln)
                        {
                            MessageBoxResult result = MessageBox.Show(itemInfo.statusInfo.ReturnCode + Controls.UIControl.Message.ReturnErrorInfo(1), applicationName, MessageBoxButton.OKCancel);
                            if (result == MessageBoxResult.OK)
                            {
                                message = Controls.UIControl.Message.ReturnErrorInfo(-2); 
                                ControlShowChanage();
                                LoadAllData();
                                return;
                            }
                            message = itemInfo.statusInfo.ReturnCode;
                            ControlShowChanage();
                        }
                    }
                }
                else
                {
                    bool bln = GetCacheChannelList();
                    if (!bln)
                    {
                        MessageBoxResult result = MessageBox.Show(Controls.UIControl.Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OKCancel);
                        if (result == MessageBoxResult.OK)
                        {
                            message = Controls.UIControl.Message.ReturnErrorInfo(-2); 
                            ControlShowChanage();
                            LoadAllData();
                            return;
                        }
                        message = Controls.UIControl.Message.ReturnErrorInfo(2);
                        ControlShowChanage();
                    }
                }
            }
            else
            {
                bool bln = GetCacheChannelList();
                if (!bln)
                {
                    MessageBoxResult result = MessageBox.Show(Controls.UIControl.Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        message = Controls.UIControl.Message.ReturnErrorInfo(-2);
                        ControlShowChanage();
                        LoadAllData(); 
                        return;
                    }
                    message = Controls.UIControl.Message.ReturnErrorInfo(3);
                    ControlShowChanage();
                }
            }
        }

        /// <summary>
        /// Returns true as soon as the cache file is non-empty. The parse and the binding are
        /// queued on the dispatcher, so they run after the caller has already skipped the error
        /// prompt, and the cached XML's status is not checked again.
        /// </summary>
        private bool GetCacheChannelList()
        {
            string strXML = isolatedStorage.ReadFile(storageKey.ChannelListKey, true);
            if (!string.IsNullOrEmpty(strXML))
            {
                this.Dispatcher.BeginInvoke(() =>
                    {
                        // Replaces the shared itemInfo field, which the menu handlers and the back
                        // key then read.
                        itemInfo = LoadXML.ReturnZIDList(strXML);
                        BindZIDData(itemInfo);
                    });
                return true;
            }
            return false;
        }

        /// <summary>
        /// In both callers the argument is the same object as the itemInfo field, so the
        /// this.itemInfo used further down reads the same data.
        /// </summary>
        private void BindZIDData(ItemInfo itemInfo)
        {
            bool loadNextView = true;
            // When webModeInfo exists and turns the tab bar off, no bar entries are built, and the
            // view below is still created.
            if (itemInfo.webModeInfo != null && !itemInfo.webModeInfo.ShowTabbar)
            {
                loadNextView = false;
            }
            if (loadNextView)
            {
                LoadApplicationMenus(itemInfo);
                if (itemInfo.menuActionItem != null && itemInfo.menuActionItem.Count > 0)
                {
                    foreach (ActionItem action in itemInfo.menuActionItem)
                    {
                        //menu 最多只支持4个图标按钮
                        if (mainBar.Buttons.Count == 4)
                        {
                            ApplicationBarMenuItem barMenuActionItem = new ApplicationBarMenuItem();
                            barMenuActionItem.Text = action.ActionName;
                            barMenuActionItem.Click += new EventHandler(menuActionItem_Click);
                            mainBar.MenuItems.Add(barMenuActionItem);
                        }
                        else
                        {
                            ApplicationBarIconButton barBtnActionItem = new ApplicationBarIconButton();
                            barBtnActionItem.Text = action.ActionName;
                            barBtnActionItem.IconUri = new Uri(ActionImage.GetActionImage(action.ActionName), UriKind.RelativeOrAbsolute);
                            barBtnActionItem.Click += new EventHandler(menuActionItem_Click);
                            mainBar.Buttons.Add(barBtnActionItem);
                        }
                        // Every action is recorded whether it became a button or a menu item,
                        // because the click handler looks all of them up by name.
                        menuActionItem.Add(action);
                    }
                }
            }
            // Exactly one view fills the grid. webModeInfo takes priority; otherwise non-empty
            // OrgHTML selects the HTML browser; otherwise the block grid is used. A WebMode other
            // than 1 or 2 leaves the grid empty.
            this.gridChannel.Children.Clear();
            if (itemInfo.webModeInfo != null)
            {
                if (itemInfo.webModeInfo.FixLanscape)
                {
                    this.SupportedOrientations = SupportedPageOrientation.Landscape;
                    // Width and height are swapped so that the view created below is sized for
                    // landscape; for example, 480×800 becomes 800 wide and 480 high.
                    this.Width = Application.Current.Host.Content.ActualHeight;
                    this.Height = Application.Current.Host.Content.ActualWidth;
                }
                if (itemInfo.webModeInfo.FullScreen)
                {
                    SystemTray.IsVisible = false;
                }
                if (itemInfo.webModeInfo.WebMode == 1)
                {
                    Controls.Html5WebBrowser html5Browser = new Controls.Html5WebBrowser(this.Width, this.Height);
                    html5Browser._webModeInfo = this.itemInfo.webModeInfo;
                    html5Browser._applicationBar = this.mainBar;
                    html5Browser._loading = this._loading;
                    html5Browser.URLNavigate();
                    this.gridChannel.Children.Add(html5Browser);
                }
                else if (itemInfo.webModeInfo.WebMode == 2)
                {
                    Controls.PGWebBrowser pgBrowser = new Controls.PGWebBrowser(this._loading, this.Width, this.Height);
                    pgBrowser.ApplicationPage = this;
                    pgBrowser.PageFrom = pagePath;
                    // The start address joins two resource strings and webModeInfo.URI with no
                    // separator added, so the resources must supply any slashes.
                    pgBrowser.StartPageUri = new Uri(Application.Current.Resources["PhoneGapAppRootDir"].ToString() + Application.Current.Resources["PhoneGapFileDir"].ToString() + itemInfo.webModeInfo.URI, UriKind.RelativeOrAbsolute);
                    this.gridChannel.Children.Add(pgBrowser);
                }
            }
            else if (!string.IsNullOrEmpty(itemInfo.OrgHTML))
            {
                // Only this view is kept in the browser field, which the back key uses to return
                // from a followed link to the original HTML.
                browser = new Controls.ZIDWebBrowser(this.Width, this.Height);
                browser.ApplicationPage = this;
                browser.PageFrom = pagePath;
                browser._appBar = this.mainBar;
                browser.itemInfo = this.itemInfo;
                browser._loading = _loading;
                browser.applicationName = this.applicationName;
                browser.LoadZIDList();
                this.gridChannel.Children.Add(browser);
            }
            else
            {
                Controls.NineBlockBox nineView = new Controls.NineBlockBox(this.Width, this.Height);
                nineView.ApplicationPage = this;
                nineView.PageFrom = pagePath;
                nineView._appBar = this.mainBar;
                nineView.itemInfo = itemInfo;
                nineView._loading = this._loading;
                nineView.applicationName = this.applicationName;
                nineView.LoadChannelList();
                this.gridChannel.Children.Add(nineView);
            }

            // The deep link from OnNavigatedTo opens only after the view exists. At most one of
            // actionID and channelZID is non-zero, because only one query key is read.
            if (actionID > 0)
            {
                Controls.UIControl.UIControlShow.LoadContent(this, actionID, isPush, pagePath);
            }
            else if (channelZID > 0)
            {
                Controls.UIControl.UIControlShow.GetActionItemsByZID(this, channelZID, isPush, pagePath);
            }
        }

        #endregion
        #region "页面菜单事件"

        private void barBtnLogin_Click(object sender, System.EventArgs e)
        {
            // Reads the field, as last refreshed by LoadApplicationMenus or LoadAllData, rather
            // than reading storage again.
            if (!string.IsNullOrEmpty(encryptUserInfo))
                this.NavigationService.Navigate(new Uri("/Login/AccountManage.xaml", UriKind.RelativeOrAbsolute));
            else
                this.NavigationService.Navigate(new Uri("/Login/Login.xaml", UriKind.RelativeOrAbsolute));
        }
        private void barBtnNew_Click(object sender, System.EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/show/new.xaml", UriKind.RelativeOrAbsolute));
        }
        private void barBtnManage_Click(object sender, System.EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/MangeZendenex.xaml", UriKind.RelativeOrAbsolute));
        }
        private void barBtnZendenexSet_Click(object sender, System.EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/ZendenexSetting.xaml", UriKind.RelativeOrAbsolute));
        }
        private void barBtnNotifitySet_Click(object sender, System.EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/Notification.xaml", UriKind.RelativeOrAbsolute));
        }
        private void barMenuMap_Click(object sender, System.EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/show/Map.xaml?ShopID=2", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Both clear calls always run, and the toast appears only when both report success.
        /// </summary>
        private void barClearCache_Click(object sender, System.EventArgs e)
        {
            bool deleteKeys = isolatedStorage.ClearCacheKeys();
            bool deleteFiles = isolatedStorage.ClearCacheFiles(false);

            if (deleteKeys)
            {
                if (deleteFiles)
                {
                    Controls.UIControl.Prompt.ShowToastPrompt(applicationName, "缓存清理完毕！");
                }
            }
        }

        private void barMenuManageChannel_Click(object sender, System.EventArgs e)
        {
            // MoreURL is used only when it is set and SCID is above 0; it is URL-encoded so that
            // it survives as a single query value.
            if (!string.IsNullOrEmpty(itemInfo.MoreURL) && SCID > 0)
            {
                this.NavigationService.Navigate(new Uri("/show/OriginalShow.xaml?url=" + System.Net.HttpUtility.UrlEncode(itemInfo.MoreURL), UriKind.RelativeOrAbsolute));
            }
            else
            {
                this.NavigationService.Navigate(new Uri("/ChannleManage.xaml", UriKind.RelativeOrAbsolute));
            }
        }

        private void barMenuLoginOut_Click(object sender, System.EventArgs e)
        {
            // Empty strings are what LoadAllData treats as logged out. With BackgroundAutoReg on,
            // the LoadAllData call below therefore starts a new auto-registration right away.
            isolatedStorage.WirteIsolatedStorageSetting(storageKey.EncryptUserInfoKey, string.Empty, true);
            isolatedStorage.WirteIsolatedStorageSetting(storageKey.UserNameKey, string.Empty, true);
            NotificationSet mPushNotification = new NotificationSet();
            mPushNotification.UnBindToShellToast();
            LoadAllData();
        }


        #endregion

        #region "自定义执行栏操作"

        /// <summary>
        /// The bar entries carry only their text, so the clicked action is found by comparing it
        /// with each ActionName. When two actions share a name, the first one in the list always
        /// wins.
        /// </summary>
        private void menuActionItem_Click(object sender, System.EventArgs e)
        {
            string title = string.Empty;
            if (sender is ApplicationBarIconButton)
            {
                title = (sender as ApplicationBarIconButton).Text;
            }
            else
            {
                title = (sender as ApplicationBarMenuItem).Text;
            }
            if (menuActionItem != null)
            {
                foreach (ActionItem action in menuActionItem)
                {
                    if (action.ActionName == title)
                    {
                        ActionResult(action);
                        break;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// An action of type 15 opens a popup holding a single button; every other type is handed
        /// to the shared page navigation helper together with this page's path.
        /// </summary>
        private void ActionResult(ActionItem action)
        {
            if (action != null)
            {
                if (action.ActionType == 15)
                {
                    Controls.PopupCotainer popupCotainer = new Controls.PopupCotainer(this);
                    Grid grid = new Grid { Height = 200 };
                    grid.Children.Add(new Button { Content = "银联支付", Height = 70 });
                    popupCotainer.Show(grid);
                }
                else
                {
                    Controls.UIControl.PageNavigation.PageNavigate(this, action, pagePath);
                }
            }
        }

        /// <summary>
        /// When the HTML browser has followed a link, back reloads the original HTML and stays on
        /// the page. Otherwise it asks to exit: OK empties the back stack and lets the press
        /// continue, so it leaves the app, while Cancel keeps the page.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            e.Cancel = false;
            if (browser != null && browser.IsUrlNavigation)
            {
                // itemInfo.OrgHTML is converted by Unicode2HTML before it is handed to the web
                // control.
                browser.channelWebBrowser.NavigateToString(itemInfo.OrgHTML.Unicode2HTML(true));
                browser.IsUrlNavigation = false;
                e.Cancel = true;
            }
            else
            {
                try
                {
                    MessageBoxResult result = MessageBox.Show("是否确定退出" + applicationName + "客户端?", applicationName, MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        //退出程序
                        while (this.NavigationService.CanGoBack)
                        {
                            this.NavigationService.RemoveBackEntry();
                        }
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.WriteLog("MainPage_OnBackKeyPress():" + ex.Message);
                }
            }
        }
    }
}
