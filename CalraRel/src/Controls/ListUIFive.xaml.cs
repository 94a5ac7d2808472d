/*
 * Fetches a paged list from the server for an action item, parses the XML reply and renders it as
 * rows, a title panel and application bar commands. LoadListData builds the request URL and
 * installs BindContentList as the callback. It also pushes a history entry unless the back,
 * refresh or paging flag is set. BindContentList rebuilds the bar and either replaces or appends
 * rows, then clears those flags. Taps on rows, buttons and bar commands all meet in ActionResult,
 * which reloads the list, posts a confirm request, or navigates away. Confirm responses come back
 * to the string overload of ActionResult, which navigates, reports the result, or offers a reload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using ZENDENEX.API;
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL;
using ZENDENEX.MODEL.Basic;

namespace CalraRel.Controls
{
    public partial class ListUIFive : UserControl
    {
        /// <summary>
        /// The action whose list is on screen. Its fields build every page URL, and it is copied
        /// into the refresh and history entries. The "more" button also carries it, so paging
        /// reloads this same action.
        /// </summary>
        private ZENDENEX.MODEL.Basic.ActionItem _actionItem = null;
        #region //构造函数参数
        private double controlWidth;
        private double _marginBottom;
        #endregion
        #region //样式
        private Style smallTitleStyle;
        private Style TitleStyle;
        private Style summaryStyle;
        private Style submitButtonMouseEnterStyle;
        #endregion
        /// <summary>
        /// Layout heights come from application resources in the constructor: the "more" row, a row
        /// of action buttons, and one line of title text.
        /// </summary>
        private double buttonMoreHeight;
        private double controlHeight;
        private double textBlockHeight;
        private Microsoft.Phone.Shell.ApplicationBar _appBar;

        /// <summary>
        /// Holds the last parsed response. It is replaced on every bind and may be null when
        /// parsing fails.
        /// </summary>
        private ZENDENEX.MODEL.ItemListInfo listInfo = new ZENDENEX.MODEL.ItemListInfo();
        private PhoneApplicationFrame mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
        /// <summary>
        /// One-based page number sent with each request. It goes up by one on "more" and is reset
        /// to 1 whenever a new list replaces the current one.
        /// </summary>
        private int currentPage = 1;
        private string url = string.Empty;
        /// <summary>
        /// Text for the loading placeholder. The error paths overwrite it before showing the
        /// placeholder again.
        /// </summary>
        private string message = "正在加载数据...";
        private string applicationName = string.Empty;

        /// <summary>
        /// Writes the "nav" and "back" state under the pivot name, and is asked to clear saved
        /// state on each icon button tap.
        /// </summary>
        private ZENDENEX.API.IsolatedStorage isolatedStorage = new ZENDENEX.API.IsolatedStorage();
        /// <summary>
        /// One request object serves both list loads and confirm actions. The callback is set on it
        /// just before each send, so each kind of request installs its own handler.
        /// </summary>
        private ZENDENEX.API.http.API api = new ZENDENEX.API.http.API();

        /// <summary>
        /// Width of the image column in content rows. It is also sent to the server as an integer
        /// (180) in the list URL.
        /// </summary>
        private double picWidth = 180.0;
        private double contentPicWidth = 200;
        /// <summary>
        /// Key under which navigation state is saved. While it is empty, nothing is written to
        /// isolated storage.
        /// </summary>
        private string _pivoteName = string.Empty;

        /// <summary>
        /// Keyed "nav" for the current bar entries and "back" for the history stack, and handed
        /// whole to isolatedStorage.WriteNavs.
        /// </summary>
        private Dictionary<string, object> navApplicationBar = new Dictionary<string, object>();        //导航栏导航键方法
        /// <summary>
        /// One entry per C or L row, in display order, indexed by the list's SelectedIndex. For C
        /// rows the entry may be null.
        /// </summary>
        private Collection<ZENDENEX.MODEL.Basic.ActionItem> _actionItems = new Collection<ZENDENEX.MODEL.Basic.ActionItem>();
        /// <summary>
        /// Entries behind the bar commands: the refresh entry first, then every non-default list
        /// action. Bar taps find an entry by matching its display text.
        /// </summary>
        private Collection<ZENDENEX.MODEL.Basic.ActionItem> navActionItems;
        /// <summary>
        /// History stack of visited lists. The newest entry is the list on screen, so going back
        /// replays the entry before it.
        /// </summary>
        private Collection<ZENDENEX.MODEL.Basic.ActionItem> backActionItems;
        private double marginLeft = 5;
        private double marginTop = 10;
        private double picMarginLeft = 10;
        /// <summary>
        /// isBack, isRefresh and isLoading each stop LoadListData from pushing a history entry.
        /// BindContentList resets them once a response is bound.
        /// </summary>
        private bool isBack;
        private bool isRefresh;
        /// <summary>
        /// When true, the next bound response replaces all rows and saved navigation. When false,
        /// new rows are appended after the existing ones, which is how paging works.
        /// </summary>
        private bool _clear;
        private bool isLoading;
        private ActionResultInfo actionResultInfo = new ActionResultInfo();
        /// <summary>
        /// The last confirm action sent, kept so a failed result can be retried and its ActionID
        /// checked.
        /// </summary>
        private ZENDENEX.MODEL.Basic.ActionItem _actionResult;


        /// <summary>
        /// Sizes the control and its title panel and list to the given width. It reads styles and
        /// heights from application resources and shows the loading placeholder until the first
        /// response arrives. marginBottom is later taken off the list height.
        /// </summary>
        public ListUIFive(double width, double height, double marginBottom)
        {
            InitializeComponent();
            this.Width = width;
            this.Height = height;
            this.panelTitle.Width = this.Width;
            this.itemList.Width = this.Width;
            controlWidth = this.itemList.Width - picWidth;
            _marginBottom = marginBottom;
            smallTitleStyle = Application.Current.Resources["SmallTitleStyle"] as Style;
            TitleStyle = Application.Current.Resources["TitleStyle"] as Style;
            summaryStyle = Application.Current.Resources["SummaryStyle"] as Style;
            submitButtonMouseEnterStyle = Application.Current.Resources["submitButtonMouseEnterStyle"] as Style;

            // Resource values are converted to doubles through StringFun.GetQueryDouble, so they
            // can be stored as strings or numbers in the resources.
            buttonMoreHeight = StringFun.GetQueryDouble(Application.Current.Resources["ButtonMoreHeight"]);
            controlHeight = StringFun.GetQueryDouble(Application.Current.Resources["ControlHeight"]);
            textBlockHeight = StringFun.GetQueryDouble(Application.Current.Resources["TextBlockHeight"]);
            // Starts in the loading state: the title and list are collapsed and "正在加载数据..." is
            // shown.
            ControlShowChange(message);
            this.itemList.SelectionChanged += new SelectionChangedEventHandler(itemList_SelectionChangedEventHandle);
        }

        /// <summary>
        /// Switches the view to the placeholder. A null or empty message leaves the placeholder's
        /// previous text in place. BindContentList makes the list visible again.
        /// </summary>
        private void ControlShowChange(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                _loading.ErrorMessage = message;
            }
            _loading.LoadText();
            this.panelTitle.Visibility = System.Windows.Visibility.Collapsed;
            this.itemList.Visibility = System.Windows.Visibility.Collapsed;
            this._loading.Visibility = System.Windows.Visibility.Visible;
        }
        /// <summary>
        /// Must be set before a response is bound, because the refresh button is added to this bar
        /// without a null check.
        /// </summary>
        public Microsoft.Phone.Shell.ApplicationBar _AppBar
        {
            get
            {
                return _appBar;
            }
            set
            {
                _appBar = value;
            }
        }
        /// <summary>
        /// Setting a non-empty name turns on saving of navigation state after each successful bind.
        /// </summary>
        public string _PivoteName
        {
            get
            {
                return _pivoteName;
            }
            set
            {
                _pivoteName = value;
            }
        }

        public Collection<ZENDENEX.MODEL.Basic.ActionItem> NavActionItems
        {
            get { return navActionItems; }
            set { navActionItems = value; }
        }

        /// <summary>
        /// A host can supply a restored history here. The back button appears only when this holds
        /// more than one entry.
        /// </summary>
        public Collection<ZENDENEX.MODEL.Basic.ActionItem> BackActionItems
        {
            get { return backActionItems; }
            set { backActionItems = value; }
        }


        /// <summary>
        /// Requests the current page of actionItem's list and returns before the reply arrives,
        /// which is delivered to BindContentList. Unless a back, refresh or paging flag is set, a
        /// copy of actionItem is pushed onto the history. When there is no connection, only a
        /// message is shown and no state changes.
        /// </summary>
        public void LoadListData(ZENDENEX.MODEL.Basic.ActionItem actionItem)
        {
            if (NetConnection.HaveConnection())
            {
                _actionItem = actionItem;
                // Read on each call and used as the caption for every message box in this control.
                applicationName = Application.Current.Resources["ApplicationName"].ToString();

                // The UIControl value is appended to the action's parameters. For example, a param
                // "x=1" becomes "x=1&UIControl=" followed by the UIControl value, sent with page
                // currentPage and width 180.
                url = URLList.ListURL(_actionItem.ActionID, _actionItem.SourceID, _actionItem.ZID, (int)picWidth, _actionItem.ActionParam + "&UIControl=" + _actionItem.UIControl, currentPage);

                // In the design tool no request is sent and no history is recorded.
                if (!DesignerProperties.IsInDesignTool)
                {
                    try
                    {
                        // The callback must be installed before SendRequest, or the reply could
                        // reach the confirm-result handler left by an earlier request.
                        api.APIDelegateProperty = new ZENDENEX.API.http.API.APIDelegate(BindContentList);
                        api.SendRequest(url);
                        //url为空或者当前网站地址表示为第一次加载时，返回按钮将清除
                        if (!isBack && !isRefresh && !isLoading)
                        {
                            //当单击操作之后，会增加返回按钮
                            ZENDENEX.MODEL.Basic.ActionItem _backActionItem = new ZENDENEX.MODEL.Basic.ActionItem();
                            // The history copy carries every routing field of the current action,
                            // including ActionType, so the back handler can replay it through
                            // ActionResult.
                            _backActionItem.ActionName = "返回";
                            _backActionItem.ZID = _actionItem.ZID;
                            _backActionItem.ActionID = _actionItem.ActionID;
                            _backActionItem.ActionParam = _actionItem.ActionParam;
                            _backActionItem.ActionType = _actionItem.ActionType;
                            _backActionItem.APIURL = _actionItem.APIURL;
                            _backActionItem.CacheTime = _actionItem.CacheTime;
                            _backActionItem.ConfirmTitle = _actionItem.ConfirmTitle;
                            _backActionItem.DefaultAction = _actionItem.DefaultAction;
                            _backActionItem.Description = _actionItem.Description;
                            _backActionItem.IMG = _actionItem.IMG;
                            _backActionItem.SourceID = _actionItem.SourceID;
                            _backActionItem.UIBack = _actionItem.UIBack;
                            _backActionItem.UIControl = _actionItem.UIControl;
                            _backActionItem.UIWindow = _actionItem.UIWindow;
                            if (backActionItems == null)
                            {
                                backActionItems = new Collection<ZENDENEX.MODEL.Basic.ActionItem>();
                            }
                            // The history stack grows by the prepared copy of the caller's actionItem.
                            // The back handler reads the second-to-last entry of this collection.
                            backActionItems.Add(_backActionItem);
                        }

                    }
                    catch (Exception ex)
                    {
                        // Errors thrown while sending or recording history are only shown, and the
                        // placeholder stays visible.
                        MessageBox.Show("错误：" + ex.Message);
                    }
                }
            }
            else
            {
                // Without a connection, nothing is requested and the current view is left as it
                // is.
                MessageBox.Show(UIControl.Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
            }
        }
        //数据绑定
        private void BindContentList(string strXML)
        {
            // An empty reply skips to the retry prompt at the end. A reply that parses to null
            // gets the OK/Cancel prompt instead.
            if (!string.IsNullOrEmpty(strXML))
            {
                // Replaces listInfo with the parsed response: title, comment, rows, actions,
                // paging and status.
                listInfo = LoadXML.ReturnList(strXML);  //解析XML
                if (listInfo != null)
                {
                    int i = 0;

                    // The bar is emptied first because every response rebuilds its buttons and
                    // menu items from scratch.
                    if (_appBar != null)
                    {
                        if (_appBar.Buttons != null && _appBar.Buttons.Count > 0)
                            _appBar.Buttons.Clear();
                        if (_appBar.MenuItems != null && _appBar.MenuItems.Count > 0)
                            _appBar.MenuItems.Clear();
                    }
                    //判断是否追加数据
                    if (_Clear)
                    {
                        // Clearing drops the rows, their actions and the saved navigation
                        // together, so indexes into _actionItems start again at zero with the
                        // first new row.
                        this.navApplicationBar.Clear();
                        this._actionItems.Clear();
                        this.itemList.Items.Clear();
                    }//去掉最后一个"更多"
                    // Removes the old "more" row, found by its "loading" tag, before new rows are
                    // appended. This way the button ends up last again and earlier rows keep
                    // indexes that match _actionItems.
                    if (this.itemList.Items != null && this.itemList.Items.Count > 0)
                    {
                        for (int j = 0; j < this.itemList.Items.Count; j++)
                        {
                            if (string.Equals((this.itemList.Items[j] as ListBoxItem).Tag.ToString().ToLower(), "loading"))
                            {
                                this.itemList.Items.Remove(this.itemList.Items[j]);
                                break;
                            }
                        }
                    }
                    //标题

                    // Each response brings its own title and description, so the old ones go first.
                    this.panelTitle.Children.Clear();
                    // A title is added only when the response has one. A missing title counts as
                    // height zero in the panel height sum.
                    TextBlock title = new TextBlock();
                    if (!string.IsNullOrEmpty(listInfo.Title))
                    {
                        title.Style = TitleStyle;
                        title.Text = listInfo.Title;
                        title.Height = textBlockHeight;
                        // Longer titles get two lines. For example, with a line height of 30, a
                        // 19-character title becomes 60 high.
                        if (title.Text.Length > 18)        //标题文字很长
                            title.Height += textBlockHeight;
                        this.panelTitle.Children.Add(title);
                    }
                    else
                    {
                        title.Height = 0;
                    }

                    //描述
                    TextBlock description = new TextBlock();
                    if (!string.IsNullOrEmpty(listInfo.Comment))
                    {
                        description.Style = summaryStyle;
                        description.Text = listInfo.Comment;
                        description.Height = textBlockHeight;
                        // Longer descriptions get three lines. With a line height of 30, a
                        // 21-character comment becomes 90 high.
                        if (description.Text.Length > 20)        //标题文字很长
                            description.Height += textBlockHeight * 2;
                        this.panelTitle.Children.Add(description);
                    }
                    else
                    {
                        description.Height = 0;
                    }
                    //全部控件高度
                    panelTitle.Height = title.Height + description.Height;
                    // The panel is shown only when it has height. For example, a 60-high title
                    // plus a 90-high description gives 150, and an empty title and comment leave
                    // it hidden.
                    if (panelTitle.Height > 0)
                        this.panelTitle.Visibility = System.Windows.Visibility.Visible;
                    //动态计算Margin
                    double buttonWidth = 0;
                    double buttonLeft = 5;
                    int moduleCount = 0;
                    // Wide screens fit five buttons per row and others three.
                    // PageLayout.ReturnButtonWidth turns that count into the width used by every
                    // row button.
                    if (this.Width > 480)
                        moduleCount = 5;
                    else
                        moduleCount = 3;
                    buttonWidth = PageLayout.ReturnButtonWidth(this.Width, moduleCount);
                    //加入刷新按钮
                    ZENDENEX.MODEL.Basic.ActionItem refreshAction = new ZENDENEX.MODEL.Basic.ActionItem();
                    // The refresh entry is a field-by-field copy of the current action under the
                    // name "刷新". Tapping it replays the action through ActionResult with the same
                    // ActionType.
                    refreshAction.ActionName = "刷新";
                    refreshAction.ZID = _actionItem.ZID;
                    refreshAction.ActionID = _actionItem.ActionID;
                    refreshAction.ActionParam = _actionItem.ActionParam;
                    refreshAction.ActionType = _actionItem.ActionType;
                    refreshAction.APIURL = _actionItem.APIURL;
                    refreshAction.CacheTime = _actionItem.CacheTime;
                    refreshAction.ConfirmTitle = _actionItem.ConfirmTitle;
                    refreshAction.DefaultAction = _actionItem.DefaultAction;
                    refreshAction.Description = _actionItem.Description;
                    refreshAction.IMG = _actionItem.IMG;
                    refreshAction.SourceID = _actionItem.SourceID;
                    refreshAction.UIBack = _actionItem.UIBack;
                    refreshAction.UIControl = _actionItem.UIControl;
                    refreshAction.UIWindow = _actionItem.UIWindow;

                    ApplicationBarIconButton refreshIconButton = new ApplicationBarIconButton();
                    refreshIconButton.Text = refreshAction.ActionName;
                    refreshIconButton.IconUri = new Uri(ActionImage.GetActionImage(refreshIconButton.Text), UriKind.Relative);
                    // Every icon button shares one handler, which tells back, refresh and other
                    // commands apart by their text.
                    refreshIconButton.Click += new EventHandler(backBarIconButton_Click);
                    _appBar.Buttons.Add(refreshIconButton);
                    // Bar entries are rebuilt for each response, with refresh always first.
                    if (navActionItems == null)
                        navActionItems = new Collection<ZENDENEX.MODEL.Basic.ActionItem>();
                    else
                        navActionItems.Clear();
                    navActionItems.Add(refreshAction);
                    // i counts bar commands added so far. Refresh makes 1 and back, when added,
                    // makes 2.
                    i++;
                    if ((listInfo.actionItems != null && listInfo.actionItems.Count > 0) || listInfo.HasBack)
                    {
                        // Back is offered only while the history holds a list before this one.
                        if (listInfo.HasBack && backActionItems.Count > 1)
                        {
                            // The back button is added only when the response allows back, and the
                            // history condition holds.
                            ApplicationBarIconButton backIconButton = new ApplicationBarIconButton();
                            backIconButton.Text = "返回";
                            backIconButton.IconUri = new Uri(ActionImage.GetActionImage(backIconButton.Text), UriKind.Relative);
                            backIconButton.Click += new EventHandler(backBarIconButton_Click);
                            _appBar.Buttons.Add(backIconButton);
                            i++;
                        }

                        if (listInfo.actionItems != null && listInfo.actionItems.Count > 0)
                        {
                            foreach (ZENDENEX.MODEL.Basic.ActionItem actionItem in listInfo.actionItems)
                            {
                                // Default actions get no bar command; they run when a row is
                                // tapped instead.
                                if (!actionItem.DefaultAction)
                                {
                                    // The first four commands are icon buttons and the rest become
                                    // menu items. With refresh and back present, actions A, B and
                                    // C give A and B as buttons (i 2 and 3) and C as a menu item
                                    // (i 4).
                                    if (i < 4)
                                    {
                                        ApplicationBarIconButton iconButton = new ApplicationBarIconButton();
                                        iconButton.Text = actionItem.ActionName;
                                        iconButton.IconUri = new Uri(ActionImage.GetActionImage(iconButton.Text), UriKind.Relative);
                                        iconButton.Click += new EventHandler(backBarIconButton_Click);
                                        _appBar.Buttons.Add(iconButton);
                                    }
                                    else
                                    {
                                        ApplicationBarMenuItem barMenuItem = new ApplicationBarMenuItem();
                                        barMenuItem.Text = actionItem.ActionName;
                                        barMenuItem.Click += new EventHandler(barMenuItem_Click);
                                        _appBar.MenuItems.Add(barMenuItem);
                                    }
                                    // Both buttons and menu items are listed here, because taps
                                    // are resolved by name. If two actions share a name, the first
                                    // one listed wins.
                                    navActionItems.Add(actionItem);
                                    i++;
                                }
                            }
                        }
                    }

                    // Rows are built only when the response has content or category items.
                    // Otherwise the status or "empty" message is shown instead.
                    if ((listInfo.cItems != null && listInfo.cItems.Count > 0) || (listInfo.lItems != null && listInfo.lItems.Count > 0))
                    {
                        if (listInfo.cItems != null && listInfo.cItems.Count > 0)
                        {
                            // j counts the non-null content rows in this response. It drives the
                            // alternating background.
                            int j = 0;
                            foreach (ZENDENEX.MODEL.CItem c in listInfo.cItems)
                            {
                                if (c != null)
                                {
                                    j++;
                                    // The row's first default action, or null when it has none. Each
                                    // row stores exactly one entry, so _actionItems stays aligned with
                                    // the rows.
                                    ZENDENEX.MODEL.Basic.ActionItem defaultAction = null;
                                    ListBoxItem boxItem = new ListBoxItem();
                                    StackPanel panel = new StackPanel();
                                    // Even rows in this response get a light gray background. For
                                    // example, the 2nd and 4th content rows are shaded.
                                    if (j % 2 == 0)
                                    {
                                        panel.Background = new SolidColorBrush(Colors.LightGray);
                                    }
                                    StackPanel panelTop = new StackPanel();
                                    panelTop.Margin = new Thickness(0, marginTop, 0, 0);
                                    panelTop.Orientation = Orientation.Horizontal;
                                    panelTop.Width = this.itemList.Width;

                                    StackPanel panelLeft = new StackPanel();
                                    panelLeft.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                                    // The text column takes what is left beside the image. For
                                    // example, a 480-wide list gives 480 - 180 - 10 = 290.
                                    panelLeft.Width = panelTop.Width - picWidth - picMarginLeft;
                                    panelLeft.Margin = new Thickness(marginLeft, 0, 0, 0);
                                    if (!string.IsNullOrEmpty(c.IMG))
                                    {
                                        System.Windows.Controls.Image cImage = new System.Windows.Controls.Image();
                                        cImage.Width = picWidth;
                                        cImage.Margin = new Thickness(picMarginLeft, 0, 0, 0);
                                        // The image address may be relative or absolute, and the
                                        // bitmap loads from that URI.
                                        cImage.Source = new BitmapImage(new Uri(c.IMG, UriKind.RelativeOrAbsolute));
                                        panelTop.Children.Add(cImage);
                                    }
                                    //内容标题
                                    if (!string.IsNullOrEmpty(c.Title))
                                    {
                                        TextBlock cTitle = new TextBlock();

                                        cTitle.Style = smallTitleStyle;
                                        cTitle.Text = c.Title;

                                        panelLeft.Children.Add(cTitle);
                                    }
                                    //内容发布时间
                                    if (!string.IsNullOrEmpty(c.AddDate))
                                    {
                                        TextBlock cAddDate = new TextBlock();
                                        cAddDate.Text = c.AddDate;
                                        cAddDate.Style = summaryStyle;
                                        panelLeft.Children.Add(cAddDate);
                                    }
                                    //内容来源
                                    if (!string.IsNullOrEmpty(c.SourceName))
                                    {
                                        TextBlock cSourceName = new TextBlock();
                                        cSourceName.Text = c.SourceName;
                                        cSourceName.Style = summaryStyle;
                                        panelLeft.Children.Add(cSourceName);
                                    }
                                    //内容摘要
                                    if (!string.IsNullOrEmpty(c.Summary))
                                    {
                                        // The summary has its HTML tags processed by
                                        // PageLayout.ReplaceHtmlTag, which returns a ready
                                        // TextBlock that is then styled.
                                        TextBlock csummary = PageLayout.ReplaceHtmlTag(c.Summary, true);
                                        csummary.Style = summaryStyle;
                                        panelLeft.Children.Add(csummary);
                                    }

                                    panelTop.Children.Add(panelLeft);

                                    panel.Children.Add(panelTop);

                                    if (c.actionItems != null && c.actionItems.Count > 0)
                                    {
                                        buttonLeft = 5;
                                        StackPanel panelTopButton = new StackPanel();
                                        panelTopButton.Margin = new Thickness(0, marginTop, 0, 0);
                                        panelTopButton.Orientation = Orientation.Horizontal;
                                        // Strip height comes from the action count, the row height
                                        // and the list width, so several rows of buttons get room.
                                        panelTopButton.Height = PageLayout.GetButtonBlockHeight(c.actionItems.Count, controlHeight, this.itemList.Width);
                                        foreach (ZENDENEX.MODEL.Basic.ActionItem actionItem in c.actionItems)
                                        {
                                            // A default action adds no button. The first one is
                                            // stored in _actionItems so that tapping the row runs
                                            // it, and a row with no other action collapses its
                                            // button strip.
                                            if (actionItem.DefaultAction)    //去除默认按钮
                                            {
                                                // Only the first default action is kept for the row,
                                                // and later ones are ignored.
                                                if (defaultAction == null)
                                                {
                                                    defaultAction = actionItem;
                                                }
                                                // A row whose only action is its default one shows
                                                // no button strip.
                                                if (c.actionItems.Count == 1)
                                                {
                                                    panelTopButton.Height = 0;
                                                }
                                            }
                                            else
                                            {
                                                Button btnACtion = new Button();
                                                btnACtion.Click += new RoutedEventHandler(btnAction_Click);
                                                btnACtion.Style = submitButtonMouseEnterStyle;
                                                btnACtion.Tag = actionItem;
                                                btnACtion.Content = actionItem.ActionName;
                                                btnACtion.Width = buttonWidth;
                                                panelTopButton.Children.Add(btnACtion);
                                                // The left offset grows before it is applied. With
                                                // buttonWidth 100, the first button's left margin is
                                                // 105 and the second's is 205.
                                                buttonLeft += buttonWidth;
                                                btnACtion.Margin = new Thickness(buttonLeft, 0, 0, 0);
                                            }
                                        }
                                        panel.Children.Add(panelTopButton);
                                    }

                                    boxItem.Content = panel;
                                    _actionItems.Add(defaultAction);
                                    // The tag tells the selection handler to run the row's stored
                                    // default action.
                                    boxItem.Tag = "C";
                                    this.itemList.Items.Add(boxItem);
                                }
                            }
                        }

                        if (listInfo.lItems != null && listInfo.lItems.Count > 0)
                        {
                            foreach (ZENDENEX.MODEL.LItem l in listInfo.lItems)
                            {
                                if (l != null)
                                {
                                    ListBoxItem boxItem = new ListBoxItem();
                                    StackPanel panel = new StackPanel();
                                    // Category rows span the full list width with the image and
                                    // name side by side.
                                    panel.Width = this.itemList.Width;
                                    StackPanel panelTop = new StackPanel();
                                    panelTop.Orientation = Orientation.Horizontal;
                                    panelTop.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                                    panelTop.Width = panel.Width;
                                    if (!string.IsNullOrEmpty(l.IMG))
                                    {
                                        System.Windows.Controls.Image lImage = new System.Windows.Controls.Image();
                                        lImage.Source = new BitmapImage(new Uri(l.IMG, UriKind.RelativeOrAbsolute));
                                        panelTop.Children.Add(lImage);
                                    }
                                    //内容标题
                                    if (!string.IsNullOrEmpty(l.CataName))
                                    {
                                        TextBlock lTitle = new TextBlock();
                                        lTitle.Tag = l.ActionParam;
                                        lTitle.Style = smallTitleStyle;
                                        lTitle.Text = l.CataName;
                                        panelTop.Children.Add(lTitle);
                                    }

                                    panel.Children.Add(panelTop);

                                    if (l.actionItems != null && l.actionItems.Count > 0)
                                    {
                                        buttonLeft = 5;
                                        StackPanel panelTopButton = new StackPanel();
                                        panelTopButton.Width = panel.Width;
                                        panelTopButton.Orientation = Orientation.Horizontal;
                                        // The strip height is computed from its own width, which
                                        // here equals the list width.
                                        panelTopButton.Height = PageLayout.GetButtonBlockHeight(l.actionItems.Count, controlHeight, panelTopButton.Width);
                                        foreach (ZENDENEX.MODEL.Basic.ActionItem actionItem in l.actionItems)
                                        {
                                            // Unlike content rows, every action of a category row
                                            // gets a button, default or not.
                                            Button btnACtion = new Button();
                                            btnACtion.Click += new RoutedEventHandler(btnAction_Click);
                                            btnACtion.Style = submitButtonMouseEnterStyle;
                                            btnACtion.Tag = actionItem;
                                            btnACtion.Content = actionItem.ActionName;
                                            btnACtion.Width = buttonWidth;
                                            panelTopButton.Children.Add(btnACtion);
                                            buttonLeft += buttonWidth;
                                            btnACtion.Margin = new Thickness(buttonLeft, 0, 0, 0);
                                        }
                                        panel.Children.Add(panelTopButton);
                                    }
                                    // Tapping a category row loads this entry. It keeps the
                                    // current ActionID, ZID and ActionType but swaps in the row's
                                    // ActionParam, named "二级分类".
                                    ZENDENEX.MODEL.Basic.ActionItem action = new ZENDENEX.MODEL.Basic.ActionItem();
                                    action.ActionID = _actionItem.ActionID;
                                    action.ZID = _actionItem.ZID;
                                    action.ActionName = "二级分类";
                                    action.ActionParam = l.ActionParam;
                                    action.ActionType = _actionItem.ActionType;
                                    _actionItems.Add(action);

                                    // The tag "L" sends taps on this row to a full reload with the
                                    // entry stored for it in _actionItems.
                                    boxItem.Tag = "L";
                                    boxItem.Content = panel;
                                    this.itemList.Items.Add(boxItem);
                                }
                            }
                        }

                        // A "more" row is added only while more than one page exists and the
                        // current page, the one just bound, is below the total.
                        if (listInfo.pageInfo != null && listInfo.pageInfo.TotalPages > 1 && currentPage < listInfo.pageInfo.TotalPages)
                        {
                            // For example, with TotalPages 3 a "more" row is shown after pages 1
                            // and 2, but not after page 3.
                            ListBoxItem boxItem = new ListBoxItem();
                            StackPanel boxPanel = new StackPanel();
                            boxPanel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                            boxPanel.HorizontalAlignment = HorizontalAlignment.Center;
                            boxPanel.Height = buttonMoreHeight;
                            Button btnMore = new Button();
                            // The name "more" marks this button for btnAction_Click and lets the
                            // selection handler find it with FindName.
                            btnMore.Name = "more";
                            // The tag is the current action, so the next page is requested for the
                            // same list.
                            btnMore.Tag = _actionItem;
                            btnMore.Click += new RoutedEventHandler(btnAction_Click);
                            btnMore.Style = submitButtonMouseEnterStyle;
                            btnMore.Content = "更多>>";
                            btnMore.Height = buttonMoreHeight - 10;
                            btnMore.Width = itemList.Width - 15;
                            boxPanel.Children.Add(btnMore);

                            boxItem.Content = boxPanel;
                            // The "loading" tag lets the next bind find and remove this row, and
                            // sends taps on the row to paging.
                            boxItem.Tag = "loading";
                            this.itemList.Items.Add(boxItem);
                        }

                        // Resets selection so that tapping any row, including the same one, raises
                        // SelectionChanged again.
                        this.itemList.SelectedIndex = -1;           //去除列表选中框
                        // The list fills what the title panel leaves. For example, 800 - 150 - 72
                        // = 578 for a control 800 high with a 150-high title and a bottom margin
                        // of 72.
                        this.itemList.Height = this.Height - this.panelTitle.Height - _marginBottom;
                    }
                    else
                    {
                        // With no rows and no comment, a status message is shown in the title
                        // panel. When a comment exists, it was already shown above.
                        if (string.IsNullOrEmpty(listInfo.Comment))
                        {

                            description.Style = summaryStyle;

                            // A failed status shows the server's return code. Otherwise, the list
                            // is reported empty.
                            if (listInfo.statusInfo != null && !listInfo.statusInfo.Status)
                            	message = listInfo.statusInfo.ReturnCode;
                            else
                                message = "列表内容为空！";
                            description.Text = message;
                            description.Height = 60;
                            this.panelTitle.Children.Add(description);
                            this.panelTitle.Height = description.Height;
                            this.panelTitle.Visibility = Visibility.Visible;

                        }
                    }
                    // Whatever was bound, the list replaces the loading placeholder.
                    this.itemList.Visibility = Visibility.Visible;

                    this._loading.Visibility = Visibility.Collapsed;

                    // The refresh button was added above, so this branch runs whenever the bar
                    // received buttons. All flags are reset here so the next load starts fresh.
                    if (_appBar != null && _appBar.Buttons != null && _appBar.Buttons.Count > 0)
                    {
                        _appBar.IsVisible = true;
                        isRefresh = false;
                        isLoading = false;
                        _Clear = false;
                        // A bound response ends back mode, so the next forward load is recorded
                        // again.
                        isBack = false;
                        // Saves the current bar entries and history under the pivot name. The
                        // history is saved only with more than one entry, the same rule that
                        // governs the back button.
                        if (!string.IsNullOrEmpty(_pivoteName))
                        {
                            if(navActionItems != null && navActionItems.Count > 0)
                                navApplicationBar["nav"] = this.navActionItems;
                            if(backActionItems != null && backActionItems.Count > 1)
                                navApplicationBar["back"] = this.backActionItems;
                            if(navApplicationBar != null && navApplicationBar.Count > 0)
                                isolatedStorage.WriteNavs(_pivoteName, this.navApplicationBar);
                        }
                    }
                    else
                    {
                        // The bar is hidden when it has no buttons to show.
                        _appBar.IsVisible = false;
                    }

                }
                else
                {
                    // A reply that could not be parsed offers a retry. OK reloads page 1 with
                    // clearing, and Cancel leaves the error text in the placeholder.
                    MessageBoxResult reLoadFile = MessageBox.Show(UIControl.Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OKCancel);
                    if (reLoadFile == MessageBoxResult.OK)
                    {
                        message = UIControl.Message.ReturnErrorInfo(-3);
                        currentPage = 1;
                        _Clear = true;
                        ControlShowChange(message);
                        this.LoadListData(_actionItem);
                    }
                    else
                    {
                        message = UIControl.Message.ReturnErrorInfo(2);
                        ControlShowChange(message);
                    }
                }
            }
            else
            {

                // An empty reply shows an error. Pressing OK reloads page 1 from scratch.
                MessageBoxResult re = MessageBox.Show(UIControl.Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OK);
                if (re == MessageBoxResult.OK)
                {
                    message = UIControl.Message.ReturnErrorInfo(-4);
                    ControlShowChange(message);
                    currentPage = 1;
                    _Clear = true;
                    this.LoadListData(_actionItem);
                }
                else
                {
                    message = UIControl.Message.ReturnErrorInfo(3);
                    ControlShowChange(message);
                }
            }

        }
        /// <summary>
        /// Write-only. A host sets it before LoadListData to stop that load from pushing a history
        /// entry, and BindContentList clears it after binding.
        /// </summary>
        public bool IsBack
        {
            set
            {
                isBack = value;
            }
        }

        /// <summary>
        /// Write-only. It keeps a reload from adding a history entry and is cleared after the next
        /// successful bind.
        /// </summary>
        public bool IsRefresh
        {
            set
            {
                isRefresh = value;
            }
        }
        /// <summary>
        /// Handles all icon buttons. "返回" pops the history, and every other command, refresh
        /// included, is resolved through NavActionItem by its text.
        /// </summary>
        public void backBarIconButton_Click(object sender, EventArgs e)
        {
            isolatedStorage.ClearActionItem(_pivoteName);    //当用户点击返回按钮或其他导航按钮时，保留至上一页操作
            ApplicationBarIconButton c = sender as ApplicationBarIconButton;
            if (string.Equals(c.Text, "返回"))
            {
                isBack = true;
                // For example, history [A, B, C] replays B and leaves [A, B]. isBack keeps the
                // reload from pushing B again.
                ZENDENEX.MODEL.Basic.ActionItem action = backActionItems[backActionItems.Count - 2];
                this.backActionItems.RemoveAt(this.backActionItems.Count - 1);
                ActionResult(action);
            }
            else
            {
                //刷新按钮
                if (string.Equals(c.Text, "刷新"))
                    isRefresh = true;
                NavActionItem(c.Text);
            }
        }

        /// <summary>
        /// Menu items carry only their text, which is matched against navActionItems like the icon
        /// buttons.
        /// </summary>
        public void barMenuItem_Click(object sender, EventArgs e)
        {
            ApplicationBarMenuItem c = sender as ApplicationBarMenuItem;
            NavActionItem(c.Text);
        }

        /// <summary>
        /// Runs the first entry whose ActionName equals the command text exactly. Text with no
        /// match does nothing.
        /// </summary>
        private void NavActionItem(string navName)
        {
            foreach (ZENDENEX.MODEL.Basic.ActionItem actionItem in navActionItems)
            {
                if (string.Compare(actionItem.ActionName, navName) == 0)
                {
                    ActionResult(actionItem);
                    break;
                }
            }
        }

        /// <summary>
        /// Set by the reload paths before LoadListData, and read and cleared by BindContentList.
        /// </summary>
        public bool _Clear
        {
            get
            {
                return _clear;
            }
            set
            {
                _clear = value;
            }
        }

        /// <summary>
        /// Handles row taps by the row's tag. "loading" requests the next page, "l" loads the
        /// category's own list from page 1, and "c" runs the row's default action if it has one.
        /// </summary>
        private void itemList_SelectionChangedEventHandle(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the reset to no selection and rows without a tag.
            if (this.itemList.Items != null && this.itemList.SelectedIndex != -1 && (this.itemList.Items[this.itemList.SelectedIndex] as ListBoxItem).Tag != null)
            {
                if (((ListBoxItem)this.itemList.Items[this.itemList.SelectedIndex]).Tag.ToString().ToLower() == "loading")
                {
                    // The button text changes to the loading message while the next page is
                    // fetched.
                    Button btnMore = ((ListBoxItem)this.itemList.Items[this.itemList.SelectedIndex]).FindName("more") as Button;
                    if (btnMore != null)
                    {
                        btnMore.Content = UIControl.Message.ReturnErrorInfo(-3);
                    }
                    // Tapping the "more" row itself also pages forward, just like its button, and
                    // isLoading likewise keeps the page load from adding a history entry.
                    isLoading = true;
                    currentPage++;
                    this.LoadListData(_actionItem);
                }
                else if (((ListBoxItem)this.itemList.Items[this.itemList.SelectedIndex]).Tag.ToString().ToLower() == "l")
                {
                    // Category taps go straight to LoadListData rather than through ActionResult.
                    // With no flag set, the new list is pushed onto the history.
                    currentPage = 1;
                    _Clear = true;
                    _appBar.IsVisible = false;
                    message = UIControl.Message.ReturnErrorInfo(-3);
                    ControlShowChange(message);
                    // The selected index reaches into _actionItems. This depends on each category
                    // row having added exactly one entry in the same order as the rows.
                    this.LoadListData(this._actionItems[this.itemList.SelectedIndex]);
                }
                else if (((ListBoxItem)this.itemList.Items[this.itemList.SelectedIndex]).Tag.ToString().ToLower() == "c")
                {
                    // Content rows without a default action hold null here, so tapping them does
                    // nothing.
                    ZENDENEX.MODEL.Basic.ActionItem cActionItem = this._actionItems[this.itemList.SelectedIndex];
                    if (cActionItem != null)
                        ActionResult(cActionItem);
                }
            }
        }

        /// <summary>
        /// Write-only. It marks a paging load so it appends rows without a history entry, and is
        /// cleared after binding.
        /// </summary>
        public bool IsLoading
        {
            set
            {
                isLoading = value;
            }
        }
        /// <summary>
        /// Handles row buttons and the "more" button. Each button carries its action in Tag, and
        /// the "more" button pages instead of dispatching.
        /// </summary>
        private void btnAction_Click(object sender, RoutedEventArgs e)
        {
            Button btnClick = (Button)sender;
            // A button without a tag leaves this fresh, empty action in place. A tag of another
            // type yields null, which the dispatch branch skips.
            ZENDENEX.MODEL.Basic.ActionItem actionItem = new ZENDENEX.MODEL.Basic.ActionItem();
            if (btnClick.Tag != null)
            {
                actionItem = btnClick.Tag as ZENDENEX.MODEL.Basic.ActionItem;
            }
            // Paging appends the next page, because _Clear stays false, and isLoading keeps it out
            // of the history.
            if (string.Equals(btnClick.Name.ToLower(), "more"))
            {
                isLoading = true;
                Button _btnMore = sender as Button;
                _btnMore.Content = UIControl.Message.ReturnErrorInfo(-3);
                currentPage++;
                this.LoadListData(actionItem);
            }
            else
            {
                if (actionItem != null)
                {
                    ActionResult(actionItem);
                }
            }
        }

        /// <summary>
        /// Dispatches an action by ActionType. loadMore replaces the list from page 1, confirm
        /// posts the action and waits for the reply in the string overload, and any other type
        /// navigates to another page. A null action does nothing.
        /// </summary>
        private void ActionResult(ZENDENEX.MODEL.Basic.ActionItem action)
        {
            mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;

            if (action != null)
            {
                switch (action.ActionType)
                {
                    // The bar is hidden and the placeholder shown until the new list binds.
                    // LoadListData then pushes a history entry unless a flag was set beforehand.
                    case (int)Enums.ActionType.loadMore:             //浏览列表
                        currentPage = 1;
                        _Clear = true;
                        _appBar.IsVisible = false;
                        message = UIControl.Message.ReturnErrorInfo(-3);
                        ControlShowChange(message);
                        this.LoadListData(action);
                        break;
                    case (int)Enums.ActionType.confirm:             //执行任务，传回信息
                        if (NetConnection.HaveConnection())
                        {
                            // Kept so that a failed result can be retried and its ActionID checked
                            // after the reply.
                            _actionResult = action;
                            url = URLList.actionResultURL(action.ZID, action.ActionID, action.SourceID, action.ActionParam);
                            
                            // Routes the reply to the string overload of ActionResult instead of
                            // BindContentList. The next list load installs BindContentList again.
                            api.APIDelegateProperty = new ZENDENEX.API.http.API.APIDelegate(ActionResult);
                            api.SendRequest(url);
                        }
                        else
                            MessageBox.Show(UIControl.Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                        break;
                    default:
                        // The action is stored on App for the target page before navigating.
                        App._ActionItem = action;
                        // Expects this control's direct parent to be a ListGrid, whose PageFrom is
                        // passed along with the page navigation.
                        UIControl.PageNavigation.PageNavigate(mainFrame.Content as PhoneApplicationPage, action, ((ListGrid)Parent).PageFrom);
                        break;
                }
            }
        }

        /// <summary>
        /// Handles a confirm reply. With a success status, it navigates to each returned action, or
        /// shows the return code when there are none. A failed status offers to resend the action.
        /// A missing status, an unparsed reply or an empty reply each offer to reload the list.
        /// </summary>
        private void ActionResult(string strXML)
        {
            mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
            if (!string.IsNullOrEmpty(strXML))
            {
                // Parses the status and any follow-up actions from the reply.
                actionResultInfo = LoadXML.ReturnActionResultInfo(strXML);

                if (actionResultInfo != null)
                {
                    if (actionResultInfo.statusInfo != null)
                    {
                        if (actionResultInfo.statusInfo.Status)
                        {
                            if (actionResultInfo.actionItems != null && actionResultInfo.actionItems.Count > 0)
                            {
                                foreach (ZENDENEX.MODEL.Basic.ActionItem actionItem in actionResultInfo.actionItems)
                                {
                                    // Each returned action is passed to PageNavigation in turn.
                                    UIControl.PageNavigation.PageNavigate(mainFrame.Content as PhoneApplicationPage, actionItem, ((ListGrid)Parent).PageFrom);
                                }
                            }
                            else
                            {
                                MessageBox.Show(actionResultInfo.statusInfo.ReturnCode, applicationName, MessageBoxButton.OK);
                                // After showing the message, an action with ActionID 402 also
                                // reloads the list from page 1 with clearing.
                                if (_actionResult.ActionID == 402)
                                {
                                    currentPage = 1;
                                    _Clear = true;
                                    _appBar.IsVisible = false;
                                    this.LoadListData(_actionItem);
                                }
                            }
                        }
                        else
                        {
                            // The server's return code is shown with an extra prompt. OK resends
                            // the remembered confirm action, and Cancel leaves the code in the
                            // placeholder.
                            MessageBoxResult reLoadFile = MessageBox.Show(
                                actionResultInfo.statusInfo.ReturnCode + UIControl.Message.ReturnErrorInfo(1),
                                applicationName, MessageBoxButton.OKCancel);
                            if (reLoadFile == MessageBoxResult.OK)
                            {
                                message = actionResultInfo.statusInfo.ReturnCode;
                                ControlShowChange(message);
                                // This resolves to the ActionItem overload, so the confirm request
                                // is sent again with this handler installed once more.
                                ActionResult(this._actionResult);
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

                        // A reply without status info offers a full reload of the current list
                        // from page 1.
                        MessageBoxResult reLoadData = MessageBox.Show(UIControl.Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OK);
                        if (reLoadData == MessageBoxResult.OK)
                        {
                            message = UIControl.Message.ReturnErrorInfo(-4);
                            ControlShowChange(message);
                            currentPage = 1;
                            _Clear = true;
                            _appBar.IsVisible = false;
                            this.LoadListData(_actionItem);
                        }
                        else
                        {
                            message = UIControl.Message.ReturnErrorInfo(2);
                            ControlShowChange(message);
                        }
                    }
                }
                else
                {

                    // A reply that could not be parsed is handled the same way as one without
                    // status info.
                    MessageBoxResult reLoadData = MessageBox.Show(UIControl.Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OK);
                    if (reLoadData == MessageBoxResult.OK)
                    {
                        message = UIControl.Message.ReturnErrorInfo(-4);
                        ControlShowChange(message);
                        currentPage = 1;
                        _Clear = true;
                        _appBar.IsVisible = false;
                        this.LoadListData(_actionItem);
                    }
                    else
                    {
                        message = UIControl.Message.ReturnErrorInfo(2);
                        ControlShowChange(message);
                    }
                }
            }
            else
            {

                // An empty reply shows an error. Pressing OK reloads page 1 of the current list
                // from scratch.
                MessageBoxResult re = MessageBox.Show(UIControl.Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OK);
                if (re == MessageBoxResult.OK)
                {
                    message = UIControl.Message.ReturnErrorInfo(-4);
                    ControlShowChange(message);
                    currentPage = 1;
                    _Clear = true;
                    _appBar.IsVisible = false;
                    this.LoadListData(_actionItem);
                }
                else
                {
                    message = UIControl.Message.ReturnErrorInfo(3);
                    ControlShowChange(message);
                }
            }

        }
    }

}
