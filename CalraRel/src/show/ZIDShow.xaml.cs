/*
 * Shows the several ActionItems of an Item as Pivot tabs and loads each tab's control when the tab
 * is selected. The constructor takes the Item from App._Item, which PageNavigation.ActionNavigate
 * sets before navigating here, and creates the application bar. OnNavigatedTo builds up to seven
 * tabs on a new navigation. It selects the default action's tab, or the saved tab when refresh and
 * selectIndex arrive in the query, and it sizes the image overlay. Selecting a tab calls LoadItem,
 * which builds a list, map, content or form control, or hands other action types to
 * PageNavigation. The back key first closes a visited web page, the image overlay or the map
 * details before leaving the page.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Maps;
using Microsoft.Phone.Controls.Maps.Platform;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Shell;
using System.Windows;
using System.Windows.Controls;
using ZENDENEX.API;
using ZENDENEX.MODEL;
using ZENDENEX.MODEL.Basic;
using ZENDENEX.API.http;
using CalraRel.Controls;
using ZENDENEX.FUNC;
using CalraRel.Controls.UIControl;
using ZENDENEX.API.objects;
using System.Windows.Media;
using System.Xml.Serialization;
using IsolatedStorage = ZENDENEX.API.objects.IsolatedStorage;


namespace CalraRel.show
{
    /// <summary>
    /// 快捷操作展示
    /// </summary>
    public partial class ZIDShow : PhoneApplicationPage
    {
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public ZIDShow()
        {
            InitializeComponent();
            this.SupportedOrientations = SupportedPageOrientation.Portrait;
            // The page takes the full host size. These values later size the list, content and
            // form controls and the image overlay.
            Width = Application.Current.Host.Content.ActualWidth;
            Height = Application.Current.Host.Content.ActualHeight;
            appBar = new Microsoft.Phone.Shell.ApplicationBar();
            this.ApplicationBar = appBar;
            appBar.Opacity = Function.ReturnApplicationOpacity("half");
            applicationName = StringFun.GetQueryStr(App.Current.Resources["ApplicationName"]);
            // Read once at construction, so the page keeps the Item that was current then, even if
            // App._Item changes later.
            item = App._Item;
            isolatedStorage = new IsolatedStorage();

        }
        #endregion
        #region 重写该页的方法
        /// <summary>
        /// 刷新该页面
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Reset on every arrival so that refresh state from an earlier visit cannot pick the
            // tab.
            selectIndex = 0;
            refresh = false;
            base.OnNavigatedTo(e);
            // Tabs are built only on a New navigation. Coming back to this page keeps the existing
            // Pivot and its loaded tabs.
            if (item.ationItems != null && item.ationItems.Count > 0 && e.NavigationMode == NavigationMode.New)
            {
                // The Pivot is created once per page instance. Its SelectionChanged handler is
                // what loads each tab's content.
                if (ViewChanged == null)
                {
                    ViewChanged = new Pivot();
                    ViewChanged.Margin = new Thickness(0, -20, 0, 0);
                    ViewChanged.Foreground = new SolidColorBrush(Colors.Black);
                    ViewChanged.SelectionChanged += new SelectionChangedEventHandler(ViewChanged_SelectionChanged);
                }
                PivotItem pItem;
                // A refresh arrives with both refresh and selectIndex in the query. Child controls
                // receive pagePath plus a tab index as PageFrom, which matches this query shape.
                if (this.NavigationContext.QueryString.Keys.Count > 0 && this.NavigationContext.QueryString.Keys.Contains("refresh") && this.NavigationContext.QueryString.Keys.Contains("selectIndex"))
                {
                    refresh = StringFun.GetQueryBool(this.NavigationContext.QueryString["refresh"]);
                    selectIndex = StringFun.GetQueryInt(this.NavigationContext.QueryString["selectIndex"]);
                    // Removes the two most recent back-stack entries so the back key does not
                    // return to them.
                    for (int i = 0; i < 2; i++)
                    {
                        NavigationService.RemoveBackEntry();
                    }
                }
                
                int count = 0;
                foreach (ActionItem actionItem in item.ationItems)
                {
                    // At most seven tabs are built, so ten actions give tabs for the first seven
                    // only.
                    if (count >= 7) break;
                    //header
                    TextBlock header = new TextBlock();
                    header.Text = actionItem.ActionName;
                    header.FontSize = 40;
                    header.FontWeight = FontWeights.Bold;
                    pItem = new PivotItem()
                    {
                        Header = header
                    };
                    pItem.Margin = new Thickness(0, -5, 0, 0);
                    // Tag links the tab to its ActionItem. The selection handler finds the item by
                    // comparing this reference.
                    pItem.Tag = actionItem;
                    ViewChanged.Items.Add(pItem);
                    // On a first visit the default action is selected; on a refresh the tab at
                    // the saved index is selected once it has been added.
                    if (actionItem.DefaultAction && !refresh)
                    {
                        ViewChanged.SelectedIndex = ViewChanged.Items.IndexOf(pItem);
                    }
                    else if (count == selectIndex && refresh)
                    {
                        // Here count equals selectIndex, so this is the index of the tab just
                        // added. An index of 7 or more never matches and leaves the Pivot's own
                        // selection in place.
                        ViewChanged.SelectedIndex = selectIndex;
                    }
                    count++;
                }
                Main.Children.Add(ViewChanged);
                bgMain.Width = Width;
                bgMain.Height = Height;
                imagePanel.Width = bgMain.Width;
                imagePanel.Height = bgMain.Height;
                // The image takes two thirds of each page dimension, so 480 by 800 gives 320 by
                // about 533.
                showImage.Width = Width * 2 / 3;
                showImage.Height = Height * 2 / 3;
                // The top margin centres the image and its border vertically: (panel height −
                // image height − border height) / 2.
                showImage.Margin = new Thickness(0, (imagePanel.Height - (showImage.Height + showImageBorder.Height)) / 2, 0, 0);
            }
        }
        #endregion
        #region 选项卡切换
        /// <summary>
        /// 选项卡切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ViewChanged_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The app bar is hidden on every tab switch. Closing the image overlay or the map
            // details sets it visible again.
            this.appBar.IsVisible = false;
            // Stored in a field because LoadItem puts the new control into this tab.
            piSelect = ((Microsoft.Phone.Controls.Pivot)sender).SelectedItem as PivotItem;
            if (piSelect != null && item.ationItems != null && item.ationItems.Count > 0)
            {
                foreach (ActionItem actionItem in item.ationItems)
                {
                    // LoadItem runs on every selection, not just the first, so a tab's control is
                    // rebuilt each time the tab is chosen.
                    if ((ActionItem)piSelect.Tag == actionItem)
                    {
                        LoadItem(actionItem);
                        break;
                    }
                }
            }
        }
        #endregion
        #region 加载选项卡
        /// <summary>
        /// 加载选项卡
        /// </summary>
        /// <param name="actionItem"></param>
        private void LoadItem(ActionItem actionItem)
        {
            // header is the shared loading indicator. It is made opaque here and handed to the
            // child control as _loading.
            this.header.Opacity = 1;
            try
            {
                if (NetConnection.HaveConnection())
                {
                    if (isLoadData)
                    {
                        // Child controls and PageNavigate targets read the current item from
                        // App._ActionItem, so it is set before any of them is created.
                        App._ActionItem = actionItem;
                        isSelectShow = false;
                        Grid controlGrid = new Grid();
                        #region 判断加载项
                        switch (actionItem.ActionType)
                        {
                            case 1://List

                                // For list actions, UIControl 10 means a map, as in
                                // PageNavigation, which sends such lists to Map.xaml. Here the map
                                // is embedded in the tab and the loading header is hidden.
                                if (actionItem.UIControl == 10)
                                {
                                    this.header.Visibility = Visibility.Collapsed;
                                    userMap = new UserMap();
                                    userMap._AppBar = appBar;
                                    userMap.ApplicationPage = this;
                                    userMap.IsPivote = true;
                                    userMap.Load();
                                    controlGrid.Children.Add(userMap);
                                }
                                else
                                {
                                    this.header.ShowLoading(CalraRel.Controls.UIControl.Message.ReturnErrorInfo(-3));
                                    listGrid = new Controls.ListGrid(Width, Height);
                                    listGrid.ApplicationPage = this;
                                    // PageFrom is pagePath plus the tab index, such as
                                    // "/show/ZIDShow.xaml?selectIndex=2". OnNavigatedTo uses that
                                    // index to reselect this tab on a refresh.
                                    listGrid.PageFrom = pagePath + ViewChanged.SelectedIndex;
                                    listGrid._actionItem = actionItem;
                                    listGrid._loading = this.header;
                                    listGrid._AppBar = appBar;
                                    listGrid.IsPivote = true;
                                    listGrid.LoadList();
                                    controlGrid.Children.Add(listGrid);
                                    if (actionItem.UIControl == 10)
                                    {
                                        NavigationService.RemoveBackEntry();
                                    }
                                }
                                break;
                            case 2://Show

                                this.header.ShowLoading(CalraRel.Controls.UIControl.Message.ReturnErrorInfo(-7));
                                show = new Controls.Show(Width, Height);
                                show.ApplicationPage = this;
                                show.PageFrom = pagePath + ViewChanged.SelectedIndex;
                                show._actionItem = actionItem;
                                show._loading = this.header;
                                show._AppBar = appBar;
                                show.IsPivot = true;
                                show.LoadContentData();
                                controlGrid.Children.Add(show);
                                // Marks the current tab as content so the back key first steps
                                // back inside its web view.
                                isSelectShow = true;
                                break;
                            case 3://Form

                                this.header.ShowLoading(CalraRel.Controls.UIControl.Message.ReturnErrorInfo(-5));
                                form = new Controls.Form(Width, Height);
                                form.ApplicationPage = this;
                                form.PageFrom = pagePath + ViewChanged.SelectedIndex;
                                form._actionItem = actionItem;
                                form._loading = this.header;
                                form._appBar = appBar;
                                form.IsPivot = true;
                                form.LoadFormData();
                                controlGrid.Children.Add(form);
                                // Only the form tab changes the app bar mode here.
                                this.appBar.Mode = Function.ReturnApplicationBarMode("default");
                                break;
                            default:
                                // Other types leave controlGrid empty, so the tab shows nothing.
                                // PageNavigate then navigates away or launches a phone task.
                                PageNavigation.PageNavigate(this, actionItem, pagePath + ViewChanged.SelectedIndex);
                                break;
                        }
                        #endregion
                        // Replaces the tab's previous content, so a control loaded on an earlier
                        // visit is discarded.
                        piSelect.Content = controlGrid;
                    }
                }
                else
                {
                    // Without a connection the tab keeps its old content and the user sees the
                    // network-unavailable message (code 0).
                    MessageBox.Show(Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                }
            }
            catch (Exception e)
            {
                // Any exception while building a control is shown as a message box instead of
                // propagating.
                MessageBox.Show(e.Message, applicationName, MessageBoxButton.OK);
            }
        }
        #endregion
        #region 按钮事件
        /// <summary>
        /// 硬按钮回退
        /// </summary>
        /// <param name="e"></param>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // The order is: web view inside a content tab, then image overlay, then map details.
            // Only when none applies does the back key leave the page.
            base.OnBackKeyPress(e);
            if (isSelectShow)
            {
                // isSelectShow is true only after the content case ran, and that case always
                // assigns show.
                if (show.IsUrlNavigation)
                {
                    show.ControlShowChanage(Message.ReturnErrorInfo(-7));
                    // Reloads the saved HTML rather than using browser history, so the view
                    // returns to the original content.
                    show.wbContentShow.NavigateToString(show.WebHtml);
                    show.IsUrlNavigation = false;
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                // The overlay and map checks are skipped while a content tab is selected.
                if (bgMain.Visibility == Visibility.Visible)
                {
                    base.ApplicationBar.IsVisible = true;
                    bgMain.Visibility = Visibility.Collapsed;
                    imagePanel.Visibility = Visibility.Collapsed;
                    e.Cancel = true;
                    return;
                }
                // userMap stays set after leaving a map tab, so its details panel is still checked
                // from other tabs.
                if (userMap != null && userMap.scrollDetails.Visibility == Visibility.Visible)
                {
                    base.ApplicationBar.IsVisible = true;
                    userMap.scrollDetails.Visibility = Visibility.Collapsed;
                    userMap.zendenexMap.Visibility = Visibility.Visible;
                    e.Cancel = true;
                    return;
                }
            }
        }
        /// <summary>
        /// 四角大图按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void showImageBorder_Tap(object sender, System.Windows.RoutedEventArgs e)
        {
            // The button's Tag holds the image address. It is escaped so it stays a single query
            // value.
            this.NavigationService.Navigate(new Uri("/show/ShowImage.xaml?url=" + Uri.EscapeDataString((sender as Button).Tag.ToString()), UriKind.Relative));
        }
        /// <summary>
        /// 消失
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imagePanel_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Closes the image overlay and shows the app bar that tab switching hid.
            base.ApplicationBar.IsVisible = true;
            bgMain.Visibility = Visibility.Collapsed;
            imagePanel.Visibility = Visibility.Collapsed;
        }
        #endregion
        #region 定义变量
        PhoneApplicationFrame mainFrame = (Application.Current.RootVisual as PhoneApplicationFrame);   //本程序主控件
        #region 定义所需的数据变量
        private string applicationName = string.Empty;      //项目名称
        private IsolatedStorage isolatedStorage;            //本地数据存储
        private Microsoft.Phone.Shell.ApplicationBar appBar;//应用栏
        private PivotItem piSelect;                           //选择的选项卡
        private Item item;                                   //快捷操作列表
        private bool isSelectShow;                           //是否选择的是内容展示
        private bool isLoadData = true;
        #endregion
        #region 控件
        ListGrid listGrid;
        CalraRel.Controls.Show show;
        CalraRel.Controls.Form form;
        UserMap userMap;
        private StackPanel bgPanel;
        private Pivot ViewChanged;
        #endregion
        #region form参数值
        bool refresh;   //是否存在参数
        int selectIndex;//参数值
        #endregion
        #endregion
        #region 页面参数
        /// <summary>
        /// Base of the PageFrom passed to child controls. The selected tab index is appended to it.
        /// </summary>
        private string pagePath = "/show/ZIDShow.xaml?selectIndex=";
        #endregion
    }
}
