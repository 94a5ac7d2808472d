/*
 * Shows a paged grid of picture tiles loaded from a web service, together with an application bar
 * of actions and a back history. LoadListData builds a list URL from an ActionItem and the current
 * page and sends it through the shared api object, and a forward load also records a copy of the
 * item in backActionItems. The reply comes back in BindContentList, which parses it, rebuilds the
 * title panel and the bar, lays tiles out on the canvas and adds a "more" button while pages
 * remain. Tile and bar clicks go to ActionResult, which reloads the list, sends a confirm request
 * whose reply comes back in the string overload, or navigates away. The flags isBack, isRefresh,
 * isLoading and _clear are set before a load, read by LoadListData and BindContentList, and reset
 * at the end of a bind.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using Microsoft.Phone;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Phone.Controls;
using ZENDENEX.API;
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using ZENDENEX.MODEL;
using ZENDENEX.MODEL.Basic;
using ZENDENEX.FUNC;
using CalraRel.Controls.UIControl;
using Microsoft.Phone.Shell;
namespace CalraRel.Controls
{
    public partial class ListUIThree : UserControl
    {
        #region --字段--
        /// <summary>
        /// ActionItem 参数集
        /// </summary>
        private ActionItem _actionItem=null;
       
        /// <summary>
        /// Styles read once by the constructor from the application resources and applied to the
        /// text blocks and buttons that BindContentList builds.
        /// </summary>
        private Style smallTitleStyle;
        private Style TitleStyle;
        private Style picButtonMouseEnterStyle;
        private Style submitButtonMouseEnterStyle;
        private Style SummaryStyle;
        /// <summary>
        /// Sizes read from the application resources through StringFun.GetQueryDouble.
        /// buttonMoreHeight sizes the paging button, and textBlockHeight is the height of one text
        /// line for the title and summary.
        /// </summary>
        private double buttonMoreHeight;
        private double controlHeight;
        private double textBlockHeight;
        /// <summary>
        /// Set from outside through _AppBar. Every successful bind empties it and fills it again,
        /// so it never keeps buttons from an earlier bind.
        /// </summary>
        private ApplicationBar _appBar;
        /// <summary>
        /// Holds the refresh item first, then each non-default action from the latest reply, in the
        /// order of the bar. A bar button or menu item finds its action here by matching its text
        /// to ActionName.
        /// </summary>
        private Collection<ActionItem> navActionItems;//当前导航
        /// <summary>
        /// History of forward loads, with one copy added per load. The last entry is the screen on
        /// show, and back uses the entry before it.
        /// </summary>
        private Collection<ActionItem> backActionItems;//返回记录
        /// <summary>
        /// Read again from the root visual before each use, so this first value only covers the
        /// time before the first load.
        /// </summary>
        private PhoneApplicationFrame mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
        /// <summary>
        /// The latest parsed list reply. BindContentList replaces it on each non-empty reply.
        /// </summary>
        ItemListInfo listInfo = new ItemListInfo();
        /// <summary>
        /// Starts at 1. A click on "more" adds 1, and each reload path sets it back to 1. It is
        /// passed into the list URL.
        /// </summary>
        private int currentPage = 1;
        private string url = string.Empty;
        /// <summary>
        /// Vertical layout cursor for the canvas. It is kept across binds, so a later page's tiles
        /// go below the earlier ones, and only a cleared bind sets it back to 0.
        /// </summary>
        private double channelMarginTop = 0;//Canvas上下间隔
        /// <summary>
        /// Text handed to the loading control by ControlShowChange. The error and retry paths
        /// overwrite it.
        /// </summary>
        private string message = Message.ReturnErrorInfo(-3);
        private bool isBack = false;//是否点击返回按钮
        private bool isRefresh = false;//是否点击刷新按钮
        private string applicationName = string.Empty;
        private bool _clear = false;//是否清空内容Panel
        /// <summary>
        /// Set by a click on "more", so that the paged load is not recorded as a new history entry.
        /// </summary>
        private bool isLoading = false;
        /// <summary>
        /// 获取接口数据
        /// </summary>
        ZENDENEX.API.http.API api = new ZENDENEX.API.http.API();
        /// <summary>
        /// Stores the "nav" and "back" lists under the tab name, and clears that tab's stored
        /// action item on each bar click.
        /// </summary>
        ZENDENEX.API.IsolatedStorage isolatedStorage = new ZENDENEX.API.IsolatedStorage();
        /// <summary>
        /// Used as the side length of tile images and, truncated to an int, as the picture size
        /// sent in the list URL.
        /// </summary>
        double picWidth = 150;//频道图片大小
        /// <summary>
        /// Tile size in pixels. Every tile in both item lists is this wide, and rows advance by the
        /// height.
        /// </summary>
        double channelImageWidth = 230;
        double channelImageHeight = 350;
        /// <summary>
        /// Key for the navigation stored in isolated storage. When it is empty, nothing is written.
        /// </summary>
        private string _pivoteName = string.Empty;
        /// <summary>
        /// Map written to storage with the keys "nav" and "back". Only a cleared bind empties it,
        /// so a key set by an earlier bind stays until then.
        /// </summary>
        private Dictionary<string, object> navApplicationBar = new Dictionary<string, object>();
        /// <summary>
        /// The parsed reply to the last confirm request.
        /// </summary>
        ActionResultInfo actionResultInfo = new ActionResultInfo();//接口返回值实体
        /// <summary>
        /// The confirm action last sent. The reply handler uses it to retry on failure and reads
        /// its ActionID.
        /// </summary>
        ActionItem _actionResult;//最后点击事件状态
        /// <summary>
        /// Set through GetMarginBottom by every bind that lays out items, before it is read there,
        /// so this starting value is never used.
        /// </summary>
        double marginBottom = 300;//控制标签间距
        #endregion

        #region --构造函数--
        /// <summary>
        /// Fixes the control size, reads the shared styles and sizes, and shows the loading state.
        /// No request is sent until LoadListData is called.
        /// </summary>
        public ListUIThree(double width, double height)
        {
            InitializeComponent();
            this.Width = width;
            this.Height = height;
            this.panelTitle.Width = this.Width;
            this.canvasContentList.Width = this.Width;
            this.TitleStyle = Application.Current.Resources["TitleStyle"] as Style;
            this.SummaryStyle = Application.Current.Resources["SummaryStyle"] as Style;
            this.smallTitleStyle = Application.Current.Resources["SmallTitleStyle"] as Style;
            this.picButtonMouseEnterStyle = Application.Current.Resources["picButtonMouseEnterStyle"] as Style;
            this.submitButtonMouseEnterStyle = Application.Current.Resources["submitButtonMouseEnterStyle"] as Style;
            this.buttonMoreHeight = StringFun.GetQueryDouble(Application.Current.Resources["ButtonMoreHeight"]);
            this.controlHeight = StringFun.GetQueryDouble(Application.Current.Resources["ControlHeight"]);
            this.textBlockHeight = StringFun.GetQueryDouble(Application.Current.Resources["TextBlockHeight"]);
            // Starts with the loading control shown and the title panel and list hidden.
            this.ControlShowChange(message);
        }
        #endregion

        #region --控件加载显示--
        /// <summary>
        /// 控件加载显示
        /// </summary>
        /// <param name="message"></param>
        private void ControlShowChange(string message)
        {
            // With an empty message, the loading control keeps whatever error message it had
            // before.
            if (!string.IsNullOrEmpty(message))
            {
                this._loading.ErrorMessage = message;
            }
            this._loading.LoadText();
            // Hides both content areas. Only the end of a bind makes them visible again.
            this.panelTitle.Visibility = System.Windows.Visibility.Collapsed;
            this.scrollContentList.Visibility = System.Windows.Visibility.Collapsed;
            this._loading.Visibility = System.Windows.Visibility.Visible;
        }
        #endregion

        #region --属性字段--
        /// <summary>
        /// 导航
        /// </summary>
        public ApplicationBar _AppBar
        {
            get { return this._appBar; }
            set { this._appBar = value; }
        }

        public string _PivoteName
        {
            get { return this._pivoteName; }
            set { this._pivoteName = value; }
        }

        public Collection<ActionItem> NavActionItems
        {
            get { return this.navActionItems; }
            set { this.navActionItems = value; }
        }

        /// <summary>
        /// 返回
        /// </summary>
        public Collection<ActionItem> BackActionItems
        {
            get { return this.backActionItems; }
            set { this.backActionItems = value; }
        }

        /// <summary>
        /// Write-only flags that the host sets before it calls LoadListData. They decide whether
        /// that load adds a history entry.
        /// </summary>
        public bool IsBack
        {
            set { this.isBack = value; }
        }

        public bool IsRefresh
        {
            set { this.isRefresh = value; }
        }

        /// <summary>
        /// When true, the next bind empties the tiles, the layout cursor and the stored navigation
        /// map. The bind sets it back to false.
        /// </summary>
        public bool _Clear
        {
            get { return this._clear; }
            set { this._clear = value; }
        }

        public bool IsLoading
        {
            set { this.isLoading = value; }
        }
        #endregion

        #region --查询列表数据--
        /// <summary>
        /// 查询新闻列表
        /// </summary>
        public void LoadListData(ActionItem actionItem)
        {
            // Without a connection, only a message box is shown and no state changes. On a first
            // call its caption is still empty, because applicationName is only read further down.
            if (NetConnection.HaveConnection())
            {
                this._actionItem = actionItem;//把actionItem值传给私有变量
                this.applicationName = Application.Current.Resources["ApplicationName"].ToString();
                // The list URL joins the action fields, the picture size and the page. For
                // example, ActionParam "a=1" with UIControl "3" is sent as "a=1&UIControl=3", with
                // picWidth 150 and the current page number.
                this.url = URLList.ListURL(_actionItem.ActionID, _actionItem.SourceID, _actionItem.ZID, (int)picWidth, _actionItem.ActionParam + "&UIControl=" + _actionItem.UIControl, currentPage);
                // In the design tool nothing is sent and no history is recorded.
                if (!DesignerProperties.IsInDesignTool)
                {
                    try
                    {
                        this.mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
                        // The callback has to be set before SendRequest so the reply reaches
                        // BindContentList. A confirm request points the same api object at the
                        // other handler, so whichever was set last receives the next reply.
                        this.api.APIDelegateProperty = new ZENDENEX.API.http.API.APIDelegate(BindContentList);
                        this.api.SendRequest(url);
                        //获取回退导航
                        if (!this.isBack && !this.isRefresh && !this.isLoading)
                        {
                            ActionItem backActionItem = new ActionItem();
                            backActionItem.ActionName = "返回";
                            backActionItem.ZID = this._actionItem.ZID;
                            backActionItem.ActionID = this._actionItem.ActionID;
                            backActionItem.ActionParam = this._actionItem.ActionParam;
                            backActionItem.ActionType = this._actionItem.ActionType;
                            backActionItem.APIURL = this._actionItem.APIURL;
                            backActionItem.CacheTime = this._actionItem.CacheTime;
                            backActionItem.ConfirmTitle = this._actionItem.ConfirmTitle;
                            backActionItem.DefaultAction = this._actionItem.DefaultAction;
                            backActionItem.Description = this._actionItem.Description;
                            backActionItem.IMG = this._actionItem.IMG;
                            backActionItem.SourceID = this._actionItem.SourceID;
                            backActionItem.UIBack = this._actionItem.UIBack;
                            backActionItem.UIControl = this._actionItem.UIControl;
                            backActionItem.UIWindow = this._actionItem.UIWindow;
                            // The history is created on the first recorded load, unless the host
                            // supplied one through BackActionItems.
                            if (this.backActionItems == null)
                            {
                                this.backActionItems = new Collection<ActionItem>();
                            }
                            this.backActionItems.Add(backActionItem);
                        }

                    }
                    catch (Exception ex)
                    {
                        // Failures while sending or recording are shown as a message box, and the
                        // loading view stays up.
                        MessageBox.Show("错误：" + ex.Message);
                    }
                }
            }
            else
            {
                MessageBox.Show(Message.ReturnErrorInfo(0), this.applicationName, MessageBoxButton.OK);
            }
        }
        #endregion

        #region --绑定数据--
        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="strXML"></param>
        private void BindContentList(string strXML)
        {
            // An empty reply leads to the OK/Cancel dialog at the bottom of this method. OK
            // reloads the same action from page 1 with a cleared canvas, and Cancel leaves the
            // loading control showing the error.
            if (!string.IsNullOrEmpty(strXML))
            {
                //调用静态读取XML数据
                this.listInfo = LoadXML.ReturnList(strXML);
                //判断字符是否为空
                if (this.listInfo != null)
                {
                    // Counts the bar buttons added so far. Refresh makes 1 and back may make 2,
                    // and while the count is below 4 an action becomes an icon button. For
                    // example, with refresh and back present, the first two actions become buttons
                    // and the rest become menu items.
                    int _barButton = 0;
                    if (this._appBar != null)
                    {
                        if (this._appBar.Buttons != null && this._appBar.Buttons.Count > 0)
                        {
                            // The bar is emptied on every bind, paging included, so the buttons
                            // always match the latest reply.
                            this._appBar.Buttons.Clear();
                        }
                        if (this._appBar.MenuItems != null && this._appBar.MenuItems.Count > 0)
                        {
                            this._appBar.MenuItems.Clear();
                        }

                    }
                    // On a cleared load the layout cursor, stored navigation and tiles are reset;
                    // the flag is set back once the bind is done. Otherwise new tiles are appended
                    // below the existing ones, which is how paging grows the list.
                    if (this._Clear)
                    {
                        this.channelMarginTop = 0;//Canvas上下间隔
                        this.navApplicationBar.Clear();
                        this.canvasContentList.Children.Clear();
                    }
                    if (this.canvasContentList != null && this.canvasContentList.Children.Count > 0)
                    {
                        // Every child is treated as a Button. The loop stops right after the
                        // removal, so the enumeration does not continue over a changed collection.
                        foreach (UIElement ubutton in this.canvasContentList.Children)
                        {
                            //移除more元素
                            if (string.Equals((ubutton as Button).Name.ToLower(), "more"))
                            {
                                this.canvasContentList.Children.Remove(ubutton);
                                // Removing the old "more" button also takes back the space
                                // reserved below it, so the next page's tiles start where the
                                // button was, even when a short page stretched the layout to the
                                // visible area.
                                this.channelMarginTop = (ubutton as Button).Margin.Top;
                                break;
                            }
                        }
                    }
                    // The title and summary of the previous bind are replaced, not added to.
                    this.panelTitle.Children.Clear();
                    // The title gets one text line, or two when it is longer than 18 characters.
                    // With textBlockHeight 40, a 25-character title is 80 high.
                    TextBlock title = new TextBlock();
                    if (!string.IsNullOrEmpty(this.listInfo.Title))
                    {
                        title.Style = TitleStyle;
                        title.Text = this.listInfo.Title;
                        title.Height = this.textBlockHeight;
                        if (title.Text.Length > 18)
                        {
                            title.Height += this.textBlockHeight;
                        }
                        this.panelTitle.Children.Add(title);
                    }
                    else
                    {
                        title.Height = 0;
                    }
                    // The summary gets one text line, or three when it is longer than 20
                    // characters. With textBlockHeight 40, a 30-character summary is 120 high.
                    TextBlock summary = new TextBlock();
                    if (!string.IsNullOrEmpty(this.listInfo.Comment))
                    {
                        summary.Style = this.SummaryStyle;
                        summary.Text = this.listInfo.Comment;
                        summary.Height = this.textBlockHeight;
                        if (summary.Text.Length > 20)
                        {
                            summary.Height += this.textBlockHeight * 2;
                        }
                        this.panelTitle.Children.Add(summary);
                    }
                    else
                    {
                        summary.Height = 0;
                    }
                    // When neither title nor summary is present, the height is 0 and the panel's
                    // visibility is left as it was.
                    this.panelTitle.Height = title.Height + summary.Height;
                    if (this.panelTitle.Height > 0)
                    {
                        this.panelTitle.Visibility = System.Windows.Visibility.Visible;
                    }
                    int _btnListNum = 0;
                    if (this.Width > 480)
                    {
                        _btnListNum = 5;
                    }
                    else
                    {
                        _btnListNum = 3;
                    }
                    PageLayout.ReturnButtonWidth(this.Width, _btnListNum);
                    // The refresh entry copies the current action field by field. It keeps that
                    // action's ActionType, so ActionResult sends it down whichever branch that
                    // type selects.
                    ActionItem _refreshActionItem = new ActionItem();
                    _refreshActionItem.ActionName = "刷新";
                    _refreshActionItem.ZID = this._actionItem.ZID;
                    _refreshActionItem.ActionID = this._actionItem.ActionID;
                    _refreshActionItem.ActionParam = this._actionItem.ActionParam;
                    _refreshActionItem.ActionType = this._actionItem.ActionType;
                    _refreshActionItem.APIURL = this._actionItem.APIURL;
                    _refreshActionItem.CacheTime = this._actionItem.CacheTime;
                    _refreshActionItem.ConfirmTitle = this._actionItem.ConfirmTitle;
                    _refreshActionItem.DefaultAction = this._actionItem.DefaultAction;
                    _refreshActionItem.Description = this._actionItem.Description;
                    _refreshActionItem.IMG = this._actionItem.IMG;
                    _refreshActionItem.SourceID = this._actionItem.SourceID;
                    _refreshActionItem.UIBack = this._actionItem.UIBack;
                    _refreshActionItem.UIControl = this._actionItem.UIControl;
                    _refreshActionItem.UIWindow = this._actionItem.UIWindow;
                    ApplicationBarIconButton _btnRefresh = new ApplicationBarIconButton();
                    _btnRefresh.Text = _refreshActionItem.ActionName;
                    _btnRefresh.IconUri = new Uri(ActionImage.GetActionImage(_btnRefresh.Text), UriKind.RelativeOrAbsolute);
                    // Refresh, back and action icon buttons share one handler, which tells them
                    // apart by their text.
                    _btnRefresh.Click += new EventHandler(this.backBarIconButton_Click);
                    this._appBar.Buttons.Add(_btnRefresh);
                    //添加list导航集合
                    if (this.navActionItems == null)
                    {
                        this.navActionItems = new Collection<ActionItem>();
                    }
                    else
                    {
                        this.navActionItems.Clear();
                    }
                    this.navActionItems.Add(_refreshActionItem);
                    _barButton++;
                    //加载导航元素
                    if ((this.listInfo.actionItems != null && this.listInfo.actionItems.Count > 0) || this.listInfo.HasBack)
                    {
                        // Back is offered only when the history holds a screen before this one.
                        if (this.listInfo.HasBack && this.backActionItems.Count > 1)
                        {
                            ApplicationBarIconButton _btnBack = new ApplicationBarIconButton();
                            _btnBack.Text = "返回";
                            _btnBack.IconUri = new Uri(ActionImage.GetActionImage(_btnBack.Text), UriKind.RelativeOrAbsolute);
                            _btnBack.Click += new EventHandler(this.backBarIconButton_Click);
                            this._appBar.Buttons.Add(_btnBack);
                            _barButton++;
                        }
                        if (this.listInfo.actionItems != null && this.listInfo.actionItems.Count > 0)
                        {
                            foreach (ActionItem actionItem in this.listInfo.actionItems)
                            {
                                if (!actionItem.DefaultAction)
                                {
                                    if (_barButton < 4)
                                    {
                                        ApplicationBarIconButton _btnBarIcon = new ApplicationBarIconButton();
                                        _btnBarIcon.Text = actionItem.ActionName;
                                        _btnBarIcon.IconUri = new Uri(ActionImage.GetActionImage(_btnBarIcon.Text), UriKind.RelativeOrAbsolute);
                                        _btnBarIcon.Click += new EventHandler(this.backBarIconButton_Click);
                                        this._appBar.Buttons.Add(_btnBarIcon);
                                    }
                                    else
                                    {
                                        ApplicationBarMenuItem _menuItem = new ApplicationBarMenuItem();
                                        _menuItem.Text = actionItem.ActionName;
                                        _menuItem.Click += new EventHandler(this.barMenuItem_Click);
                                        this._appBar.MenuItems.Add(_menuItem);
                                    }
                                    // Icon buttons and menu items are both added to
                                    // navActionItems, in bar order, so the text lookup in
                                    // NavActionItem finds them either way.
                                    this.navActionItems.Add(actionItem);
                                    _barButton++;
                                }
                            }
                        }
                    }
                    //加载频道
                    if ((this.listInfo.cItems != null && this.listInfo.cItems.Count > 0) || (this.listInfo.lItems != null && this.listInfo.lItems.Count > 0))
                    {
                        // gridColumns counts the tiles placed in the current row, starting at 1,
                        // and channelMarginLeft is the left offset for the next tile.
                        double channelImageMargin = 30;
                        int gridColumns = 1;
                        double channelMarginLeft = 0;//Canvas水平方向分布
                        if (this.listInfo.cItems != null && this.listInfo.cItems.Count > 0)
                        {
                            // The bottom padding depends on the item count. When both lists are
                            // present, the lItems count set below wins.
                            this.marginBottom = this.GetMarginBottom(this.listInfo.cItems.Count);
                            foreach (CItem cItem in this.listInfo.cItems)
                            {
                                if (cItem != null)
                                {
                                    StackPanel cStackPanel = new StackPanel();
                                    if (!string.IsNullOrEmpty(cItem.IMG))
                                    {
                                        Image cImage = new Image();
                                        cImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                        cImage.Width = this.picWidth;
                                        cImage.Height = this.picWidth;
                                        // IMG has to be an absolute URI for this Uri constructor.
                                        // The image then loads asynchronously into the tile.
                                        cImage.Source = new BitmapImage(new Uri(cItem.IMG, UriKind.Absolute));
                                        cStackPanel.Children.Add(cImage);
                                    }
                                    TextBlock cTitle = new TextBlock();
                                    if (!string.IsNullOrEmpty(cItem.Title))
                                    {
                                        cTitle.Style = smallTitleStyle;
                                        cTitle.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                        // The tile title is shortened through StringFun.StrLeft
                                        // with a limit of 20.
                                        cTitle.Text = StringFun.StrLeft(cItem.Title, 20);
                                        cStackPanel.Children.Add(cTitle);
                                    }else{
                                        cTitle.Height=0;
                                    }
                                    // PageLayout.ReplaceHtmlTag builds the summary text block from
                                    // the item's HTML summary. It is added only when the summary
                                    // is not empty.
                                    TextBlock cContent = PageLayout.ReplaceHtmlTag(cItem.Summary, true);
                                    if (!string.IsNullOrEmpty(cItem.Summary))
                                    {
                                        cContent.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                        cContent.Style = this.smallTitleStyle;
                                        cStackPanel.Children.Add(cContent);
                                    }
                                    Button cButton = new Button();
                                    cButton.Width = this.channelImageWidth;
                                    cButton.Content = cStackPanel;
                                    cButton.Style = this.picButtonMouseEnterStyle;
                                    cButton.Margin = new Thickness(0.0, channelMarginTop, 0.0, 0.0);
                                    cButton.Click += new RoutedEventHandler(this.btnAction_Click);
                                    // Tiles are placed through Margin and not Canvas.Left. The
                                    // first column keeps left 0 and every later column uses the
                                    // running offset. With width 480: tile 1 sits at left 0, then
                                    // the offset becomes 230; tile 2 sits at 230, then the offset
                                    // becomes 460 + 30 = 490. A tile there would end past 480, so
                                    // the offset wraps to 0 and top grows by 350.
                                    if (gridColumns > 1)
                                    {
                                        cButton.Margin = new Thickness(channelMarginLeft, channelMarginTop, 0.0, 0.0);
                                    }
                                    cButton.Height = this.channelImageHeight;
                                    this.canvasContentList.Children.Add(cButton);
                                    // The tile's Tag becomes the item's first default action.
                                    // Without one, Tag stays null and a click passes a new, empty
                                    // ActionItem to ActionResult.
                                    if (cItem.actionItems != null && cItem.actionItems.Count > 0)
                                    {
                                        foreach (ActionItem actionItem in cItem.actionItems)
                                        {
                                            if (actionItem.DefaultAction)
                                            {
                                                cButton.Tag = actionItem;
                                                break;
                                            }
                                        }
                                    }
                                    // After the second tile of a row, the offset also takes the 30
                                    // gap. With width 720: tiles go at 0, 230 and 490, then the
                                    // offset reaches 750 and 750 + 230 > 720, so the row wraps
                                    // after three tiles.
                                    channelMarginLeft = channelMarginLeft + channelImageWidth;
                                    gridColumns++;
                                    if (gridColumns > 2)
                                    {
                                        channelMarginLeft = channelMarginLeft + channelImageMargin;
                                    }
                                    // The row wraps once a tile at the next left offset would
                                    // pass the canvas width.
                                    if (channelMarginLeft + this.channelImageWidth > this.canvasContentList.Width)
                                    {
                                        channelMarginLeft = 0;//Canvas水平方向分布
                                        gridColumns = 1;
                                        channelMarginTop = channelMarginTop + cButton.Height;
                                    }
                                }
                            }
                        }
                        // List items continue the same cursor as the cItems tiles, so they fill a
                        // part-filled row before starting a new one.
                        if (this.listInfo.lItems != null && this.listInfo.lItems.Count > 0)
                        {
                            this.marginBottom = this.GetMarginBottom(this.listInfo.lItems.Count);
                            foreach (LItem lItem in this.listInfo.lItems)
                            {
                                if (lItem != null)
                                {
                                    StackPanel lStackPanel = new StackPanel();
                                    if (!string.IsNullOrEmpty(lItem.IMG))
                                    {
                                        Image lImage = new Image();
                                        lImage.Width = this.picWidth;
                                        lImage.Height = this.picWidth;
                                        lImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                        lImage.Source = new BitmapImage(new Uri(lItem.IMG, UriKind.Absolute));
                                        lStackPanel.Children.Add(lImage);
                                    }
                                    TextBlock lTitle = new TextBlock();
                                    // The list title is shortened to a limit of 11 and given a
                                    // fixed height of 50. List tiles show no summary.
                                    if (!string.IsNullOrEmpty(lItem.CataName))
                                    {
                                        lTitle.Style = this.smallTitleStyle;
                                        lTitle.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                        lTitle.Text = StringFun.StrLeft(lItem.CataName, 11);
                                        lTitle.Height = 50;
                                        lStackPanel.Children.Add(lTitle);
                                    }else{
                                        lTitle.Height=0;
                                    }
                                    Button lButton = new Button();
                                    lButton.Width = this.channelImageWidth;
                                    lButton.Content = lStackPanel;
                                    lButton.Style = this.picButtonMouseEnterStyle;
                                    lButton.Margin = new Thickness(0.0, channelMarginTop, 0.0, 0.0);
                                    lButton.Click += new RoutedEventHandler(this.btnAction_Click);
                                    if (gridColumns > 1)
                                    {
                                        lButton.Margin = new Thickness(channelMarginLeft, channelMarginTop, 0.0, 0.0);
                                    }
                                    lButton.Height = this.channelImageHeight;
                                    this.canvasContentList.Children.Add(lButton);
                                    if (lItem.actionItems != null && lItem.actionItems.Count > 0)
                                    {
                                        foreach (ActionItem actionItem in lItem.actionItems)
                                        {
                                            if (actionItem.DefaultAction)
                                            {
                                                lButton.Tag = actionItem;
                                                break;
                                            }
                                        }
                                    }
                                    channelMarginLeft = channelMarginLeft + channelImageWidth;
                                    gridColumns++;
                                    if (gridColumns > 2)
                                    {
                                        channelMarginLeft = channelMarginLeft + channelImageMargin;
                                    }
                                    if (channelMarginLeft + this.channelImageWidth > this.canvasContentList.Width)
                                    {
                                        channelMarginLeft = 0;//Canvas水平方向分布
                                        gridColumns = 1;
                                        channelMarginTop = channelMarginTop + lButton.Height;
                                    }
                                }
                            }
                        }
                        // A part-filled last row is closed, so that "more" and the next page's
                        // tiles start below it instead of on top of its tiles.
                        if (channelMarginLeft > 0)
                        {
                            channelMarginTop = channelMarginTop + this.channelImageHeight;
                        }
                        // "more" appears while the current page is before the last one. It is
                        // named "more" so that the next bind can find and remove it.
                        if (this.listInfo.pageInfo != null && this.listInfo.pageInfo.TotalPages > 1 && this.currentPage < this.listInfo.pageInfo.TotalPages)
                        {
                            Button more = new Button();
                            // The button is placed at the cursor, and its top margin later tells
                            // the next page where to start.
                            more.Margin = new Thickness(0.0, channelMarginTop, 0.0, 0.0);
                            more.Width = this.canvasContentList.Width - 20;
                            more.Content = "更多>>";
                            more.Name = "more";
                            // Its tag is the action now on show. A click loads that same action
                            // again with currentPage increased by one.
                            more.Tag = this._actionItem;
                            more.Style = this.submitButtonMouseEnterStyle;
                            more.Click += new RoutedEventHandler(this.btnAction_Click);
                            more.Height = this.buttonMoreHeight;
                            this.canvasContentList.Children.Add(more);
                            channelMarginTop = channelMarginTop + more.Height;
                        }
                        // The scroll area gets what is left of the control's height after the
                        // title panel.
                        this.scrollContentList.Height = this.Height-this.panelTitle.Height;
                        // The canvas is made tall enough for the cursor plus the bottom padding,
                        // and at least as tall as the scroll area, plus 30. With cursor 700,
                        // padding 500 and scroll height 600, it is 1230. With cursor 0 and padding
                        // 100, the 600 floor applies and it is 630.
                        channelMarginTop = channelMarginTop + this.marginBottom;
                        if (channelMarginTop <= this.scrollContentList.Height)
                        {
                            channelMarginTop = this.scrollContentList.Height;
                        }
                        this.canvasContentList.Height = channelMarginTop + 30;
                    }
                    else if (string.IsNullOrEmpty(listInfo.Comment))
                    {
                        //加载默认
                        summary.Style = this.SummaryStyle;
                        if (this.listInfo.statusInfo != null && !this.listInfo.statusInfo.Status)
                        {
                            message = this.listInfo.statusInfo.ReturnCode;
                        }
                        else
                        {
                            message = "列表内容为空！";
                        }
                        summary.Text = message;
                        summary.Height = 60;
                        this.panelTitle.Children.Add(summary);
                        this.panelTitle.Height = summary.Height;
                        this.panelTitle.Visibility = System.Windows.Visibility.Visible;
                    }
                    // The content is shown and the loading control hidden, whatever branch ran
                    // above.
                    this.scrollContentList.Visibility = System.Windows.Visibility.Visible;
                    this._loading.Visibility = System.Windows.Visibility.Collapsed;
                    if (this._appBar != null && this._appBar.Buttons != null && this._appBar.Buttons.Count > 0)
                    {
                        this._appBar.IsVisible = true;
                        // The flags are reset only when the bar has buttons. If that branch is
                        // skipped, they stay set for the next load.
                        this.isRefresh = false;
                        this.isLoading = false;
                        this._Clear = false;
                        // The bind of a back step ends back mode, so the next forward load is
                        // recorded in the history again.
                        this.isBack = false;
                        // Navigation is saved per tab only when a tab name was given.
                        if (!string.IsNullOrEmpty(this._pivoteName))
                        {
                            // "nav" is saved when it has entries, and "back" only when there are
                            // at least two history entries. The map is then written under the tab
                            // name.
                            if (this.navActionItems != null && this.navActionItems.Count > 0)
                            {
                                this.navApplicationBar["nav"] = this.navActionItems;
                            }
                            if (this.backActionItems != null && this.backActionItems.Count > 1)
                            {
                                this.navApplicationBar["back"] = this.backActionItems;
                            }
                            if (this.navApplicationBar != null && this.navApplicationBar.Count > 0)
                            {
                                isolatedStorage.WriteNavs(this._pivoteName, this.navApplicationBar);
                            }
                        }
                    }
                    else
                    {
                        this._appBar.IsVisible = false;
                    }
                }
                else
                {
                    // A reply that could not be parsed offers a retry. OK reloads the same action
                    // from page 1 with a cleared canvas, and Cancel keeps the loading control with
                    // the error.
                    MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(2), this.applicationName, MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        this.message = Message.ReturnErrorInfo(-3);
                        this.currentPage = 1;
                        this._Clear = true;
                        this.ControlShowChange(this.message);
                        this.LoadListData(this._actionItem);
                    }
                    else
                    {
                        this.message = Message.ReturnErrorInfo(2);
                        this.ControlShowChange(this.message);
                    }
                }
            }
            else
            {
                MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(3), this.applicationName, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    this.message = Message.ReturnErrorInfo(-4);
                    this.currentPage = 1;
                    this._Clear = true;
                    this.ControlShowChange(this.message);
                    this.LoadListData(this._actionItem);
                }
                else
                {
                    this.message = Message.ReturnErrorInfo(3);
                    this.ControlShowChange(this.message);
                }
            }
        }
        #endregion

        #region --底部logo按钮事件--
        /// <summary>
        /// Each bar button clears the tab's stored action item before it acts. The button's text
        /// serves as its key.
        /// </summary>
        public void backBarIconButton_Click(Object sender, EventArgs e)
        {
            this.isolatedStorage.ClearActionItem(this._pivoteName);
            ApplicationBarIconButton barButton = sender as ApplicationBarIconButton;
            if (string.Equals(barButton.Text, "返回"))
            {
                this.isBack = true;
                // Back goes to the entry before last and drops the last one. This needs at least
                // two entries, and the control offers the button only when the service sets
                // HasBack and the history has them.
                ActionItem _actionBackItem = this.backActionItems[this.backActionItems.Count - 2];
                this.backActionItems.RemoveAt(this.backActionItems.Count - 1);
                this.ActionResult(_actionBackItem);
            }
            else
            {
                if (string.Equals(barButton.Text, "刷新"))
                {
                    // Refresh sets isRefresh so that its reload adds no history entry, then runs
                    // through the same name lookup as the other actions.
                    this.isRefresh = true;
                }
                this.NavActionItem(barButton.Text);
            }
        }

        /// <summary>
        /// Menu items carry no icon and go straight to the name lookup.
        /// </summary>
        public void barMenuItem_Click(Object sender, EventArgs e)
        {
            ApplicationBarMenuItem menu = sender as ApplicationBarMenuItem;
            this.NavActionItem(menu.Text);
        }

        /// <summary>
        /// The first action whose name equals the text wins. If no name matches, nothing happens.
        /// </summary>
        private void NavActionItem(string navName)
        {
            foreach (ActionItem actionItem in this.navActionItems)
            {
                if (string.Compare(actionItem.ActionName, navName) == 0)
                {
                    this.ActionResult(actionItem);
                    break;
                }
            }
        }
        #endregion

        #region --按钮点击事件--

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAction_Click(object sender, RoutedEventArgs e)
        {
            // The tag of a tile or of the "more" button is read as an ActionItem.
            Button button = (Button)sender;
            ActionItem actionItem = new ActionItem();
            if ((button).Tag != null)
            {
                actionItem = (button.Tag) as ActionItem;
            }
            // The paging button is recognised by its name. It shows the loading text until the
            // next bind removes it, and isLoading keeps the paged load out of the history.
            if (string.Equals(button.Name.ToLower(), "more"))
            {
                this.isLoading = true;
                Button more = sender as Button;
                more.Content =Message.ReturnErrorInfo(-3);
                this.currentPage = this.currentPage + 1;
                this.LoadListData(actionItem);
            }
            else
            {
                this.ActionResult(actionItem);
            }

        }

        #endregion

        #region --页面跳转事件--
        /// <summary>
        /// 页面跳转
        /// </summary>
        /// <param name="action"></param>
        private void ActionResult(ActionItem action)
        {
            // The frame is read again because navigation can replace its content.
            this.mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
            if (action != null)
            {
                // Three paths are possible: a loadMore action reloads this list from page 1 with a
                // cleared canvas; a confirm action sends an action-result request; any other type
                // navigates away through PageNavigation. A null action does nothing.
                switch (action.ActionType)
                {
                    case (int)Enums.ActionType.loadMore: this.currentPage = 1;//第一页
                        this._Clear = true;
                        this._appBar.IsVisible = false;
                        this.message = Message.ReturnErrorInfo(-3);
                        this.ControlShowChange(this.message);
                        this.LoadListData(action);
                        break;
                    case (int)Enums.ActionType.confirm:
                        //调用接口返回ActionResult                    
                        if (NetConnection.HaveConnection())
                        {
                            // The action is kept so that the reply handler can retry it and check
                            // its ActionID.
                            this._actionResult = action;
                            this.url = URLList.actionResultURL(action.ZID, action.ActionID, action.SourceID, action.ActionParam);
                            // The reply now goes to the string overload. The next LoadListData
                            // points the api back at BindContentList.
                            this.api.APIDelegateProperty = new ZENDENEX.API.http.API.APIDelegate(ActionResult);
                            this.api.SendRequest(url);
                        }
                        else
                        {
                            MessageBox.Show(Message.ReturnErrorInfo(0), this.applicationName, MessageBoxButton.OK);
                        }
                        break;
                    // The parent has to be a ListGrid, because its PageFrom is passed to the
                    // navigation and the cast fails for any other parent.
                    default: PageNavigation.PageNavigate(this.mainFrame.Content as PhoneApplicationPage, action, ((ListGrid)Parent).PageFrom);
                        break;
                }
            }
        }

        private void ActionResult(string strXML)
        {
            this.mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
            if (!string.IsNullOrEmpty(strXML))
            {
                // LoadXML.ReturnActionResultInfo parses the confirm reply into a status and
                // follow-up actions.
                this.actionResultInfo = LoadXML.ReturnActionResultInfo(strXML);
                if (this.actionResultInfo != null)
                {
                    if (this.actionResultInfo.statusInfo != null)
                    {
                        if (this.actionResultInfo.statusInfo.Status)
                        {
                            //调用无痕跳转
                            if (this.actionResultInfo.actionItems != null && this.actionResultInfo.actionItems.Count > 0)
                            {
                                // Each returned action is passed to PageNavigation in the order
                                // the reply lists them.
                                foreach (ActionItem actionItem in this.actionResultInfo.actionItems)
                                {
                                    PageNavigation.PageNavigate(this.mainFrame.Content as PhoneApplicationPage, actionItem, ((ListGrid)Parent).PageFrom);
                                }
                            }
                            else
                            {
                                // Without follow-up actions, the status text is shown.
                                MessageBox.Show(this.actionResultInfo.statusInfo.ReturnCode, this.applicationName, MessageBoxButton.OK);
                                // When the confirmed action's ActionID is 402, the list is
                                // reloaded from page 1 with a cleared canvas after the message.
                                if (this._actionResult.ActionID == 402)
                                {
                                    this.currentPage = 1;
                                    this._Clear = true;
                                    this._appBar.IsVisible = false;
                                    //返回刷新
                                    this.LoadListData(this._actionItem);
                                }
                            }
                        }
                        else
                        {
                            // A failed status offers a retry. OK sends the same confirm action
                            // again, and Cancel leaves the loading control showing the status
                            // text.
                            MessageBoxResult result = MessageBox.Show(this.actionResultInfo.statusInfo.ReturnCode + Message.ReturnErrorInfo(1), this.applicationName, MessageBoxButton.OKCancel);
                            if (result == MessageBoxResult.OK)
                            {
                                this.message = this.actionResultInfo.statusInfo.ReturnCode;
                                ControlShowChange(message);
                                this.ActionResult(this._actionResult);
                            }
                            else
                            {
                                this.message = this.actionResultInfo.statusInfo.ReturnCode;
                                this.ControlShowChange(this.message);
                            }
                        }
                    }
                    else
                    {
                        // Without status info the dialog shows only an OK button. When it returns
                        // OK, the list is reloaded from page 1 with a cleared canvas.
                        MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(2), this.applicationName, MessageBoxButton.OK);
                        if (result == MessageBoxResult.OK)
                        {
                            this.message = Message.ReturnErrorInfo(-4);
                            this.ControlShowChange(this.message);
                            this.currentPage = 1;
                            this._Clear = true;
                            this._appBar.IsVisible = false;
                            this.LoadListData(this._actionItem);
                        }
                        else
                        {
                            this.message = Message.ReturnErrorInfo(2);
                            this.ControlShowChange(this.message);
                        }
                    }
                }
                else
                {
                    // An unparsable reply follows the same OK-then-reload path as a missing
                    // status.
                    MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(2), this.applicationName, MessageBoxButton.OK);
                    if (result == MessageBoxResult.OK)
                    {
                        this.message = Message.ReturnErrorInfo(-4);
                        this.ControlShowChange(this.message);
                        this.currentPage = 1;
                        this._Clear = true;
                        this._appBar.IsVisible = false;
                        this.LoadListData(this._actionItem);
                    }
                    else
                    {
                        this.message = Message.ReturnErrorInfo(2);
                        this.ControlShowChange(this.message);
                    }
                }
            }
            else
            {
                // An empty reply shows a different message but follows the same OK-then-reload
                // path.
                MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(3), this.applicationName, MessageBoxButton.OK);
                if (result == MessageBoxResult.OK)
                {
                    this.message = Message.ReturnErrorInfo(-4);
                    this.ControlShowChange(this.message);
                    this.currentPage = 1;
                    this._Clear = true;
                    this._appBar.IsVisible = false;
                    this.LoadListData(this._actionItem);
                }
                else
                {
                    this.message = Message.ReturnErrorInfo(3);
                    this.ControlShowChange(this.message);
                }
            }

        }
        #endregion

        #region --自定义代码--
        /// <summary>
        /// 根据频道个数确定距离
        /// </summary>
        /// <param name="itemCount"></param>
        /// <returns></returns>
        private double GetMarginBottom(int itemCount)
        {
            // An even count gives 100 and an odd count gives 500, so 4 tiles get 100 and 5 tiles
            // get 500. A count of zero or less gives 100, though the callers only pass positive
            // counts.
            if (itemCount > 0)
            {
                if (itemCount % 2 == 0)
                {
                    return 100;
                }
                else
                {
                    return 500;
                }
            }
            else
            {
                return 100;
            }
        }
        #endregion
    }
}
