/*
 * A phone list control that requests one page of list XML for an ActionItem and turns the parsed
 * reply into a header, application bar entries and ListBox rows. It then routes taps on rows, row
 * buttons and bar entries to further loads or to page navigation. LoadListData builds the URL from
 * the action and currentPage, points the shared api object at BindContentList and sends the
 * request; BindContentList rebuilds the header and bar and appends rows. _actionItems keeps one
 * entry per C or L row in the same order as itemList, so a selected index picks that row's action,
 * and the trailing "loading" row has no entry. backActionItems is a history of visited lists and
 * navActionItems holds the bar's actions by name, while the isBack, isRefresh, isLoading and
 * _clear flags steer the next load until a bound reply resets them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Shell;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using System.ComponentModel;

using ZENDENEX.API;
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using IsolatedStorage = ZENDENEX.API.IsolatedStorage;
using ZENDENEX.MODEL;
using ZENDENEX.MODEL.Basic;
using ZENDENEX.FUNC;
using CalraRel.Controls.UIControl;
using System.Collections.Generic;

namespace CalraRel.Controls
{
    /// <summary>
    /// 列表控件|综合列表控件|扩展列表控件
    /// </summary>
    public partial class List : UserControl
    {
        #region 私有字段
        /// <summary>
        /// Root frame of the application; ActionResult reads it again before each navigation.
        /// </summary>
        private PhoneApplicationFrame mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;

        /// <summary>
        /// Action whose list is currently shown. It is reused for paging, for the refresh and back
        /// copies, for retries after failed replies, and as the Tag of the "more" button.
        /// </summary>
        ActionItem _actionItem = null;

        /// <summary>
        /// Result of the last parsed reply; each BindContentList call replaces it.
        /// </summary>
        ItemListInfo listInfo = new ItemListInfo();

        /// <summary>
        /// 当前页码
        /// </summary>
        private int currentPage = 1;

        /// <summary>
        ///URL地址
        /// </summary> 
        private string url = string.Empty;

        /// <summary>
        /// 提示信息
        /// </summary>
        private string message = Message.ReturnErrorInfo(-3);

        /// <summary>
        /// 应用程序名称
        /// </summary>
        private string applicationName = string.Empty;

        /// <summary>
        /// Stores bar actions per pivot name after a bound reply, and clears the stored action item
        /// for the pivot on every bar button tap.
        /// </summary>
        private IsolatedStorage isolatedStorage = new IsolatedStorage();

        /// <summary>
        /// 网络API
        ///  </summary>
        private API api = new API();

        /// <summary>
        /// 列表正常图片的宽度
        /// </summary>
        private double picWidth = 48;

        private double contentPicWidth = 200;

        /// <summary>
        /// 列表容器宽度
        /// </summary>
        double controlWidth;

        /// <summary>
        /// Space subtracted from the control height when itemList is sized below the header.
        /// </summary>
        double _marginBottom;

        /// <summary>
        /// Styles are looked up once in the constructor from application resources; "as Style"
        /// leaves a field null when the key holds something other than a Style.
        /// </summary>
        Style TitleStyle;

        Style smallTitleStyle;

        Style summaryStyle;

        Style submitButtonMouseEnterStyle;

        Style listPicButtonMouseEnterStyle;

        Style ActionButtonMouseEnterStyle;

        /// <summary>
        /// Height of the "more" row; the button inside it is 10 smaller.
        /// </summary>
        double buttonMoreHeight;

        /// <summary>
        /// Passed to PageLayout.GetButtonBlockHeight to size each row's button strip.
        /// </summary>
        double controlHeight;

        /// <summary>
        /// Unit height for header lines: a title longer than 18 characters takes two units, and a
        /// comment longer than 20 characters takes three.
        /// </summary>
        double textBlockHeight;

        /// <summary>
        /// Per-row actions, index-aligned with the C and L rows of itemList. A C row stores its
        /// default action or null, and an L row stores a generated sub-category action.
        /// </summary>
        System.Collections.ObjectModel.Collection<ActionItem> _actionItems = new System.Collections.ObjectModel.Collection<ActionItem>();

        /// <summary>
        /// 阅读控件间距
        /// </summary>
        double marginLeft = 5;

        /// <summary>
        /// Top margin used for rows, C row button strips and the "more" row.
        /// </summary>
        double marginTop = 10;

        /// <summary>
        /// Application bar of the hosting page, set through _AppBar; it is emptied and rebuilt on
        /// each non-null parsed reply.
        /// </summary>
        ApplicationBar _appBar;

        /// <summary>
        /// Actions behind the current bar buttons and menu items, matched by ActionName in
        /// NavActionItem. The refresh copy is always the first entry.
        /// </summary>
        System.Collections.ObjectModel.Collection<ActionItem> navActionItems;

        /// <summary>
        /// History of lists loaded forward. The last entry is the list on screen, and the entry
        /// before it is where "返回" goes.
        /// </summary>
        System.Collections.ObjectModel.Collection<ActionItem> backActionItems;

        /// <summary>
        /// isBack is set by the back button and isRefresh by the refresh button; while either is
        /// set, LoadListData does not push a history entry. Both are cleared once a reply has been
        /// bound with a visible bar.
        /// </summary>
        bool  isBack = false, isRefresh = false;

        /// <summary>
        /// 页签名称
        /// </summary>
        private string _pivoteName = string.Empty;

        /// <summary>
        /// Reused dictionary with the "nav" and "back" keys; it is written to isolated storage
        /// under the pivot name.
        /// </summary>
        Dictionary<string, object> navApplicationBar = new Dictionary<string, object>();

        /// <summary>
        /// 是否清除列表数据
        /// </summary>
        bool _clear;
        #endregion

        /// <summary>
        /// Parsed reply of a confirm action request.
        /// </summary>
        ActionResultInfo actionResultInfo = new ActionResultInfo();

        /// <summary>
        /// Set while a next-page request is out, so that page is not pushed onto the back history
        /// as a new list.
        /// </summary>
        bool isLoading = false;

        /// <summary>
        /// The confirm action sent last. The reply handler resends it on retry and checks its
        /// ActionID.
        /// </summary>
        ActionItem _actionResult;

        #region 列表入口
        /// <summary>
        /// 列表入口
        /// </summary>
        public List(double width, double height, double marginBottom)
        {
            // Must run first, because panelTitle, itemList and _loading come from the XAML and are
            // used right below.
            InitializeComponent();

            this.Width = width;

            this.Height = height;

            _marginBottom = marginBottom;

            panelTitle.Width = this.Width;

            itemList.Width = this.Width;

            // Width left beside a list picture; for example, a 480 wide control gives 480 - 48 =
            // 432.
            controlWidth = itemList.Width - picWidth;

            #region 获取样式

            TitleStyle = Application.Current.Resources["TitleStyle"] as Style;

            smallTitleStyle = Application.Current.Resources["SmallTitleStyle"] as Style;

            summaryStyle = Application.Current.Resources["SummaryStyle"] as Style;

            ActionButtonMouseEnterStyle = Application.Current.Resources["ActionButtonMouseEnterStyle"] as Style;

            submitButtonMouseEnterStyle = Application.Current.Resources["submitButtonMouseEnterStyle"] as Style;

            listPicButtonMouseEnterStyle = Application.Current.Resources["ListPicButtonMouseEnterStyle"] as Style;

            // Numeric resources are converted through StringFun.GetQueryDouble before they are
            // used as sizes.
            buttonMoreHeight = StringFun.GetQueryDouble(Application.Current.Resources["ButtonMoreHeight"]);

            controlHeight = StringFun.GetQueryDouble(Application.Current.Resources["ControlHeight"]);

            textBlockHeight = StringFun.GetQueryDouble(Application.Current.Resources["TextBlockHeight"]);

            #endregion

            // The control starts in the waiting state, with the header and list hidden until the
            // first reply is bound.
            ControlShowChange(message);

            // Every row tap goes through this handler, which dispatches on the row's Tag.
            itemList.SelectionChanged += new SelectionChangedEventHandler(itemList_SelectionChangedEventHandle);
        }
        #endregion

        #region 列表正式加载
        /// <summary>
        /// 列表正式加载
        /// </summary>
        private void ControlShowChange(string message)
        {
            // Puts the control into its waiting or error state. It is used both for the loading
            // text and for error texts after failed replies, and it hides the header and list
            // until a later bind shows them.
            _loading.ErrorMessage = message;

            _loading.LoadText();

            panelTitle.Visibility = Visibility.Collapsed;

            itemList.Visibility = Visibility.Collapsed;

            _loading.Visibility = Visibility.Visible;
        }
        #endregion

        #region 加载列表数据
        /// <summary>
        /// 加载列表数据
        /// </summary>
        public void LoadListData(ActionItem actionItem)
        {
            // Nothing is requested in the designer.
            if (!DesignerProperties.IsInDesignTool)
            {
                try
                {
                    // Without a connection only a message box is shown; the flags and currentPage
                    // keep whatever values the caller set.
                    if (NetConnection.HaveConnection())
                    {
                        _actionItem = actionItem;

                        // The application name is the caption of every message box in this
                        // control.
                        applicationName = Application.Current.Resources["ApplicationName"].ToString();

                        // The URL carries the action's ids, the 48 pixel picture width,
                        // ActionParam with UIControl appended, and currentPage. For example, page
                        // 1 is requested first and page 2 after one "more" tap.
                        url = URLList.ListURL(_actionItem.ActionID, _actionItem.SourceID, _actionItem.ZID, (int)picWidth, _actionItem.ActionParam + "&UIControl=" + _actionItem.UIControl, currentPage);

                        // The shared api object is also pointed at the string ActionResult by
                        // confirm actions, so it is reassigned here before every list request.
                        api.APIDelegateProperty = new API.APIDelegate(BindContentList);

                        api.SendRequest(url);

                        // Only forward loads add history: back, refresh and next-page loads skip
                        // it. The entry is a field-by-field copy named "返回" that holds what is
                        // needed to request this list again.
                        if (!isBack && !isRefresh && !isLoading)
                        {
                            ActionItem backItem = new ActionItem();

                            backItem.ActionName = "返回";

                            backItem.ZID = _actionItem.ZID;

                            backItem.ActionID = _actionItem.ActionID;

                            backItem.ActionParam = _actionItem.ActionParam;

                            backItem.ActionType = _actionItem.ActionType;

                            backItem.APIURL = _actionItem.APIURL;

                            backItem.CacheTime = _actionItem.CacheTime;

                            backItem.ConfirmTitle = _actionItem.ConfirmTitle;

                            backItem.DefaultAction = _actionItem.DefaultAction;

                            backItem.Description = _actionItem.Description;

                            backItem.IMG = _actionItem.IMG;

                            backItem.SourceID = _actionItem.SourceID;

                            backItem.UIBack = _actionItem.UIBack;

                            backItem.UIControl = _actionItem.UIControl;

                            backItem.UIWindow = _actionItem.UIWindow;

                            // Created here when the owner did not supply a collection through
                            // BackActionItems.
                            if (null == backActionItems)
                            {
                                backActionItems = new System.Collections.ObjectModel.Collection<ActionItem>();
                            }

                            // backBarIconButton_Click steps back by reading the second-to-last
                            // entry, so "返回" returns to the entry pushed here from the next list.
                            backActionItems.Add(backItem);
                        }
                    }
                    else
                    {
                        MessageBox.Show(Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception raised while building or sending the request is shown to the
                    // user as a message box.
                    MessageBox.Show(ex.Message, applicationName, MessageBoxButton.OK);
                }
            }
        }
        #endregion

        #region 类属性

        /// <summary>
        /// Write-only properties through which the hosting page hands over its bar, pivot name and
        /// any saved nav and back collections.
        /// </summary>
        public ApplicationBar _AppBar
        {
            set { _appBar = value; }
        }

        public string _PivoteName
        {
            set { _pivoteName = value; }
        }

        public System.Collections.ObjectModel.Collection<ActionItem> NavActionItems
        {
            set { navActionItems = value; }
        }

        public System.Collections.ObjectModel.Collection<ActionItem> BackActionItems
        {
            set { backActionItems = value; }
        }

        #endregion

        #region 将数据绑定到列表
        /// <summary>
        /// 将数据绑定到列表
        /// </summary>
        /// <param name="strXML"></param>
        private void BindContentList(string strXML)
        {
            // An empty reply falls to the final else branch, which offers to retry from page 1.
            if (!string.IsNullOrEmpty(strXML))
            {
                // A reply that does not parse to a list falls to the branch that offers a retry
                // with a different message.
                listInfo = LoadXML.ReturnList(strXML);

                if (null != listInfo)
                {
                    #region 清除ApplicationBar

                    // Bar buttons and menu items are removed so that each reply rebuilds the bar
                    // from scratch.
                    if (null != _appBar)
                    {
                        if (_appBar.Buttons != null && _appBar.Buttons.Count > 0)
                        {
                            _appBar.Buttons.Clear();
                        }

                        if (_appBar.MenuItems != null && _appBar.MenuItems.Count > 0)
                        {
                            _appBar.MenuItems.Clear();
                        }
                    }
                    #endregion

                    #region 清除数据
                    // _clear is set for first-page loads (sub-category, loadMore and retries).
                    // Rows and per-row actions are emptied together so they stay aligned.
                    if (_clear)
                    {
                        _actionItems.Clear();

                        itemList.Items.Clear();
                    }

                    // When a further page is appended, the old "more" row is removed so the new
                    // rows follow the previous ones. The loop stops after the first match, since
                    // only one such row is added per reply.
                    if (null != itemList.Items && itemList.Items.Count > 0)
                    {
                        for (int i = 0; i < itemList.Items.Count; i++)
                        {
                            if (string.Equals((((itemList.Items[i] as ListBoxItem).Tag).ToString().ToLower()), "loading"))
                            {
                                itemList.Items.Remove(itemList.Items[i]);

                                break;
                            }
                        }
                    }

                    #endregion

                    #region 加载列表标题

                    // Each response brings its own header, so the previous one is removed first.
                    panelTitle.Children.Clear();

                    // The title gets one unit of textBlockHeight, or two when it is longer than 18
                    // characters; for example, with a unit of 30, a 25-character title gets a
                    // height of 60.
                    TextBlock txtTitle = new TextBlock();

                    if (!string.IsNullOrEmpty(listInfo.Title))
                    {
                        txtTitle.Style = TitleStyle;

                        txtTitle.Text = listInfo.Title;

                        txtTitle.Height = textBlockHeight;

                        if (txtTitle.Text.Length > 18 )
                        {
                            txtTitle.Height += textBlockHeight;
                        }

                        panelTitle.Children.Add(txtTitle);
                    }
                    else
                    {
                        // Zero height keeps an empty title out of the header height sum.
                        txtTitle.Height = 0;
                    }

                    #endregion

                    #region 加载副标题

                    // txtComment is also reused by the empty-list branch further down, which fills
                    // it with a message when the reply has no rows and no comment.
                    TextBlock txtComment = new TextBlock();

                    if (!string.IsNullOrEmpty(listInfo.Comment))
                    {
                        txtComment.Text = listInfo.Comment;

                        txtComment.Style = summaryStyle;

                        txtComment.Height = textBlockHeight;

                        // A comment longer than 20 characters gets three units; for example, with
                        // a unit of 30 it gets 90.
                        if (txtComment.Text.Length > 20)
                        {
                            txtComment.Height += textBlockHeight*2;
                        }

                        panelTitle.Children.Add(txtComment);
                    }
                    else
                    {
                        txtComment.Height = 0;
                    }

                    // The header height is the sum of both blocks, for example 60 + 90 = 150, and
                    // it is later subtracted from the list height.
                    panelTitle.Height = txtTitle.Height + txtComment.Height;

                    // With no title and no comment, the header keeps its earlier visibility, which
                    // is collapsed after ControlShowChange.
                    if (panelTitle.Height > 0)
                    {
                        panelTitle.Visibility = Visibility.Visible;
                    }
                    #endregion

                    #region 获取动态按钮个数

                    double buttonWidth = 0;

                    int marginCount = 0;

                    int uiTitlePicCount = 0;

                    double uiTitlePicMargin = 5;

                    double btnMarginLeft = 5;

                    // A control wider than 480 fits 5 buttons per strip line, otherwise 3.
                    // PageLayout then derives the button width for that count.
                    if (base.Width > 480)
                    {
                        uiTitlePicCount = 5;                      
                    }
                    else
                    {
                        uiTitlePicCount = 3;                      
                    }

                    buttonWidth = PageLayout.ReturnButtonWidth(base.Width, uiTitlePicCount);

                    #endregion

                    #region 加载页面顶部按钮

                    #region "刷新"按钮
                   
                    // The refresh entry copies the current action, so NavActionItem finds "刷新" and
                    // hands this copy to ActionResult, where its ActionType decides what happens.
                    ActionItem refreshActionItem = new ActionItem();

                    refreshActionItem.ActionName = "刷新";

                    refreshActionItem.ZID = _actionItem.ZID;

                    refreshActionItem.ActionID = _actionItem.ActionID;

                    refreshActionItem.ActionParam = _actionItem.ActionParam;

                    refreshActionItem.ActionType = _actionItem.ActionType;

                    refreshActionItem.APIURL = _actionItem.APIURL;

                    refreshActionItem.CacheTime = _actionItem.CacheTime;

                    refreshActionItem.ConfirmTitle = _actionItem.ConfirmTitle;

                    refreshActionItem.DefaultAction = _actionItem.DefaultAction;

                    refreshActionItem.Description = _actionItem.Description;

                    refreshActionItem.IMG = _actionItem.IMG;

                    refreshActionItem.SourceID = _actionItem.SourceID;

                    refreshActionItem.UIBack = _actionItem.UIBack;

                    refreshActionItem.UIControl = _actionItem.UIControl;

                    refreshActionItem.UIWindow = _actionItem.UIWindow;

                    ApplicationBarIconButton refreshActionBtn = new ApplicationBarIconButton();

                    refreshActionBtn.Text = refreshActionItem.ActionName;

                    refreshActionBtn.IconUri = new Uri(ActionImage.GetActionImage(refreshActionBtn.Text), UriKind.Relative);

                    // Refresh and back share backBarIconButton_Click, which tells them apart by
                    // the button text.
                    refreshActionBtn.Click += new EventHandler(backBarIconButton_Click);

                    _appBar.Buttons.Add(refreshActionBtn);

                    // The collection is emptied on each reply, so it only ever holds the actions
                    // of the current bar.
                    if (null == navActionItems)
                    {
                        navActionItems = new System.Collections.ObjectModel.Collection<ActionItem>();
                    }
                    else
                    {
                        navActionItems.Clear();
                    }

                    navActionItems.Add(refreshActionItem);
                    #endregion

                    // marginCount counts the bar slots in use, and refresh always takes the first.
                    ++marginCount;

                    // Back and the page's own actions are added only when the reply has top
                    // actions or asks for back.
                    if ((null != listInfo.actionItems && listInfo.actionItems.Count > 0 )|| listInfo.HasBack)//如果页顶有ActionItem，加载所有的ActionItem
                    {
                        #region 加载"返回"按钮
                        // Back is offered only while the history holds a list before this one.
                        if (listInfo.HasBack && backActionItems.Count > 1)
                        {
                            #region "返回"按钮
                            ApplicationBarIconButton actionBtn = new ApplicationBarIconButton();

                            actionBtn.Text = "返回";

                            actionBtn.IconUri = new Uri(ActionImage.GetActionImage(actionBtn.Text), UriKind.Relative);

                            actionBtn.Click += new EventHandler(backBarIconButton_Click);

                            _appBar.Buttons.Add(actionBtn);
                            #endregion


                            // Back takes a slot too, so fewer page actions fit as icon buttons.
                            ++marginCount;
                        }


                        #endregion

                        #region 加载页面顶部ActionItem

                        if (null != listInfo.actionItems && listInfo.actionItems.Count > 0)
                        {
                            foreach (ActionItem uiTitlePic in listInfo.actionItems)
                            {

                                // Default top actions get no bar entry and are not registered by
                                // name.
                                if (!uiTitlePic.DefaultAction)
                                {
                                    // A Windows Phone application bar holds at most four icon
                                    // buttons, so later actions become menu items. For example,
                                    // refresh plus back plus three actions gives actions 1 and 2
                                    // as buttons (count 2 and 3), and action 3 at count 4 goes to
                                    // the menu.
                                    if (marginCount < 4)
                                    {

                                        ApplicationBarIconButton actionBtn = new ApplicationBarIconButton();

                                        actionBtn.Text = uiTitlePic.ActionName;

                                        actionBtn.IconUri = new Uri(ActionImage.GetActionImage(actionBtn.Text), UriKind.Relative);

                                        actionBtn.Click += new EventHandler(backBarIconButton_Click);

                                        _appBar.Buttons.Add(actionBtn);

                                    }
                                    else
                                    {
                                        ApplicationBarMenuItem actionBtn = new ApplicationBarMenuItem();

                                        actionBtn.Text = uiTitlePic.ActionName;

                                        actionBtn.Click += new EventHandler(barMenuItem_Click);

                                        _appBar.MenuItems.Add(actionBtn);
                                    }

                                    // Buttons and menu items are both registered, since
                                    // NavActionItem looks them up by name.
                                    navActionItems.Add(uiTitlePic);

                                    ++marginCount;
                                }
                            }
                        }
                        #endregion
                    }

                    #endregion

                    #region 列表内容
                    if ((null != listInfo.cItems && listInfo.cItems.Count > 0) || (null != listInfo.lItems && listInfo.lItems.Count > 0))
                    {
                        if (null != listInfo.cItems && listInfo.cItems.Count > 0)
                        {
                            // i counts non-null C rows, and even rows get a light gray background.
                            int i = 0;

                            foreach (CItem ci in listInfo.cItems)
                            {
                                if (null != ci)
                                {
                                    ++i;

                                    // The row's first default action, or null when it has none; each
                                    // row stores exactly one entry so _actionItems stays aligned with
                                    // the rows.
                                    ActionItem defaultAction = null;

                                    #region 列表外框

                                    ListBoxItem listitem = new ListBoxItem();

                                    StackPanel mainPanel = new StackPanel();

                                    StackPanel itemPanel = new StackPanel();

                                    if (i % 2 == 0)
                                    {
                                        mainPanel.Background = new SolidColorBrush(Colors.LightGray);
                                    }

                                    itemPanel.Margin = new Thickness(0, marginTop, 0, 0);

                                    itemPanel.Orientation = Orientation.Vertical;

                                    itemPanel.Width = itemList.Width;

                                    StackPanel contenPanel = new StackPanel();

                                    contenPanel.VerticalAlignment = VerticalAlignment.Center;

                                    contenPanel.Margin = new Thickness(marginLeft, 0, 0, 0);

                                    contenPanel.Width = itemPanel.Width;

                                    #region "阅读内容图片区"
                                    // With an image, the image sits above the text and the text
                                    // panel narrows by picWidth + 5; for example, a 480 wide list
                                    // leaves 427.
                                    if (!string.IsNullOrEmpty(ci.IMG))
                                    {
                                        Image img = new Image();

                                        // The image address must be absolute, because the Uri is
                                        // built with UriKind.Absolute.
                                        img.Source = new BitmapImage(new Uri(ci.IMG, UriKind.Absolute));

                                        itemPanel.Children.Add(img);

                                        contenPanel.Width = itemPanel.Width - picWidth - 5;
                                    }
                                    #endregion
                                   
                                    if (!string.IsNullOrEmpty(ci.Title))
                                    {
                                        TextBlock txt = new TextBlock();

                                        txt.Style = smallTitleStyle;

                                        txt.Text = ci.Title;

                                        contenPanel.Children.Add(txt);
                                    }

                                    if (!string.IsNullOrEmpty(ci.AddDate))
                                    {
                                        TextBlock textAddDate = new TextBlock();

                                        textAddDate.Text = ci.AddDate;

                                        textAddDate.Style = summaryStyle;

                                        contenPanel.Children.Add(textAddDate);
                                    }

                                    if (!string.IsNullOrEmpty(ci.SourceName))
                                    {
                                        TextBlock textSource = new TextBlock();

                                        textSource.Text = ci.SourceName;

                                        textSource.Style = summaryStyle;

                                        contenPanel.Children.Add(textSource);
                                    }

                                    if (!string.IsNullOrEmpty(ci.Summary))
                                    {
                                        // PageLayout.ReplaceHtmlTag turns the summary markup into
                                        // the TextBlock that is shown.
                                        TextBlock textSummary = PageLayout.ReplaceHtmlTag(ci.Summary, false);

                                        textSummary.Style = summaryStyle;

                                        contenPanel.Children.Add(textSummary);
                                    }

                                    itemPanel.Children.Add(contenPanel);

                                    mainPanel.Children.Add(itemPanel);

                                    #region "操作区"
                                    // marginCount and btnMarginLeft are reused from the bar
                                    // section and reset for each row's strip.
                                    if (null != ci.actionItems && ci.actionItems.Count > 0)
                                    {
                                        btnMarginLeft = 5;

                                        marginCount = 0;

                                        StackPanel buttonStackPanel = new StackPanel();

                                        buttonStackPanel.Margin = new Thickness(0, marginTop, 0, 20);

                                        buttonStackPanel.Orientation = Orientation.Horizontal;

                                        foreach (ActionItem action in ci.actionItems)
                                        {
                                            // Default actions are not drawn as buttons. The first
                                            // one becomes the action run when the row itself is
                                            // tapped.
                                            if (action.DefaultAction)
                                            {
                                                if (null == defaultAction)
                                                {
                                                    defaultAction = action;
                                                }

                                                if (ci.actionItems.Count == 1)
                                                {
                                                    buttonStackPanel.Height = 0;
                                                }
                                            }
                                            else
                                            {

                                                // marginCount counts the visible buttons. After the
                                                // per-line count is exceeded, every later button
                                                // starts from margin 0. For example, with 3 per line
                                                // and a width of 140, buttons 1 to 3 get left
                                                // margins 5, 150 and 295, and button 4 onward gets
                                                // 0.
                                                marginCount ++;
                                                if (marginCount > uiTitlePicCount)
                                                {
                                                    btnMarginLeft = 0;
                                                }


                                                Button actionBtn = new Button();

                                                actionBtn.Click += new RoutedEventHandler(btnAction_Click);

                                                actionBtn.Style = ActionButtonMouseEnterStyle;

                                                // btnAction_Click reads the action back from the
                                                // Tag.
                                                actionBtn.Tag = action;

                                                actionBtn.Content = action.ActionName;

                                                actionBtn.Width = buttonWidth;

                                                actionBtn.Margin = new Thickness(btnMarginLeft, 10, 0, 0);

                                                buttonStackPanel.Children.Add(actionBtn);

                                                btnMarginLeft += buttonWidth + uiTitlePicMargin;

                                            }
                                        }

                                        // The strip height comes from PageLayout, based on the
                                        // visible button count, the control height and the list
                                        // width.
                                        buttonStackPanel.Height = PageLayout.GetButtonBlockHeight(marginCount, controlHeight, itemList.Width);

                                        mainPanel.Children.Add(buttonStackPanel);
                                    }
                                    #endregion
                                    #endregion

                                    listitem.Content = mainPanel;

                                    _actionItems.Add(defaultAction);

                                    // The Tag drives selection: "C" runs the stored default
                                    // action, "L" loads a sub-list, and "loading" fetches the next
                                    // page.
                                    listitem.Tag = "C";

                                    itemList.Items.Add(listitem);
                                }
                            }
                        }

                        if (null != listInfo.lItems && listInfo.lItems.Count > 0)
                        {
                            // L rows are counted separately, so the background alternation starts
                            // again after the C rows.
                            int i = 0;

                            foreach (LItem li in listInfo.lItems)
                            {
                                if (null != li)
                                {
                                    ++i;

                                    ListBoxItem listitem = new ListBoxItem();

                                    StackPanel mainPanel = new StackPanel();

                                    if (i % 2 == 0)
                                    {
                                        mainPanel.Background = new SolidColorBrush(Colors.LightGray);
                                    }

                                    mainPanel.Margin = new Thickness(0, marginTop, 0, 0);

                                    mainPanel.VerticalAlignment = VerticalAlignment.Center;

                                    mainPanel.Orientation = Orientation.Horizontal;

                                    mainPanel.Width = itemList.Width;

                                    StackPanel contenPanel = new StackPanel();

                                    contenPanel.Width = mainPanel.Width;

                                    contenPanel.Orientation = Orientation.Vertical;

                                    // The category image is placed above the category name in the
                                    // same vertical panel.
                                    if (!string.IsNullOrEmpty(li.IMG))
                                    {
                                        Image image = new Image();

                                        image.Margin = new Thickness(10, 10, 10, 0);

                                        image.Source = new BitmapImage(new Uri(li.IMG, UriKind.Absolute));

                                        contenPanel.Children.Add(image);
                                    }

                                    if (!string.IsNullOrEmpty(li.CataName))
                                    {
                                        TextBlock txtCName = new TextBlock();

                                        txtCName.VerticalAlignment = VerticalAlignment.Center;

                                        txtCName.Tag = li.ActionParam;

                                        txtCName.Style = smallTitleStyle;

                                        txtCName.Text = li.CataName;

                                        contenPanel.Children.Add(txtCName);
                                    }

                                    mainPanel.Children.Add(contenPanel);

                                    // The row height is fixed at 90, plus 30 when there are
                                    // actions, plus 40 for each button past the per-line count;
                                    // for example, 3 per line and 5 buttons give 90 + 30 + 40 + 40
                                    // = 200.
                                    mainPanel.Height = 90;

                                    #region "操作区"
                                    if (null != li.actionItems && li.actionItems.Count > 0)
                                    {
                                        btnMarginLeft = 5;

                                        marginCount = 0;

                                        StackPanel buttonStackPanel = new StackPanel();

                                        buttonStackPanel.Width = mainPanel.Width;

                                        buttonStackPanel.Orientation = Orientation.Horizontal;

                                        mainPanel.Height = mainPanel.Height + 30;

                                        foreach (ActionItem action in li.actionItems)
                                        {
                                            marginCount ++;
                                            if (marginCount > uiTitlePicCount)
                                            {
                                                btnMarginLeft = 0;

                                                mainPanel.Height = mainPanel.Height + 40;
                                            }


                                            Button actionBtn = new Button();

                                            actionBtn.Click += new RoutedEventHandler(btnAction_Click);

                                            actionBtn.Style = ActionButtonMouseEnterStyle;

                                            actionBtn.Tag = action;

                                            actionBtn.Content = action.ActionName;


                                            actionBtn.Width = buttonWidth;

                                            actionBtn.Margin = new Thickness(btnMarginLeft, 10, 0, 0);

                                            buttonStackPanel.Children.Add(actionBtn);

                                            btnMarginLeft += buttonWidth + uiTitlePicMargin;
                                        }

                                        // Here the strip height is based on the strip's own width,
                                        // which was set to the row width.
                                        buttonStackPanel.Height = PageLayout.GetButtonBlockHeight(marginCount, controlHeight, buttonStackPanel.Width);

                                        mainPanel.Children.Add(buttonStackPanel);
                                    }
                                    #endregion

                                    // The action for an L row keeps the current list's ActionID,
                                    // ZID and ActionType but takes the row's ActionParam. The
                                    // selection handler loads it directly as a fresh first page.
                                    ActionItem uiAction = new ActionItem();

                                    uiAction.ActionID = _actionItem.ActionID;

                                    uiAction.ZID = _actionItem.ZID;

                                    uiAction.ActionName = "二级分类";

                                    uiAction.ActionParam = li.ActionParam;

                                    uiAction.ActionType = _actionItem.ActionType;

                                    _actionItems.Add(uiAction);

                                    listitem.Tag = "L";

                                    listitem.Content = mainPanel;

                                    itemList.Items.Add(listitem);
                                }
                            }
                        }

                        #region 加载"加载"按钮

                        // The "more" row appears only for multi-page results while currentPage, the
                        // page just bound, is below TotalPages.
                        if (null != listInfo.pageInfo && listInfo.pageInfo.TotalPages > 1 && currentPage < listInfo.pageInfo.TotalPages)
                        {
                            // The "more" row is added last, so it is always the final item and has
                            // no entry in _actionItems.
                            ListBoxItem listItem = new ListBoxItem();

                            StackPanel mainPanel = new StackPanel();

                            mainPanel.Height = buttonMoreHeight;

                            mainPanel.Width = itemList.Width - 15;

                            mainPanel.VerticalAlignment = VerticalAlignment.Center;

                            mainPanel.HorizontalAlignment = HorizontalAlignment.Center;

                            mainPanel.Height = buttonMoreHeight;

                            mainPanel.Margin = new Thickness(0, marginTop, 0, 0);

                            Button btnMore = new Button();

                            // btnAction_Click recognises this button by its Name "more". Its Tag
                            // is the current action, so the next page belongs to the same list.
                            btnMore.Click += new RoutedEventHandler(btnAction_Click);

                            btnMore.Name = "more";

                            btnMore.Tag = _actionItem;

                            btnMore.Style = submitButtonMouseEnterStyle;

                            btnMore.Content = "更多>>";

                            btnMore.Height = buttonMoreHeight - 10;

                            mainPanel.Children.Add(btnMore);

                            listItem.Content = mainPanel;

                            // This Tag is how both the removal loop above and the selection
                            // handler find the row.
                            listItem.Tag = "loading";

                            itemList.Items.Add(listItem);
                        }
                        #endregion



                        // Resetting the selection lets a later tap on the same row raise
                        // SelectionChanged again; the handler ignores index -1.
                        itemList.SelectedIndex = -1;

                        // The list fills what is left below the header; for example, 700 - 150 -
                        // 72 = 478.
                        itemList.Height = base.Height - panelTitle.Height - _marginBottom;
                    }
                    #region "无数据提示"
                    else if (string.IsNullOrEmpty(listInfo.Comment))
                    {
                        // With no rows and no comment, a failed status shows its ReturnCode and
                        // anything else shows the fixed empty-list text, in a header 60 high.
                        if (null != listInfo.statusInfo && listInfo.statusInfo.Status == false)
                        {
                            message = listInfo.statusInfo.ReturnCode;
                        }
                        else
                        {
                            message = "列表内容为空！";
                        }

                        txtComment.Text = message;

                        txtComment.Height = 60;

                        txtComment.Style = summaryStyle;

                        panelTitle.Children.Add(txtComment);

                        panelTitle.Height = txtComment.Height;

                        panelTitle.Visibility = Visibility.Visible;
                    }
                    #endregion

                    #endregion

                    // The list is shown and the waiting panel hidden even when the reply had no
                    // rows.
                    itemList.Visibility = Visibility.Visible;

                    _loading.Visibility = Visibility.Collapsed;


                    // The bar is shown, and the back, refresh, loading and clear flags are reset,
                    // only once at least one button exists; otherwise the bar is hidden.
                    if (null != _appBar && null != _appBar.Buttons && _appBar.Buttons.Count > 0)
                    {
                        _appBar.IsVisible = true;

                        isRefresh = false;

                        isLoading = false;

                        _clear = false;

                        // A bound response ends back mode, so the next forward load is stacked
                        // again.
                        isBack = false;

                        #region 写导航控件数组到应用程序缓存区
                        // Bar state is saved only when a pivot name was given. "back" is saved
                        // only when there is an earlier list to return to.
                        if (!string.IsNullOrEmpty(_pivoteName) )
                        {
                            navApplicationBar.Clear();

                            if (null != navActionItems && navActionItems.Count > 0)
                            {
                                navApplicationBar.Add("nav", navActionItems);
                            }

                            if (null != backActionItems && backActionItems.Count > 1)
                            {
                                navApplicationBar.Add("back", backActionItems);
                            }

                            if (null != navApplicationBar && navApplicationBar.Count > 0)
                            {
                                isolatedStorage.WriteNavs(_pivoteName, navApplicationBar);                               
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // With no buttons the bar is hidden, and the flags keep their values.
                        _appBar.IsVisible = false;
                    }
                }
                else
                {
                    // For an unparsable reply, OK retries the current list from page 1 with
                    // clearing, and Cancel leaves the error text in the waiting panel.
                    MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        message = Message.ReturnErrorInfo(-3);

                        currentPage = 1;

                        _clear = true;

                        ControlShowChange(message);

                        LoadListData(_actionItem);
                    }
                    else
                    {
                        message = Message.ReturnErrorInfo(2);

                        ControlShowChange(message);
                    }
                }
            }
            else
            {
                // For an empty reply, OK retries the current list from page 1 with clearing, and
                // Cancel leaves the error text in the waiting panel.
                MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {

                    message = Message.ReturnErrorInfo(-4);

                    currentPage = 1;

                    _clear = true;

                    ControlShowChange(message);

                    LoadListData(_actionItem);

                }
                else
                {
                    message = Message.ReturnErrorInfo(3);

                    ControlShowChange(message);
                }
               
            }
        }
        #endregion

        #region back键回退
        public bool IsBack
        {
            set { isBack = value; }
        }

        public bool IsRefresh
        {
            set { isRefresh = value; }
        }

        /// <summary>
        /// Runs for refresh, back and the icon buttons of page actions; the stored action item for
        /// the pivot is cleared first in every case.
        /// </summary>
        public void backBarIconButton_Click(object sender, EventArgs e)
        {
            //删除新闻分类标记
            isolatedStorage.ClearActionItem(_pivoteName);

            ApplicationBarIconButton btn = (sender as ApplicationBarIconButton);

            // For example, with history [A, B, C], B is taken, C is removed, and the history
            // becomes [A, B]. isBack stops B from being pushed again, and B's ActionType decides
            // in ActionResult how it is shown.
            if (string.Equals(btn.Text, "返回"))
            {
                isBack = true;

                ActionItem actionItem = backActionItems[backActionItems.Count - 2];

                backActionItems.RemoveAt(backActionItems.Count - 1);

                ActionResult(actionItem);
            }
            else
            {
                // Refresh sets its flag so the reload adds no history entry; it and the other
                // buttons are then resolved by name.
                if (string.Equals(btn.Text, "刷新"))
                {
                    isRefresh = true;
                }

                NavActionItem(btn.Text);
            }
        }

        /// <summary>
        /// Menu items carry no action of their own and are resolved by their text.
        /// </summary>
        public void barMenuItem_Click(object sender, EventArgs e)
        {
            ApplicationBarMenuItem btn = (sender as ApplicationBarMenuItem);

            NavActionItem(btn.Text);
        }

        /// <summary>
        /// The first entry whose ActionName compares equal wins when names repeat, and an unknown
        /// name does nothing.
        /// </summary>
        private void NavActionItem(string navName)
        {
            foreach (ActionItem navAction in navActionItems)
            {
                if (string.Compare(navAction.ActionName, navName) == 0)
                {
                    ActionResult(navAction);

                    break;
                }
            }
        }
        #endregion

        #region 列表选择
        /// <summary>
        /// 是否清除列表数据
        /// </summary>
        public bool _Clear
        {
            // The owner can set this to make the next bound reply replace the rows instead of
            // appending to them.
            get { return _clear; }

            set { _clear = value; }
        }

        /// <summary>
        /// 列表选择
        /// </summary>
        void itemList_SelectionChangedEventHandle(object sender, SelectionChangedEventArgs e)
        {
            // Index -1 (after a reset) and rows without a Tag are ignored.
            if (null != itemList.Items && itemList.SelectedIndex != -1 && null != ((ListBoxItem)itemList.Items[itemList.SelectedIndex]).Tag)
            {
                #region 加载children列表"加载"按钮

                // The "more" row shows the waiting text on its button and requests the next page
                // of the current list as an append, since _clear stays false.
                if (((((ListBoxItem)itemList.Items[itemList.SelectedIndex]).Tag).ToString().ToLower() == "loading"))
                {
                    Button moreButton = ((ListBoxItem)itemList.Items[itemList.SelectedIndex]).FindName("more") as Button;

                    if (null != moreButton)
                    {
                        moreButton.Content = Message.ReturnErrorInfo(-3);
                    }

                    isLoading = true;

                    ++currentPage;

                    LoadListData(_actionItem);
                }
                #endregion

                #region 加载二级分类列表数据

                else if ((((ListBoxItem)itemList.Items[itemList.SelectedIndex]).Tag).ToString().ToLower() == "l")
                {
                    // A category row opens its sub-list as a new first page with clearing, hides
                    // the bar and shows the waiting state. The selected index picks the action
                    // because rows and _actionItems are aligned.
                    currentPage = 1;

                    _clear = true;

                    _appBar.IsVisible = false;

                    message = Message.ReturnErrorInfo(-3);

                    ControlShowChange(message);

                    LoadListData(_actionItems[itemList.SelectedIndex]);
                }
                #endregion

                #region 加载子列表数据
                else if ((((ListBoxItem)itemList.Items[itemList.SelectedIndex]).Tag).ToString().ToLower() == "c" && null != _actionItems && _actionItems.Count > 0)
                {
                    // A content row runs its default action. Rows stored with null do nothing when
                    // tapped.
                    ActionItem rowAction = _actionItems[itemList.SelectedIndex];

                    if (null != rowAction)
                    {
                        ActionResult(rowAction);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Lets the owner mark the next load as a next-page load so that it adds no history entry.
        /// </summary>
        public bool IsLoading
        {
            set { isLoading = value; }
        }

        /// <summary>
        /// Handles the "more" button and every row action button; the action comes from the
        /// button's Tag.
        /// </summary>
        void btnAction_Click(object sender, RoutedEventArgs e)
        {
            Button btn = ((Button)sender);

            ActionItem actionItem = new ActionItem(); ;

            if (null != btn.Tag)
            {
                actionItem = btn.Tag as ActionItem;
            }

            // The "more" button advances currentPage and reloads its Tag action. Any other button
            // goes through ActionResult.
            if (string.Equals(btn.Name.ToLower(), "more"))
            {
                isLoading = true;

                btn.Content = Message.ReturnErrorInfo(-3);

                ++currentPage;

                LoadListData(actionItem);
            }
            else
            {
                ActionResult(actionItem);
            }
        }
        #endregion

        #region 页面跳转
        /// <summary>
        /// 页面跳转
        /// </summary>
        /// <param name="action"></param>
        private void ActionResult(ActionItem action)
        {
            // Dispatches on ActionType: loadMore opens a new first-page list, confirm sends an
            // action request, and any other type navigates to another page.
            mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;

            if (null != action)
            {
                switch (action.ActionType)
                {
                    // A loadMore action replaces the rows. Unless isBack, isRefresh or isLoading
                    // is set, LoadListData also pushes it onto the history.
                    case (int)Enums.ActionType.loadMore:

                        currentPage = 1;

                        _clear = true;

                        _appBar.IsVisible = false;

                        message = Message.ReturnErrorInfo(-3);

                        ControlShowChange(message);

                        LoadListData(action);

                        break;

                    // A confirm action is remembered for retries and sent to the action-result
                    // URL, and its reply goes to the string overload below.
                    case (int)Enums.ActionType.confirm:
                        {
                            if (NetConnection.HaveConnection())
                            {
                                _actionResult = action;

                                url = URLList.actionResultURL(action.ZID, action.ActionID, action.SourceID, action.ActionParam);

                                api.APIDelegateProperty = new API.APIDelegate(ActionResult);

                                api.SendRequest(url);
                            }
                            else
                            {
                                MessageBox.Show(Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                            }
                        }
                        break;

                    default:
                        // The control must sit directly inside a ListGrid, since Parent is cast to
                        // that type to get PageFrom.
                        PageNavigation.PageNavigate(mainFrame.Content as PhoneApplicationPage, action, ((ListGrid)Parent).PageFrom);
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the reply of a confirm request.
        /// </summary>
        private void ActionResult(string strXML)
        {
            mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;

            if (!string.IsNullOrEmpty(strXML))
            {
                actionResultInfo = LoadXML.ReturnActionResultInfo(strXML);

                if (null != actionResultInfo)
                {
                    if (null != actionResultInfo.statusInfo)
                    {
                        if (actionResultInfo.statusInfo.Status)
                        {
                            // On success, each returned action is passed to PageNavigation in
                            // turn.
                            if (null != actionResultInfo.actionItems && actionResultInfo.actionItems.Count > 0)
                            {
                                foreach (ActionItem action in actionResultInfo.actionItems)
                                {
                                    PageNavigation.PageNavigate(mainFrame.Content as PhoneApplicationPage, action, ((ListGrid)Parent).PageFrom);
                                }
                            }
                            else
                            {
                                // With no follow-up actions, only the status text is shown. An
                                // ActionID of 402 also reloads the current list from page 1.
                                MessageBox.Show(actionResultInfo.statusInfo.ReturnCode, applicationName, MessageBoxButton.OK);

                                if (_actionResult.ActionID == 402)
                                {

                                    currentPage = 1;

                                    _clear = true;

                                    _appBar.IsVisible = false;

                                    LoadListData(_actionItem);

                                }
                            }
                        }
                        else
                        {
                            // For a failed status, OK shows the code in the waiting panel and
                            // sends the same confirm action again, and Cancel only shows the code.
                            MessageBoxResult msgResult = MessageBox.Show(actionResultInfo.statusInfo.ReturnCode + Message.ReturnErrorInfo(1),
                                applicationName, MessageBoxButton.OKCancel);

                            if (msgResult == MessageBoxResult.OK)
                            {
                                message = actionResultInfo.statusInfo.ReturnCode;

                                ControlShowChange(message);

                                ActionResult(_actionResult);
                            }
                            else
                            {
                                message = actionResultInfo.statusInfo.ReturnCode;

                                ControlShowChange(message);
                            }
                        }
                    }
                    else
                    {
                        // A reply without status info offers a reload of the current list from
                        // page 1.
                        MessageBoxResult msgResult = MessageBox.Show(Message.ReturnErrorInfo(2),
                            applicationName, MessageBoxButton.OK);

                        if (msgResult == MessageBoxResult.OK)
                        {
                            message = Message.ReturnErrorInfo(-4);

                            ControlShowChange(message);

                            _appBar.IsVisible = false;

                            currentPage = 1;

                            _clear = true;

                            LoadListData(_actionItem);
                        }
                        else
                        {
                            message = Message.ReturnErrorInfo(2);

                            ControlShowChange(message);
                        }
                    }
                }
                else
                {
                    // A reply that does not parse offers the same reload of the current list from
                    // page 1.
                    MessageBoxResult msgResult = MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OK);

                    if (msgResult == MessageBoxResult.OK)
                    {
                        message = Message.ReturnErrorInfo(-4);

                        ControlShowChange(message);

                        _appBar.IsVisible = false;

                        currentPage = 1;

                        _clear = true;

                        LoadListData(_actionItem);
                    }
                    else
                    {
                        message = Message.ReturnErrorInfo(2);

                        ControlShowChange(message);
                    }
                }
            }
            else
            {
                // An empty reply offers the same reload of the current list from page 1, with its
                // own message.
                MessageBoxResult msgResult = MessageBox.Show(Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OK);

                if (msgResult == MessageBoxResult.OK)
                {
                    message = Message.ReturnErrorInfo(-4);

                    ControlShowChange(message);

                    _appBar.IsVisible = false;

                    currentPage = 1;

                    _clear = true;

                    LoadListData(_actionItem);
                }
                else
                {
                    message = Message.ReturnErrorInfo(3);

                    ControlShowChange(message);
                }
            }
        }
        #endregion
    }
}
