/*
 * Shows a server-provided list inside a Windows Phone page. LoadListData builds a list URL from an
 * ActionItem and the current page and sends it through the shared API object. BindContentList
 * turns the parsed reply into a title panel, application bar actions and a canvas of square
 * picture buttons. Later pages are appended below earlier ones through a "more" button, while
 * marginTop, currentPage and the flags isBack, isRefresh, isLoading and _clear carry state from a
 * request to its reply. App bar and picture clicks are routed to ActionResult(ActionItem), which
 * reloads a list, sends a confirm request answered in ActionResult(string), or navigates to a
 * page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ZENDENEX.MODEL;
using ZENDENEX.MODEL.Basic;
using ZENDENEX.FUNC;
using ZENDENEX.API;
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using IsolatedStorage = ZENDENEX.API.IsolatedStorage;
using CalraRel.Controls.UIControl;
using System.ComponentModel;
namespace CalraRel.Controls
{
    public partial class ListUIOne : UserControl
    {
        #region 获取程序资源
        /// <summary>
        /// The action whose list is loaded now. It is reused for the refresh entry, as the Tag of
        /// the "more" button, and for every reload after an error.
        /// </summary>
        private ActionItem _actionItem;
        /// <summary>
        /// Styles and sizes are read from application resources once, when the control is created.
        /// </summary>
        private Style smallTitleStyle = Application.Current.Resources["SmallTitleStyle"] as Style;
        private Style picButtonMouseEnterStyle = Application.Current.Resources["picButtonMouseEnterStyle"] as Style;
        private Style submitButtonMouseEnterStyle = Application.Current.Resources["submitButtonMouseEnterStyle"] as Style;
        private double buttonMoreHeight = StringFun.GetQueryDouble(Application.Current.Resources["ButtonMoreHeight"]);
        private double controlHeight = StringFun.GetQueryDouble(Application.Current.Resources["ControlHeight"]);
        private double textBlockHeight = StringFun.GetQueryDouble(Application.Current.Resources["TextBlockHeight"]);
        /// <summary>
        /// Read again from RootVisual before each request and navigation, so this first value is
        /// only a starting point.
        /// </summary>
        private PhoneApplicationFrame mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
        /// <summary>
        /// Replaced by the parse of each list reply; BindContentList reads all of its layout data
        /// from it.
        /// </summary>
        private ItemListInfo listInfo = new ItemListInfo();
        /// <summary>
        /// The host's application bar. Each bound reply clears its buttons and menu items and
        /// rebuilds them.
        /// </summary>
        private ApplicationBar _appBar;
        //记录上一步
        private Collection<ActionItem> navActionItems;
        /// <summary>
        /// Load history for the back button. Each fresh load appends a copy of its action, and back
        /// removes the last entry and runs the one before it. Back, refresh and next-page loads do
        /// not append.
        /// </summary>
        private Collection<ActionItem> backActionItems;
        /// <summary>
        /// 1-based page number sent in the list URL. The "more" button raises it, and every reload
        /// from scratch sets it back to 1.
        /// </summary>
        private int currentPage = 1;
        /// <summary>
        /// isBack, isRefresh and isLoading mark the next LoadListData call so that it adds no
        /// history entry. BindContentList resets them, together with _clear, once the bound app bar
        /// has buttons.
        /// </summary>
        private bool isBack = false;
        private bool isRefresh = false;
        /// <summary>
        /// Makes the next bind empty the canvas and start the layout at the top instead of
        /// appending below the current content.
        /// </summary>
        private bool _clear = false;
        private bool isLoading = false;
        #endregion

        #region 得到URL数据
        /// <summary>
        /// Last request URL, shared by list requests and confirm requests.
        /// </summary>
        private string url = string.Empty;
        /// <summary>
        /// Text for the loading panel. It starts as Message.ReturnErrorInfo(-3), the same text the
        /// "more" button shows while the next page loads.
        /// </summary>
        private string message = Message.ReturnErrorInfo(-3);
        private string applicationName = string.Empty;
        /// <summary>
        /// IsolatedStorage here is the ZENDENEX.API type aliased in the usings. It saves and clears
        /// app bar actions per pivot name.
        /// </summary>
        private IsolatedStorage isolatedStorage = new IsolatedStorage();
        /// <summary>
        /// One API object serves all requests. Its delegate is set to BindContentList or to
        /// ActionResult(string) just before each SendRequest.
        /// </summary>
        private API api = new API();
        /// <summary>
        /// The confirm action sent last. ActionResult(string) resends it on retry and compares its
        /// ActionID with 402.
        /// </summary>
        private ActionItem _actionResult;
        /// <summary>
        /// Side of each square picture button in pixels. Its integer value is also sent in the list
        /// URL.
        /// </summary>
        private double picWidth = 150;
        /// <summary>
        /// Running y position of the next row on the canvas. It survives between pages, so a new
        /// page is laid out below the old one, and it goes back to 0 only when _Clear is set.
        /// </summary>
        private double marginTop = 0d;
        /// <summary>
        /// Gap added below the content. Removing the "more" button takes the same amount back off
        /// marginTop.
        /// </summary>
        private double marginBottom = 20d;
        /// <summary>
        /// Key under which app bar actions are stored. While it is empty, nothing is written.
        /// </summary>
        private string _pivoteName=string.Empty;
        /// <summary>
        /// Holds "nav" for the app bar actions and "back" for the history, written together under
        /// the pivot name.
        /// </summary>
        Dictionary<string, object> navApplicationBar = new Dictionary<string, object>();

        #endregion
        #region 操作结果数据
        /// <summary>
        /// Parsed reply of the last confirm request.
        /// </summary>
        ActionResultInfo actionResultInfo = new ActionResultInfo();
        #endregion

        /// <summary>
        /// Sets the control to the given size and makes the title panel and canvas as wide as the
        /// control. It then shows the loading panel until the first list is bound.
        /// </summary>
        public ListUIOne(double width,double height)
        {
            InitializeComponent();
            this.Width = width;
            this.Height = height;
            this.panelTitle.Width = this.Width;
            this.canvasContentList.Width = Width;
            ControlShowChange(message);
        }


        /// <summary>
        /// Switches to the loading panel: the title and list are hidden and the loading panel is
        /// shown. An empty message keeps the panel's previous text, so callers pass the text they
        /// want shown. The parameter hides the field of the same name.
        /// </summary>
        private void ControlShowChange(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                this._loading.ErrorMessage = message;
            }
            this._loading.LoadText();
            this.panelTitle.Visibility = Visibility.Collapsed;
            this.scrollContentList.Visibility = Visibility.Collapsed;
            this._loading.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Starts loading one page of the list for actionItem and stores the action as current. It
        /// builds the URL from the action's IDs, its parameters plus a UIControl entry, the picture
        /// width and currentPage, then sends it with BindContentList as the reply handler. Without
        /// a connection it only shows a message box, and nothing is sent inside the designer.
        /// </summary>
        public void LoadListData(ActionItem actionItem)
        {
            if (NetConnection.HaveConnection())
            {


                _actionItem = actionItem;
                applicationName = Application.Current.Resources["ApplicationName"].ToString();
                // Example: ActionParam "a=1" with UIControl 2 is sent as "a=1&UIControl=2". The
                // page argument is currentPage, which a "more" click raises before calling here.
                url = URLList.ListURL(_actionItem.ActionID,
                                      _actionItem.SourceID,
                                      _actionItem.ZID,
                                      Convert.ToInt32(picWidth),
                                      _actionItem.ActionParam + "&UIControl=" + _actionItem.UIControl, currentPage);
                if (!System.ComponentModel.DesignerProperties.IsInDesignTool)
                {
                    try
                    {
                        //返回值
                        mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
                        // The delegate is set before SendRequest so the list reply reaches
                        // BindContentList rather than a confirm handler set by an earlier confirm.
                        api.APIDelegateProperty = new API.APIDelegate(BindContentList);
                        api.SendRequest(url);
                        // Only fresh loads enter the history. Back, refresh and next-page loads
                        // set a flag beforehand so that the entry is not added twice.
                        if (!isBack && !isRefresh && !isLoading)
                        {
                            // The copy takes the back button's text as its name and every other
                            // field of the current action. Later changes to that action object
                            // therefore do not reach the history.
                            ActionItem backActionItem = new ActionItem();
                            backActionItem.ActionName = "返回";
                            backActionItem.ZID = _actionItem.ZID;
                            backActionItem.ActionID = _actionItem.ActionID;
                            backActionItem.ActionParam = _actionItem.ActionParam;
                            backActionItem.ActionType = _actionItem.ActionType;
                            backActionItem.APIURL = _actionItem.APIURL;
                            backActionItem.CacheTime = _actionItem.CacheTime;
                            backActionItem.ConfirmTitle = _actionItem.ConfirmTitle;
                            backActionItem.DefaultAction = _actionItem.DefaultAction;
                            backActionItem.Description = _actionItem.Description;
                            backActionItem.IMG = _actionItem.IMG;
                            backActionItem.SourceID = _actionItem.SourceID;
                            backActionItem.UIBack = _actionItem.UIBack;
                            backActionItem.UIControl = _actionItem.UIControl;
                            backActionItem.UIWindow = _actionItem.UIWindow;
                            if (backActionItems == null)
                            {
                                backActionItems = new Collection<ActionItem>();

                            }
                            backActionItems.Add(backActionItem);
                        }
                    }
                    catch (Exception er)
                    {
                        #region 调试信息
                        // Any exception from building or sending the request, or from recording
                        // history, is shown in a message box.
                        MessageBox.Show("错误:" + er.Message);
                        #endregion
                    }
                }
            }
            else
            {
                MessageBox.Show(Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Application bar that BindContentList fills. It must be set before a reply arrives,
        /// because the refresh button is added to it without a null check.
        /// </summary>
        public ApplicationBar _AppBar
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
        /// Name used as the storage key for this control's app bar actions.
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

        /// <summary>
        /// Actions behind the current app bar entries, refresh first. Clicks find their action here
        /// by its text.
        /// </summary>
        public Collection<ActionItem> NavActionItems
        {
            get
            {
                return navActionItems;
            }
            set
            {
                navActionItems = value;
            }
        }

        /// <summary>
        /// Load history read by the back button; each back removes one entry from its end.
        /// </summary>
        public Collection<ActionItem> BackActionItems
        {
            get
            {
                return backActionItems;
            }
            set
            {
                backActionItems = value;
            }
        }

        /// <summary>
        /// Turns a list reply into the UI. It rebuilds the app bar, lays the page's pictures on the
        /// canvas from marginTop down, adds a "more" button when pages remain, sets the heights and
        /// saves the app bar actions. A reply that is empty or does not parse offers a retry from
        /// page 1.
        /// </summary>
        private void BindContentList(string strXML)
        {
            if (!string.IsNullOrEmpty(strXML))
            {
                listInfo = LoadXML.ReturnList(strXML);
                if (listInfo != null)
                {
                    // Counts the icon buttons added so far, refresh and back included. The first
                    // four go on the bar and later actions become menu items, matching the
                    // four-button limit of the Windows Phone application bar. Example: refresh,
                    // back and three actions give four buttons and one menu item.
                    int barButtonCount = 0;
                    // Old entries belong to the previous reply; each reply builds the bar anew.
                    if (_appBar != null)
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
                    // Starting over: the layout returns to the top, the stored nav dictionary is
                    // emptied and every element on the canvas is removed.
                    if (_Clear)
                    {
                        marginTop = 0;
                        navApplicationBar.Clear();
                        this.canvasContentList.Children.Clear();
                    }

                    #region 删除列表加载更多按钮
                    // The old "more" button sits below the last page. It is removed and marginTop
                    // is rewound by its height and the bottom gap, so the new page starts where
                    // that button was. Example, with content taller than the scroll area: content
                    // ending at 450 and a 70-high button gave 450 + 70 + 20 = 540, rewound to 450.
                    if (this.canvasContentList != null && this.canvasContentList.Children.Count > 0)
                    {
                        foreach (UIElement item in canvasContentList.Children)
                        {
                            Button buttonLoading = item as Button;
                            if (buttonLoading != null && string.Equals(buttonLoading.Name.ToLower(), "more"))
                            {
                                this.canvasContentList.Children.Remove(item);
                                marginTop = marginTop - buttonMoreHeight - marginBottom;
                                // Leaving the loop right after Remove means the changed collection
                                // is not enumerated any further.
                                break;
                            }
                        }
                    }
                    #endregion
                    #region 列表头
                    // The title gets one text line of height, or two when it is longer than 18
                    // characters. An empty title takes no height.
                    if (!string.IsNullOrEmpty(listInfo.Title))
                    {
                        blockTitle.Text = listInfo.Title;
                        blockTitle.Height = textBlockHeight;
                        if (blockTitle.Text.Length > 18)
                        {
                            blockTitle.Height = blockTitle.Height + textBlockHeight;
                        }
                    }
                    else
                    {
                        blockTitle.Height = 0;
                    }
                    // The comment gets one line, or three when it is longer than 20 characters.
                    // Example with 30-high lines: a 20-character title and a 25-character comment
                    // give 60 + 90 = 150 for the panel.
                    if (!string.IsNullOrEmpty(listInfo.Comment))
                    {
                        blockComment.Text = listInfo.Comment;
                        blockComment.Height = textBlockHeight;
                        if (blockComment.Text.Length > 20)
                        {
                            blockComment.Height = blockComment.Height + textBlockHeight * 2;
                        }
                    }
                    else
                    {
                        blockComment.Height = 0;
                    }
                    panelTitle.Height = blockTitle.Height + blockComment.Height;

                    // With no title and no comment, the panel stays collapsed, as
                    // ControlShowChange left it.
                    if (panelTitle.Height > 0)
                    {
                        panelTitle.Visibility = Visibility.Visible;
                    }
                    #endregion
                    #region 绑定列表数据
                    int buttonsPerRow = 0;
                    if (Width > 480)
                    {
                        buttonsPerRow = 5;
                    }
                    else
                    {
                        buttonsPerRow = 3;
                    }
                    PageLayout.ReturnButtonWidth(Width, buttonsPerRow);
                    #region 刷新按钮
                    // Refresh is a copy of the current action under the refresh button's text, so
                    // NavActionItem finds it by that text. ActionResult then acts on its copied
                    // ActionType.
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
                    ApplicationBarIconButton barIconButton = new ApplicationBarIconButton();
                    barIconButton.Text = refreshActionItem.ActionName;
                    barIconButton.IconUri = new Uri(ActionImage.GetActionImage(barIconButton.Text), UriKind.Relative);
                    // Every icon button shares this handler, which tells the back button apart
                    // from the others by its text.
                    barIconButton.Click += new EventHandler(backBarIconButton_Click);
                    _appBar.Buttons.Add(barIconButton);
                    // The nav list is rebuilt for each reply with refresh first, in the same order
                    // as the bar entries.
                    if (navActionItems == null)
                    {
                        navActionItems = new Collection<ActionItem>();
                    }
                    else
                    {
                        navActionItems.Clear();
                    }
                    navActionItems.Add(refreshActionItem);              
                    barButtonCount = barButtonCount + 1;
                    #endregion
                    // && binds tighter than ||, so this block runs when the reply has actions or
                    // when it allows back.
                    if (listInfo.actionItems != null && listInfo.actionItems.Count > 0 || listInfo.HasBack)
                    {
                        // Back is offered only while the history holds a list before this one.
                        if (listInfo.HasBack && backActionItems.Count > 1)
                        {
                            #region  添加返回按钮
                            // The back button gets no nav entry; its click takes its action from
                            // the history instead.
                            ApplicationBarIconButton backBarIconButton = new ApplicationBarIconButton();
                            backBarIconButton.Text = "返回";
                            backBarIconButton.IconUri = new Uri(ActionImage.GetActionImage(backBarIconButton.Text), UriKind.Relative);
                            backBarIconButton.Click += new EventHandler(backBarIconButton_Click);
                            _appBar.Buttons.Add(backBarIconButton);
                            barButtonCount = barButtonCount + 1;
                            #endregion
                        }
                        if (listInfo.actionItems != null && listInfo.actionItems.Count > 0)
                        {
                            foreach (ActionItem actionItem in listInfo.actionItems)
                            {
                                // Default actions are left out of the app bar; the picture
                                // buttons run each item's own default action.
                                if (!actionItem.DefaultAction)
                                {
                                    // Icon buttons are used while fewer than four exist; the rest
                                    // go to the menu.
                                    if (barButtonCount < 4)
                                    {
                                        ApplicationBarIconButton barIconButton1 = new ApplicationBarIconButton();
                                        barIconButton1.Text = actionItem.ActionName;
                                        barIconButton1.IconUri = new Uri(ActionImage.GetActionImage(barIconButton1.Text), UriKind.Relative);                                       
                                        barIconButton1.Click += new EventHandler(backBarIconButton_Click);
                                        _appBar.Buttons.Add(barIconButton1);
                                    }
                                    else
                                    {
                                        // Menu items carry no icon. Their click goes to
                                        // barMenuItem_Click, which uses the same lookup by text.
                                        ApplicationBarMenuItem applicationBarMenu = new ApplicationBarMenuItem();
                                        applicationBarMenu.Text = actionItem.ActionName;
                                       
                                        applicationBarMenu.Click += new EventHandler(barMenuItem_Click);
                                        _appBar.MenuItems.Add(applicationBarMenu);
                                    }
                                    // Every non-default action is added, whether it became a
                                    // button or a menu item, so each click can find it.
                                    navActionItems.Add(actionItem);
                                    barButtonCount = barButtonCount + 1;
                                }
                            }
                        }
                    }

                    // Pictures are laid out when either item list has entries. Otherwise an
                    // empty-list or status message is shown.
                    if (listInfo.cItems != null && listInfo.cItems.Count > 0 || listInfo.lItems != null && listInfo.lItems.Count > 0)
                    {
                        // Horizontal gap between pictures. Example at canvas width 480: (480 -
                        // 450) / 4 * 0.6 = 4.5, so the buttons land at x = 0, 154.5 and 309, and
                        // the row wraps after the third.
                        double margin = (this.canvasContentList.Width - picWidth * 3) / 4 * 0.6;

                        // Number of buttons in the current row. From the third button on, an extra
                        // gap is added after each one. The value carries over into the lyric loop.
                        int count = 0;
                        double marginLeft = 0;
                        #region 绑定图片
                        if (listInfo.cItems != null && listInfo.cItems.Count > 0)
                        {
                            foreach (CItem cItem in listInfo.cItems)
                            {
                                // Null entries are skipped and take no slot.
                                if (cItem != null)
                                {
                                    StackPanel panel = new StackPanel();
                                    // The picture URL is read as absolute. Items without one get
                                    // an empty button.
                                    if (!string.IsNullOrEmpty(cItem.IMG))
                                    {
                                        Image image = new Image();
                                        image.Source = new BitmapImage(new Uri(cItem.IMG, UriKind.Absolute));
                                        panel.Children.Add(image);
                                    }
                                    Button button = new Button();
                                    button.Width = picWidth;
                                    button.Height = picWidth;
                                    button.Content = panel;
                                    button.Style = picButtonMouseEnterStyle;
                                    button.Margin = new Thickness(marginLeft, marginTop, 0, 0);
                                    // A click runs the button's Tag action, set just below to the
                                    // item's first default action. An untagged button hands a new
                                    // empty ActionItem to ActionResult.
                                    button.Click += new RoutedEventHandler(btnAction_Click);
                                    this.canvasContentList.Children.Add(button);
                                    //默认操作
                                    if (cItem.actionItems != null && cItem.actionItems.Count > 0)
                                    {
                                        foreach (ActionItem actionItem in cItem.actionItems)
                                        {
                                            if (actionItem.DefaultAction)
                                            {
                                                button.Tag = actionItem;
                                                break;
                                            }
                                        }
                                    }
                                    // Trace at width 480: after the third button marginLeft is
                                    // 463.5, plus 4.5 gives 468. Since 468 + 150 exceeds 480, the
                                    // row wraps.
                                    marginLeft = marginLeft + picWidth + margin;
                                    count++;
                                    if (count > 2)
                                    {
                                        marginLeft = marginLeft + margin;
                                    }                                   
                                    // A row wraps once the next picture would pass the canvas
                                    // width. x then goes back to 0 and y moves down by one picture
                                    // height.
                                    if (marginLeft + picWidth > this.canvasContentList.Width)
                                    {
                                        marginLeft = 0;
                                        count = 0;
                                        marginTop = marginTop + button.Height;
                                    }

                                }
                            }
                        }
                        #endregion
                        #region 绑定歌词列表
                        if (listInfo.lItems != null && listInfo.lItems.Count > 0)
                        {
                            foreach (LItem lItem in listInfo.lItems)
                            {
                                if (lItem != null)
                                {
                                    StackPanel panel = new StackPanel();
                                    if (!string.IsNullOrEmpty(lItem.IMG))
                                    {
                                        Image image = new Image();
                                        image.Source = new BitmapImage(new Uri(lItem.IMG, UriKind.Absolute));
                                        panel.Children.Add(image);
                                    }
                                    Button button = new Button();
                                    button.Width = picWidth;
                                    button.Height = picWidth;
                                    button.Content = panel;
                                    button.Style = picButtonMouseEnterStyle;
                                    // Lyric items go on in the rows of the pictures.
                                    button.Margin = new Thickness(marginLeft, marginTop, 0, 0);
                                    button.Click += new RoutedEventHandler(btnAction_Click);
                                    this.canvasContentList.Children.Add(button);
                                    //默认操作
                                    if (lItem.actionItems != null && lItem.actionItems.Count > 0)
                                    {
                                        foreach (ActionItem actionItem in lItem.actionItems)
                                        {
                                            if (actionItem.DefaultAction)
                                            {
                                                button.Tag = actionItem;
                                                break;
                                            }
                                        }
                                    }
                                    // This loop resets count to 1 on a wrap, not 0, so in rows
                                    // begun after such a wrap the extra gap follows the second
                                    // button. At width 480 the third button then sits at 313.5
                                    // instead of 309.
                                    marginLeft = marginLeft + picWidth + margin;
                                    count++;
                                    if (count > 2)
                                    {
                                        marginLeft = marginLeft + margin;
                                    }
                                    if (marginLeft + picWidth > this.canvasContentList.Width)
                                    {
                                        marginLeft = 0;
                                        count = 1;
                                        marginTop = marginTop + button.Height;
                                    }
                                }
                            }
                        }
                        #endregion                        
                        // An unfinished last row still takes its height, so what follows goes
                        // below it.
                        if (marginLeft > 0)
                        {
                            marginTop = marginTop + picWidth;
                        }
                        #region 添加加载更多按钮
                        // A "more" button appears only for multi-page lists while the current page
                        // is before the last. It reuses the current action item, and its click
                        // asks for the next page.
                        if (listInfo.pageInfo != null && listInfo.pageInfo.TotalPages > 1 && currentPage < listInfo.pageInfo.TotalPages)
                        {
                            // The name "more" lets both the removal loop of the next reply and
                            // btnAction_Click recognize this button. It spans the canvas width
                            // less 20.
                            Button button = new Button();
                            button.Margin = new Thickness(0, marginTop, 0, 0);
                            button.Width = this.canvasContentList.Width - 20;
                            button.Content = "更多>>";
                            button.Name = "more";
                            button.Tag = _actionItem;
                            button.Style = submitButtonMouseEnterStyle;
                            button.Click += new RoutedEventHandler(btnAction_Click);
                            button.Height = buttonMoreHeight;
                            this.canvasContentList.Children.Add(button);
                            marginTop = marginTop + button.Height;
                        }
                        #endregion
                        #region 设置UI高度
                        // The scroll area fills the control below the title panel.
                        this.scrollContentList.Height = this.Height - panelTitle.Height;
                        // Adds a bottom gap below the last row. The "more" removal above
                        // subtracts this same gap.
                        marginTop = marginTop + marginBottom;
                        // The canvas is never shorter than the scroll area. Example: content
                        // ending at 470 in a 600-high area makes the canvas 600 and leaves
                        // marginTop at 600 for the next page.
                        if (marginTop <= this.scrollContentList.Height)
                        {
                            marginTop = this.scrollContentList.Height;
                        }
                        this.canvasContentList.Height = marginTop;
                        #endregion
                    }
                    else
                    {
                        #region 设置错误信息
                        // A server comment is already shown in the title panel. Only without one
                        // does a failed status's ReturnCode, or otherwise the fixed empty-list
                        // text, take its place in a 60-high panel.
                        if (string.IsNullOrEmpty(listInfo.Comment))
                        {
                            if (listInfo.statusInfo != null && !listInfo.statusInfo.Status)
                            {
                                message = listInfo.statusInfo.ReturnCode;
                            }
                            else
                            {
                                message = "列表内容为空！";
                            }
                            blockComment.Text = message;
                            blockComment.Height = 60;
                            panelTitle.Height = blockComment.Height;
                            panelTitle.Visibility = Visibility.Visible;
                        }
                        #endregion
                    }
                  

                    #endregion

                    #region 添加状态
                    // The list is shown and the loading panel hidden for both outcomes above.
                    this.scrollContentList.Visibility = Visibility.Visible;
                    this._loading.Visibility = Visibility.Collapsed;
                    // The flags are reset only here, after a bind that left buttons on the bar, so
                    // the next plain LoadListData records history again.
                    if (_appBar != null && _appBar.Buttons != null && _appBar.Buttons.Count > 0)
                    {
                        this._appBar.IsVisible = true;
                        isRefresh = false;
                        isLoading = false;
                        _Clear = false;
                        isBack = false;
                        // Actions are stored only for a named pivot, and "back" is stored only
                        // while the history has an earlier entry.
                        if (!string.IsNullOrEmpty(_pivoteName))
                        {
                            if (navActionItems != null && navActionItems.Count > 0)
                            {
                                navApplicationBar["nav"] = navActionItems;
                            }
                            if (backActionItems != null && backActionItems.Count > 1)
                            {
                                navApplicationBar["back"] = backActionItems;
                            }
                            if (navApplicationBar != null && navApplicationBar.Count > 0)
                            {
                                isolatedStorage.WriteNavs(_pivoteName,navApplicationBar);
                            }                            
                        }
                    }
                    else
                    {
                        // A bar with no buttons is hidden.
                        this._appBar.IsVisible = false;
                    } 
                    #endregion

                }
                else
                {
                    MessageBoxResult result;
                    // Parsing failed. OK retries from a cleared canvas on page 1; Cancel leaves
                    // the error shown.
                    result = MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        // The text from Message.ReturnErrorInfo(-3) replaces the error before the
                        // reload, so the panel does not keep showing the error.
                        message = Message.ReturnErrorInfo(-3);
                        currentPage = 1;
                        _Clear = true;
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
                // Empty reply: OK reloads page 1 on a cleared canvas, and Cancel leaves the error
                // text on the loading panel.
                MessageBoxResult result;
                result = MessageBox.Show(Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    message = Message.ReturnErrorInfo(-4);
                    currentPage = 1;
                    _Clear = true;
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

        /// <summary>
        /// Write-only flag set before a load so that the load adds no history entry.
        /// </summary>
        public bool IsBack
        {
            set
            {
                isBack = value;
            }
        }

        /// <summary>
        /// Write-only flag set before a load so that the load adds no history entry.
        /// backBarIconButton_Click sets it for the refresh button.
        /// </summary>
        public bool IsRefresh
        {
            set
            {
                isRefresh = value;
            }
        }

        /// <summary>
        /// Handles every icon button, first clearing the stored action for this pivot. Back takes
        /// the second-to-last history entry and drops the last, so history [A, B, C] runs B and
        /// leaves [A, B], and isBack keeps a reload from adding B again. Any other button is looked
        /// up by its text, with isRefresh set for refresh.
        /// </summary>
        public void backBarIconButton_Click(object sender, EventArgs e)
        {
            isolatedStorage.ClearActionItem(_pivoteName);
            ApplicationBarIconButton button = sender as ApplicationBarIconButton;
            if (string.Equals(button.Text, "返回"))
            {
                isBack = true;
                ActionItem newActionItem = backActionItems[backActionItems.Count - 2];
                backActionItems.RemoveAt(backActionItems.Count - 1);
                ActionResult(newActionItem);
            }
            else
            {
                if (string.Equals(button.Text, "刷新"))
                {
                    isRefresh = true;
                }
                NavActionItem(button.Text);
            }
        }

        /// <summary>
        /// Menu items are found in the nav list by their text, in the same way as icon buttons.
        /// </summary>
        public void barMenuItem_Click(object sender, EventArgs e)
        {
            ApplicationBarMenuItem menuItem = sender as ApplicationBarMenuItem;
            NavActionItem(menuItem.Text);
        }

        /// <summary>
        /// Runs the first nav action whose name equals navName under string.Compare's
        /// culture-sensitive, case-sensitive comparison. With duplicate names the earlier action
        /// wins, and no match does nothing.
        /// </summary>
        private void NavActionItem(string navName)
        {
            foreach (ActionItem act in navActionItems)
            {
                if (string.Compare(act.ActionName, navName) == 0)
                {
                    ActionResult(act);
                    break;
                }
            }
        }

        /// <summary>
        /// Set before a reload to empty the canvas and lay out from the top; it is reset after a
        /// successful bind.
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
        /// Write-only flag that keeps a next-page load out of the history; btnAction_Click sets it
        /// for the "more" button.
        /// </summary>
        public bool IsLoading
        {
            set
            {
                isLoading = value;
            }
        }
        /// <summary>
        /// The "more" button loads the next page of the same list. isLoading keeps that load out of
        /// the history, the button shows the loading text, and currentPage rises before
        /// LoadListData builds the URL. Other buttons run their Tag action.
        /// </summary>
        private void btnAction_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            ActionItem action = new ActionItem();
            if (button.Tag != null)
            {
                action = button.Tag as ActionItem;
            }
            if (string.Equals(button.Name.ToLower(), "more"))
            {
                isLoading = true;
                button.Content = Message.ReturnErrorInfo(-3);
                this.currentPage++;
                LoadListData(action);
            }
            else
            {
                ActionResult(action);
            }       
        }

        /// <summary>
        /// Carries out an action according to its ActionType; a null action does nothing.
        /// </summary>
        private void ActionResult(ActionItem action)
        {
            if (action != null)
            {
                mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
                switch (action.ActionType)
                {
                    // Loads the action's list from page 1 on a cleared canvas and hides the bar
                    // until the reply rebuilds it.
                    case (int)Enums.ActionType.loadMore:
                        {
                            currentPage = 1;
                            _Clear = true;
                            this._appBar.IsVisible = false;
                            message = Message.ReturnErrorInfo(-3);
                            ControlShowChange(message);
                            LoadListData(action);
                        }
                        break;
                    // A confirm action is kept in _actionResult for retries, and its reply goes to
                    // ActionResult(string) instead of BindContentList.
                    case (int)Enums.ActionType.confirm:
                        {
                            #region 返回结果
                            if (NetConnection.HaveConnection())
                            {
                                _actionResult = action;

                                url = URLList.actionResultURL(action.ZID,
                                    action.ActionID,
                                    action.SourceID,
                                    action.ActionParam);

                                //返回值
                                api.APIDelegateProperty = new API.APIDelegate(ActionResult);
                                api.SendRequest(url);
                            }
                            else
                            {
                                MessageBox.Show(Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                            } 
                            #endregion
                        }
                        break;
                    default:
                        {

                            // Any other type navigates to a page. The cast requires this control's
                            // Parent to be a ListGrid, whose PageFrom is passed along.
                            PageNavigation.PageNavigate(mainFrame.Content as PhoneApplicationPage, action, ((ListGrid)Parent).PageFrom);

                        }
                        break;
                }




            }

        }

        /// <summary>
        /// Handles the reply to a confirm request. A successful status navigates to each returned
        /// action, or shows the return code when none came back. A failed status offers to resend
        /// the confirm, and an empty, unparsable or status-less reply offers to reload the current
        /// list from page 1.
        /// </summary>
        private void ActionResult(string strXML)
        {
            mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
            if (!string.IsNullOrEmpty(strXML))
            {
                actionResultInfo = LoadXML.ReturnActionResultInfo(strXML);
                if (actionResultInfo != null)
                {
                    if (actionResultInfo.statusInfo != null)
                    {
                        if (actionResultInfo.statusInfo.Status)
                        {
                            if (actionResultInfo.actionItems != null && actionResultInfo.actionItems.Count > 0)
                            {
                                foreach (ActionItem action in actionResultInfo.actionItems)
                                {
                                    // Each returned action is navigated to in order, with one
                                    // PageNavigate call per action.
                                    PageNavigation.PageNavigate(mainFrame.Content as PhoneApplicationPage, action, ((ListGrid)Parent).PageFrom);
                                }
                            }
                            else
                            {
                                MessageBox.Show(actionResultInfo.statusInfo.ReturnCode, applicationName, MessageBoxButton.OK);
                                // _actionResult was set when the confirm was sent. When its
                                // ActionID is 402, the current list is reloaded from page 1 after
                                // the message.
                                if (_actionResult.ActionID == 402)
                                {
                                    currentPage = 1;
                                    _Clear = true;
                                    this._appBar.IsVisible = false;
                                    LoadListData(_actionItem);
                                }
                            }
                        }
                        else
                        {
                            MessageBoxResult result = MessageBox.Show(actionResultInfo.statusInfo.ReturnCode + Message.ReturnErrorInfo(1), applicationName, MessageBoxButton.OKCancel);
                            if (result == MessageBoxResult.OK)
                            {
                                message = actionResultInfo.statusInfo.ReturnCode;
                                ControlShowChange(message);
                                // Resending goes through the confirm branch again, because
                                // _actionResult is the confirm action that failed.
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
                        // Reply without a status: OK reloads the current list from page 1 on a
                        // cleared canvas.
                        MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OK);
                        if (result == MessageBoxResult.OK)
                        {
                            message = Message.ReturnErrorInfo(-4);
                            ControlShowChange(message);
                            this._appBar.IsVisible = false;
                            currentPage = 1;
                            _Clear = true;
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
                    // A reply that does not parse gets the same reload offer as one without a
                    // status.
                    MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OK);
                    if (result == MessageBoxResult.OK)
                    {
                        message = Message.ReturnErrorInfo(-4);
                        ControlShowChange(message);
                        this._appBar.IsVisible = false;
                        currentPage = 1;
                        _Clear = true;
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
                // An empty reply also offers the reload from page 1, but with the message from
                // Message.ReturnErrorInfo(3).
                MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OK);
                if (result == MessageBoxResult.OK)
                {
                    message = Message.ReturnErrorInfo(-4);
                    ControlShowChange(message);
                    this._appBar.IsVisible = false;
                    currentPage = 1;
                    _Clear = true;
                    LoadListData(_actionItem);
                }
                else
                {
                    message = Message.ReturnErrorInfo(3);
                    ControlShowChange(message);
                }
            }

        }
    }
}
