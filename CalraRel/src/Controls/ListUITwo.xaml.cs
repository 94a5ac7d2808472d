/*
 * Shows a list fetched from the server as a horizontally scrolling row of tiles, with an
 * application bar of the list's actions. LoadListData builds a request URL from an ActionItem and
 * the current page, sets BindContentList as the API callback and sends the request. Unless a back,
 * refresh or load-more is in progress, it also pushes the action onto the back history.
 * BindContentList parses the XML, rebuilds the bar, appends tiles to the canvas at the running
 * offset w, adds a "more" tile while pages remain, and saves the nav and back collections under
 * the pivot name. Tile and bar taps go through ActionResult, which reloads the list, sends a
 * confirm request whose reply reaches the string overload, or navigates away.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows;
using System.ComponentModel;

using ZENDENEX.MODEL.Basic;
using CalraRel.Controls.UIControl;
using ZENDENEX.API;
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using IsolatedStorage = ZENDENEX.API.IsolatedStorage;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace CalraRel.Controls
{
    public partial class ListUITwo : UserControl
    {  
        #region 变量

        /// <summary>
        /// Read again from the root visual before each request and action, so navigation uses the
        /// frame current at that moment.
        /// </summary>
        private PhoneApplicationFrame mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
        /// <summary>
        /// The action whose list is on screen. Paging, retries and the refresh and back entries all
        /// reuse it, so it must be set by LoadListData before any bind runs.
        /// </summary>
        private ActionItem _actionItem;
        // 定义布局的样式
        private Style smallTitleStyle;
        /// <summary>
        /// Both tile styles come from application resources; with `as`, a missing key leaves the
        /// style null instead of throwing.
        /// </summary>
        private Style picButtonMouseEnterStyle;
        private Style submitButtonMouseEnterStyle;
        /// <summary>
        /// Button的高度
        /// </summary>
        private double buttonMoreHeight;
        /// <summary>
        /// 显示控件高度
        /// </summary>
        private double controlHeight;
        /// <summary>
        /// 标题和备注的基础高度
        /// </summary>
        private double textBlockHeight;
        /// <summary>
        /// Supplied by the host through _AppBar. BindContentList clears and refills it on every
        /// bind, and several handlers set IsVisible on it, so it must be assigned before data
        /// arrives.
        /// </summary>
        private ApplicationBar _appBar = null;

        // 每一个功能区（视图）的actionItem集合
        private Collection<ActionItem> navActionItems = null;
        // 后退actionItem集合
        private Collection<ActionItem> backActionItems = null;

        // 定义列表显示布局的坐标
        private double w = 0;

        // 绑定内容后退、刷新和加载的标志位
        private bool isBack = false;
        /// <summary>
        /// Set through IsRefresh or by the refresh button, so reloading the same view does not push
        /// another history entry; reset after a successful bind.
        /// </summary>
        private bool isRefresh = false;
        /// <summary>
        /// When true, the next bind empties the canvas, resets w and clears navApplicationBar
        /// before adding tiles. Every reload that restarts at page 1 sets it; paging leaves it
        /// false so new tiles are appended.
        /// </summary>
        private bool _clear = false;
        /// <summary>
        /// Set by the "more" tile so loading the next page neither pushes a history entry nor
        /// clears the existing tiles.
        /// </summary>
        private bool isLoading = false;

        // 列表数据、操作结果
        private ItemListInfo listInfo = new ItemListInfo();
        /// <summary>
        /// The confirm action last sent. The string overload of ActionResult uses it to retry after
        /// a failure and to check ActionID 402 after a success without follow-up actions.
        /// </summary>
        private ActionItem _actionResult;

        // 设置分页的索引
        private int currentPage = 1;

        // 初始化类的对象
        private API api = new API();
        /// <summary>
        /// Holds the saved navigation for each pivot: WriteNavs stores it after a bind, and
        /// ClearActionItem runs on every bar button tap.
        /// </summary>
        private IsolatedStorage isolatedStorage = new IsolatedStorage();

        // 绑定内容的参数
        private string url = string.Empty;
        /// <summary>
        /// Text shown by the loading control. It starts as the -3 entry, the same text that reloads
        /// and the "more" tile display while waiting.
        /// </summary>
        private string message = Message.ReturnErrorInfo(-3);
        /// <summary>
        /// Sent as the image width in the list URL (cast to int, 400) and also used as the height
        /// of each channel image inside its tile.
        /// </summary>
        private double picWidth = 400;
        /// <summary>
        /// Filled on each LoadListData with a connection and used as the message box caption, so a
        /// no-connection box shown before the first load has an empty caption.
        /// </summary>
        private string applicationName = string.Empty;

        /// <summary>
        /// Tile size in pixels. Each item tile moves w right by 460 and the "more" tile by 230, so
        /// three tiles plus "more" give w = 1610 and a canvas width of 1630 with marginRight.
        /// </summary>
        private double channelImageWidth = 460, channelImageHeight = 620;

        /// <summary>
        /// Key for the saved navigation; when it is empty, BindContentList skips saving.
        /// </summary>
        private string _pivoteName = string.Empty;

        /// <summary>
        /// Holds "nav" mapped to navActionItems and "back" mapped to backActionItems for WriteNavs.
        /// It is emptied only when _clear is set, so a key written by an earlier bind stays until
        /// then.
        /// </summary>
        private Dictionary<string,object> navApplicationBar = new Dictionary<string,object>();

        /// <summary>
        /// 设置内容区域右边的边距
        /// </summary>
        private double marginRight = 20;

        /// <summary>
        /// Result of the last confirm reply, overwritten by each parse in the string overload of
        /// ActionResult.
        /// </summary>
        private ActionResultInfo actionResultInfo = new ActionResultInfo();
        #endregion

        #region 显示控件，定义内容区域的大小
        /// <summary>
        /// 功能区初始化
        /// 功能区的宽度和高度
        /// 每一个功能区显示的布局样式
        /// 功能区【不加载数据】
        /// </summary>
        /// <param name="width">功能区宽度</param>
        /// <param name="height">功能区高度</param>
        public ListUITwo(double width,double height)
        {
            InitializeComponent();

            this.Width = width;
            this.Height = height;

            // Title panel and scroll viewer take the control's full width; their heights are set
            // per bind in BindContentList.
            panelTitle.Width = this.Width;
            scrollContentList.Width = this.Width;
     
            smallTitleStyle = System.Windows.Application.Current.Resources["SmallTitleStyle"] as Style;
            picButtonMouseEnterStyle = System.Windows.Application.Current.Resources["picButtonMouseEnterStyle"] as Style;
            submitButtonMouseEnterStyle = System.Windows.Application.Current.Resources["submitButtonMouseEnterStyle"] as Style;

            // Layout heights come from application resources through StringFun.GetQueryDouble.
            // textBlockHeight is the unit the title and comment heights are built from.
            buttonMoreHeight = StringFun.GetQueryDouble(System.Windows.Application.Current.Resources["ButtonMoreHeight"]);
            controlHeight = StringFun.GetQueryDouble(System.Windows.Application.Current.Resources["ControlHeight"]);
            textBlockHeight = StringFun.GetQueryDouble(System.Windows.Application.Current.Resources["TextBlockHeight"]);

            // The control opens in the loading state with the -3 text; nothing is requested until
            // a caller invokes LoadListData.
            ControlShowChange(message);
        }

        /// <summary>
        /// 显示控件
        /// </summary>
        /// <param name="message">显示的消息</param>
        private void ControlShowChange(string message)
        {
            // An empty message keeps whatever error text the loading control already holds;
            // LoadText is called either way.
            if (!string.IsNullOrEmpty(message))
            {
                _loading.ErrorMessage = message;
            }
            _loading.LoadText();
            // Title and list are hidden so only the loading view shows; BindContentList makes the
            // list visible again after a reply is parsed.
            this.panelTitle.Visibility = Visibility.Collapsed;
            this.scrollContentList.Visibility = Visibility.Collapsed;
            this._loading.Visibility = Visibility.Visible;
        }
        #endregion

        /// <summary>
        /// 定义显示功能区名字的属性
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
        /// The host assigns the page's application bar here; this control rebuilds its buttons and
        /// menu items on every bind.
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
        /// 获取导航区域中添加的actionItem集合,包括返回actionItem
        /// </summary>
        public Collection<ActionItem> NavActionItems
        {
            set
            {
                navActionItems = value;
            }
            get
            {
                return navActionItems;
            }
        }

        /// <summary>
        /// 获取历史action的集合，用于返回功能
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
        /// 绑定内容【外部调用：调用的actionItem在api中】
        /// </summary>
        /// <param name="actionItem">操作的项</param>
        public void LoadListData(ActionItem actionItem)
        {
            // Without a network connection only a message box is shown: no state changes, no
            // request is sent and the loading view stays as it was.
            if (NetConnection.HaveConnection())
            {
                _actionItem = actionItem;
                applicationName = System.Windows.Application.Current.Resources["ApplicationName"].ToString();
                // The URL combines the action's IDs, picWidth as an int, ActionParam with
                // "&UIControl=" and the control name appended, and currentPage. The "more" tile
                // increments currentPage before calling here; reloads reset it to 1 first.
                url = URLList.ListURL(_actionItem.ActionID, _actionItem.SourceID, _actionItem.ZID, (int)picWidth, _actionItem.ActionParam + "&UIControl=" + _actionItem.UIControl, currentPage);

                // In the designer no request is sent and no history is recorded.
                if (!DesignerProperties.IsInDesignTool)
                {
                    try
                    {
                        mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
                        // The callback is set before sending. Confirm requests reuse the same api
                        // object and point the delegate at ActionResult(string), so the delegate
                        // always belongs to the request sent last.
                        api.APIDelegateProperty = BindContentList;
                        api.SendRequest(url);

                        // A history entry is pushed only for fresh navigation. Back, refresh and
                        // load-more set their flags before calling, so the view on screen is not
                        // pushed twice; the bind clears the flags once it succeeds.
                        if (!isBack && !isRefresh && !isLoading)
                        {
                            // A copy of the requested action. The back handler picks entries by
                            // position, not by this ActionName.
                            ActionItem actionItemBack = new ActionItem
                            {
                                ActionName = "返回",
                                ZID = _actionItem.ZID,
                                ActionID = _actionItem.ActionID,
                                ActionParam = _actionItem.ActionParam,
                                ActionType = _actionItem.ActionType,
                                APIURL = _actionItem.APIURL,
                                CacheTime = _actionItem.CacheTime,
                                ConfirmTitle = _actionItem.ConfirmTitle,
                                DefaultAction = _actionItem.DefaultAction,
                                Description = _actionItem.Description,
                                IMG = _actionItem.IMG,
                                SourceID = _actionItem.SourceID,
                                UIBack = _actionItem.UIBack,
                                UIControl = _actionItem.UIControl,
                                UIWindow = _actionItem.UIWindow
                            };

                            if (backActionItems == null)
                            {
                                backActionItems = new Collection<ActionItem>();
                            }
                            // After a fresh load, the last history entry is the view just
                            // requested, which the back button and the save step both rely on.
                            backActionItems.Add(actionItemBack);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while sending shows the exception text once, with no retry and
                        // no change to the loading view.
                        System.Windows.MessageBox.Show("错误：" + ex.Message);
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show(Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// 处理返回的列表数据
        /// </summary>
        /// <param name="strXML">返回的XML数据</param>
        private void BindContentList(string strXML)
        {
            // An empty reply goes to the retry prompt at the end of this method; a reply that does
            // not parse goes to the prompt just before it.
            if (!string.IsNullOrEmpty(strXML))
            {
                listInfo = LoadXML.ReturnList(strXML);
                if (listInfo != null)
                {
                    int barCounter = 0;

                    if (_appBar != null)
                    {
                        if (_appBar.Buttons != null && _appBar.Buttons.Count > 0)
                        {
                            // The bar is emptied so each bind builds its buttons and menu items
                            // from scratch and none are duplicated across pages.
                            _appBar.Buttons.Clear();
                        }
                        if (_appBar.MenuItems != null && _appBar.MenuItems.Count > 0)
                        {
                            _appBar.MenuItems.Clear();
                        }
                    }
                    // A reset empties the canvas, so the "more" removal below then finds nothing
                    // to remove and the offset stays at zero.
                    if (_clear)
                    {
                        w = 0;
                        navApplicationBar.Clear();
                        // Tiles from earlier pages are discarded only here; without _clear the new
                        // page is appended after the existing tiles.
                        canvasContentList.Children.Clear();
                    }
                    // The previous page's "more" tile is removed and w stepped back by its 230
                    // width, so new tiles start where it stood. After a page of ten tiles, w =
                    // 4600 + 230 = 4830; removing "more" brings it back to 4600.
                    if (canvasContentList != null && canvasContentList.Children.Count > 0)
                    {
                        foreach (UIElement child in canvasContentList.Children)
                        {
                            // Each child is cast to Button, which holds because this method adds
                            // only Buttons. The loop breaks right after Remove, so enumeration
                            // never continues over the changed collection.
                            if (string.Equals(((Button)child).Name.ToLower(), "more"))
                            {
                                canvasContentList.Children.Remove(child);
                                w -= channelImageWidth / 2;
                                break;
                            }
                        }
                    }
                    #region 绑定标题和备注
                    // The title gets one line of textBlockHeight, or two when it is longer than 18
                    // characters; with a height unit of 30, a 20-character title is 60 high.
                    if (!string.IsNullOrEmpty(listInfo.Title))
                    {
                        blockTitle.Text = listInfo.Title;
                        blockTitle.Height = textBlockHeight;
                        if (blockTitle.Text.Length > 18)
                        {
                            blockTitle.Height += textBlockHeight;
                        }
                    }
                    else
                    {
                        blockTitle.Height = 0;
                    }
                    // The comment gets one line of height, or three when it is longer than 20
                    // characters.
                    if (!string.IsNullOrEmpty(listInfo.Comment))
                    {
                        blockComment.Text = listInfo.Comment;
                        blockComment.Height = textBlockHeight;
                        if (blockComment.Text.Length > 20)
                        {
                            blockComment.Height += textBlockHeight * 2;
                        }
                    }
                    else
                    {
                        blockComment.Height = 0;
                    }

                    // If both title and comment are empty the panel height is 0 and its visibility
                    // is left unchanged.
                    panelTitle.Height = blockTitle.Height + blockComment.Height;
                    if (panelTitle.Height > 0)
                    {
                        panelTitle.Visibility = Visibility.Visible;
                    }

                    #endregion

                    int columnsNumber = 0;
                    if (this.Width > 480)
                    {
                        columnsNumber = 5;
                    }
                    else
                    {
                        columnsNumber = 3;
                    }
                    PageLayout.ReturnButtonWidth(this.Width, columnsNumber);

                    #region 生成Application栏控件
                    // The refresh entry is a copy of the current action. It is always the first
                    // bar button and the first entry in navActionItems, so any parsed reply leaves
                    // the bar with at least one button.
                    ActionItem actionRefresh = new ActionItem
                    {
                        ActionName = "刷新",
                        ZID = _actionItem.ZID,
                        ActionID = _actionItem.ActionID,
                        ActionParam = _actionItem.ActionParam,
                        ActionType = _actionItem.ActionType,
                        APIURL = _actionItem.APIURL,
                        CacheTime = _actionItem.CacheTime,
                        ConfirmTitle = _actionItem.ConfirmTitle,
                        DefaultAction = _actionItem.DefaultAction,
                        Description = _actionItem.Description,
                        IMG = _actionItem.IMG,
                        SourceID = _actionItem.SourceID,
                        UIBack = _actionItem.UIBack,
                        UIControl = _actionItem.UIControl,
                        UIWindow = _actionItem.UIWindow
                    };
                    ApplicationBarIconButton btnRefresh = new ApplicationBarIconButton();
                    btnRefresh.Text = actionRefresh.ActionName;
                    btnRefresh.IconUri = new Uri(ActionImage.GetActionImage(btnRefresh.Text), UriKind.Relative);
                    // Every icon button shares backBarIconButton_Click, which tells them apart by
                    // their Text.
                    btnRefresh.Click += backBarIconButton_Click;
                    _appBar.Buttons.Add(btnRefresh);

                    // Rebuilt on each bind: the refresh entry first, then each non-default server
                    // action. The back button is not added here because its handler reads
                    // backActionItems instead.
                    if (navActionItems == null)
                    {
                        navActionItems = new Collection<ActionItem>();
                    }
                    else
                    {
                        navActionItems.Clear();
                    }
                    navActionItems.Add(actionRefresh);

                    // barCounter caps the icon buttons at four and sends the rest to the menu.
                    // With refresh and back already shown (2), two non-default actions become
                    // buttons and the third onward become menu items; without back, three become
                    // buttons.
                    barCounter += 1;

                    if ((listInfo.actionItems != null && listInfo.actionItems.Count > 0) || listInfo.HasBack)
                    {
                        // Back is offered only while the history holds a view before this one.
                        if (listInfo.HasBack && backActionItems.Count > 1)
                        {
                            ApplicationBarIconButton btnBack = new ApplicationBarIconButton();
                            btnBack.Text = "返回";
                            btnBack.IconUri = new Uri(ActionImage.GetActionImage(btnBack.Text), UriKind.Relative);
                            btnBack.Click += backBarIconButton_Click;
                            _appBar.Buttons.Add(btnBack);

                            barCounter += 1;
                        }

                        if (listInfo.actionItems != null && listInfo.actionItems.Count > 0)
                        {
                            foreach (ActionItem item in listInfo.actionItems)
                            {
                                // Default actions are kept off the bar; a tile tap runs the
                                // tile's own default action.
                                if (!item.DefaultAction)
                                {
                                    // Each action, whether shown as a button or a menu item, is
                                    // registered in navActionItems so a tap can be matched back to
                                    // it by its name.
                                    if (barCounter < 4)
                                    {
                                        ApplicationBarIconButton applicationBarButton = new ApplicationBarIconButton();
                                        applicationBarButton.Text = item.ActionName;
                                        applicationBarButton.IconUri = new Uri(ActionImage.GetActionImage(applicationBarButton.Text), UriKind.Relative);
                                        applicationBarButton.Click += backBarIconButton_Click;
                                        _appBar.Buttons.Add(applicationBarButton);
                                    }
                                    else
                                    {
                                        ApplicationBarMenuItem barMenuItem = new ApplicationBarMenuItem();
                                        barMenuItem.Text = item.ActionName;
                                        barMenuItem.Click += barMenuItem_Click;
                                        _appBar.MenuItems.Add(barMenuItem);
                                    }
                                    navActionItems.Add(item);
                                    barCounter += 1;
                                }
                            }
                        }
                    }
                    #endregion

                    #region 生成列表内容
                    // Tiles are built only when there are channel or list items; otherwise a
                    // status message is shown instead.
                    if ((listInfo.cItems != null && listInfo.cItems.Count > 0) || (listInfo.lItems != null && listInfo.lItems.Count > 0))
                    {
                        if (listInfo.cItems != null && listInfo.cItems.Count > 0)
                        {
                            // 频道
                            foreach (CItem citem in listInfo.cItems)
                            {
                                if (citem != null)
                                {
                                    // 创建栈布局，用于添加内容
                                    StackPanel stackPanel = new StackPanel();
                                    // 根据数据控件，调整样式
                                    if (!string.IsNullOrEmpty(citem.IMG))
                                    {
                                        Image imgChannel = new Image();
                                        imgChannel.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                        // The image is 400 high inside a 620-high tile, leaving
                                        // room for the title and summary below it.
                                        imgChannel.Height = picWidth;
                                        imgChannel.Source = new BitmapImage(new Uri(citem.IMG, UriKind.Absolute));
                                        stackPanel.Children.Add(imgChannel);
                                    }

                                    if (!string.IsNullOrEmpty(citem.Title))
                                    {
                                        TextBlock textChannelName = new TextBlock();
                                        textChannelName.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                        textChannelName.Margin = new Thickness(0, 20, 0, 0);
                                        textChannelName.Text = citem.Title;
                                        textChannelName.Style = smallTitleStyle;
                                        stackPanel.Children.Add(textChannelName);
                                    }
                                    if (!string.IsNullOrEmpty(citem.Summary))
                                    {
                                        // PageLayout.ReplaceHtmlTag turns the summary into a ready
                                        // TextBlock, which then only gets alignment and style
                                        // here.
                                        TextBlock textSummary = PageLayout.ReplaceHtmlTag(citem.Summary,false);
                                        textSummary.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                        textSummary.Style = smallTitleStyle;
                                        stackPanel.Children.Add(textSummary);
                                    }

                                    // 构造显示区域
                                    Button btnTemp = new Button()
                                    {
                                        Width = channelImageWidth,
                                        Content = stackPanel,
                                        Style = picButtonMouseEnterStyle,
                                        Margin = new Thickness(w, 0, 0, 0)
                                    };
                                    btnTemp.Click += btnAction_Click;
                                    btnTemp.Height = channelImageHeight;

                                    // Tiles are placed by a left margin equal to w, so each one
                                    // sits directly to the right of the previous one.
                                    canvasContentList.Children.Add(btnTemp);
                                    // 设置点击频道时触发的动作
                                    if (citem.actionItems != null && citem.actionItems.Count > 0)
                                    {
                                        foreach (ActionItem action in citem.actionItems)
                                        {
                                            // The first default action becomes the tile's Tag. A
                                            // tile without one keeps a null Tag, and
                                            // btnAction_Click then passes a new empty ActionItem
                                            // to ActionResult.
                                            if (action.DefaultAction)
                                            {
                                                btnTemp.Tag = action;
                                                break;
                                            }
                                        }
                                    }
                                    w += channelImageWidth;
                                }
                            }
                        }
                        if (listInfo.lItems != null && listInfo.lItems.Count > 0)
                        {
                            // List items use the same tile size and offset as channel items; only
                            // the image and category name are shown, and the name is as wide as
                            // the tile.
                            foreach (LItem litem in listInfo.lItems)
                            {
                                if (litem != null)
                                {
                                    StackPanel stackPanel = new StackPanel();
                                    if (!string.IsNullOrEmpty(litem.IMG))
                                    {
                                        Image imgChannel = new Image();
                                        imgChannel.Source = new BitmapImage(new Uri(litem.IMG, UriKind.Absolute));
                                        stackPanel.Children.Add(imgChannel);
                                    }
                                    if (!string.IsNullOrEmpty(litem.CataName))
                                    {
                                        TextBlock textChannelName = new TextBlock();
                                        textChannelName.Text = litem.CataName;
                                        textChannelName.Style = smallTitleStyle;
                                        textChannelName.Width = channelImageWidth;
                                        stackPanel.Children.Add(textChannelName);
                                    }
                                    Button btnTemp = new Button()
                                    {
                                        Width = channelImageWidth,
                                        Content = stackPanel,
                                        Style = picButtonMouseEnterStyle,
                                        Margin = new Thickness(w, 0, 0, 0)
                                    };
                                    btnTemp.Click += btnAction_Click;
                                    btnTemp.Height = channelImageHeight;
                                    canvasContentList.Children.Add(btnTemp);
                                    if (litem.actionItems != null && litem.actionItems.Count > 0)
                                    {
                                        foreach (ActionItem action in litem.actionItems)
                                        {
                                            if (action.DefaultAction)
                                            {
                                                btnTemp.Tag = action;
                                                break;
                                            }
                                        }
                                    }
                                    w += channelImageWidth;
                                }
                            }
                        }

                        #region 动态加载更多
                        // The "more" tile is added only before the last of several pages. Its Tag is
                        // the current list action, so tapping it reloads this list with the next
                        // page number.
                        if (listInfo.pageInfo != null && listInfo.pageInfo.TotalPages > 1 && currentPage < listInfo.pageInfo.TotalPages)
                        {
                            Button btnMore = new Button()
                            {
                                Margin = new Thickness(w, 0, 0, 0),
                                Width = channelImageWidth / 2,
                                Height = channelImageHeight,
                                Content = "更多>>",
                                Name = "more",
                                Tag = this._actionItem,
                                Style = picButtonMouseEnterStyle
                            };
                            btnMore.Click += btnAction_Click;
                            canvasContentList.Children.Add(btnMore);
                            // The "more" tile adds half a tile width, which is the amount the next
                            // bind subtracts when it removes this tile.
                            w += btnMore.Width;
                        }
                        #endregion
                        // The scroll area fills the control below the title panel.
                        scrollContentList.Height = this.Height - panelTitle.Height;
                        // marginRight leaves a 20-pixel gap after the last tile.
                        canvasContentList.Width = w + marginRight;
                        canvasContentList.Height = this.Height;
                    }
                    else
                    {
                        // With no items, a server comment already shown by the title section is
                        // left in place. Otherwise the status ReturnCode is shown when the status
                        // reports failure, and the empty-list text in all other cases.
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
                            // The message gets a fixed height of 60, independent of
                            // textBlockHeight.
                            blockComment.Height = 60;
                            panelTitle.Height = blockComment.Height;
                            panelTitle.Visibility = Visibility.Visible;
                        }
                    }
                    #endregion
                    // The list area is shown even when it is empty, so the message and the bar
                    // replace the loading view.
                    this.scrollContentList.Visibility = Visibility.Visible;
                    this._loading.Visibility = Visibility.Collapsed;
                    // With the refresh button just added, this is the normal path. It clears all
                    // four flags, so the next LoadListData counts as fresh navigation unless a
                    // caller sets a flag again.
                    if ((_appBar != null) && (_appBar.Buttons != null) && (_appBar.Buttons.Count > 0))
                    {
                        _appBar.IsVisible = true;
                        isRefresh = false;
                        isLoading = false;
                        _clear = false;
                        isBack = false;
                        #region 写入导航栏和后退的actionItem
                        // Navigation is saved only for a named pivot, with the "nav" and "back"
                        // entries written to isolated storage under that name.
                        if (!string.IsNullOrEmpty(_pivoteName))
                        {
                            if (navActionItems != null && navActionItems.Count > 0)
                            {
                                navApplicationBar["nav"] = navActionItems;
                            }
                            // The last entry is the view itself, so history is saved only once
                            // there is something to go back to.
                            if (backActionItems != null && backActionItems.Count > 1)
                            {
                                // 第一个本身
                                navApplicationBar["back"] = backActionItems;
                            }
                            if (navApplicationBar != null && navApplicationBar.Count > 0)
                            {
                                isolatedStorage.WriteNavs(_pivoteName, navApplicationBar);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        _appBar.IsVisible = false;
                    }
                }
                else
                {
                    // Unparsable reply. OK restarts from page 1 with clearing and resends the same
                    // action; Cancel leaves the loading view showing the error text.
                    MessageBoxResult resultMessageBox = System.Windows.MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OKCancel);
                    if (resultMessageBox == MessageBoxResult.OK)
                    {
                        message = Message.ReturnErrorInfo(-3);
                        currentPage = 1;
                        _clear = true;
                        ControlShowChange(message);
                        LoadListData(this._actionItem);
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
                // Empty reply: the same retry choice as for an unparsable one, with its own
                // message codes.
                MessageBoxResult resultMessageBox = System.Windows.MessageBox.Show(Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OKCancel);
                if (resultMessageBox == MessageBoxResult.OK)
                {
                    message = Message.ReturnErrorInfo(-4);
                    currentPage = 1;
                    _clear = true;
                    ControlShowChange(message);
                    LoadListData(this._actionItem);
                }
                else
                {
                    message = Message.ReturnErrorInfo(3);
                    ControlShowChange(message);
                }
            }
        }

        #region 后退、刷新、加载更多和生成内容操作
        /// <summary>
        /// 是否进行了后退操作
        /// </summary>
        public bool IsBack
        {
            // Set by the host before calling LoadListData so that load does not push a history
            // entry.
            set
            {
                isBack = value;
            }
        }

        /// <summary>
        /// 设置标记：刷新
        /// </summary>
        public bool IsRefresh
        {
            // Set by the host before calling LoadListData so that a reload of the same view is not
            // recorded in the history.
            set
            {
                isRefresh = value;
            }
        }
        /// <summary>
        /// 后退按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void backBarIconButton_Click(object sender, EventArgs e)
        {
            isolatedStorage.ClearActionItem(_pivoteName);

            ApplicationBarIconButton btn = sender as ApplicationBarIconButton;

            // Bar buttons are told apart by their text: the back label goes to the history, every
            // other label to navActionItems.
            if (string.Equals(btn.Text, "返回"))
            {
                // 后退的操作
                isBack = true;
                // The last entry is the current view and the one before it is the target. The
                // current view is removed so the list keeps ending at the visible view. This needs
                // at least two entries, which the bind ensures before it shows the back button.
                ActionItem action = backActionItems[backActionItems.Count - 2];
                backActionItems.RemoveAt(backActionItems.Count - 1);
                // With history [A, B, C], the target is B and the list becomes [A, B]. Because
                // isBack is set, reloading B does not push it again.
                ActionResult(action);
            }
            else
            {
                // The refresh flag keeps the reload from adding history; the refresh entry is then
                // found by name like any other action.
                if (string.Equals(btn.Text, "刷新"))
                {
                    isRefresh = true;
                }
                NavActionItem(btn.Text);
            }
        }
        /// <summary>
        /// Menu items hold only the overflow server actions and are matched by their text in the
        /// same way.
        /// </summary>
        public void barMenuItem_Click(object sender, EventArgs e)
        {
            ApplicationBarMenuItem menuItem = sender as ApplicationBarMenuItem;
            NavActionItem(menuItem.Text);
        }
        /// <summary>
        /// Runs the first action whose name compares equal to the tapped text; with no match
        /// nothing happens.
        /// </summary>
        private void NavActionItem(string navName)
        {
            foreach (ActionItem action in navActionItems)
            {
                if (string.Compare(action.ActionName, navName) == 0)
                {
                    ActionResult(action);
                    break;
                }
            }
        }

        /// <summary>
        /// 是否清空内容区域的数据
        /// </summary>
        public bool _Clear
        {
            // Lets the host ask for the next bind to empty the canvas before adding tiles.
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
        /// 动态加载【设置加载标记】
        /// </summary>
        public bool IsLoading
        {
            // Set by the host before calling LoadListData so the next page is appended and no
            // history entry is pushed.
            set
            {
                isLoading = value;
            }
        }

        /// <summary>
        /// 跳转到指定页【内容区域的事件】
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件路由参数</param>
        private void btnAction_Click(object sender, RoutedEventArgs e)
        {
            // The cast holds because this handler is attached only to Buttons created in
            // BindContentList.
            Button btn = (Button)sender;
            ActionItem item = new ActionItem();
            if (btn.Tag != null)
            {
                item = btn.Tag as ActionItem;
            }
            // The "more" tile hides the bar, shows the loading text in place of its label, moves
            // to the next page and reloads its Tag, the list action, without clearing. On page 1
            // of 3 it requests page 2; after page 3 binds, 3 < 3 fails and no new "more" tile
            // appears.
            if (string.Equals(btn.Name.ToLower(), "more"))
            {
                isLoading = true;
                this._appBar.IsVisible = false;
                btn.Content = Message.ReturnErrorInfo(-3);
                currentPage += 1;
                LoadListData(item);
            }
            else
            {
                // Any other tile runs its own default action, or an empty ActionItem when it has
                // none.
                ActionResult(item);
            }
        }
        /// <summary>
        /// 执行界面跳转【来自于本人控件，还未提交数据】
        /// </summary>
        /// <param name="action">动作对象</param>
        private void ActionResult(ActionItem action)
        {
            mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
            if (action != null)
            {
                switch (action.ActionType)
                {
                    // loadMore reloads from page 1, clearing the tiles; a history entry is pushed
                    // unless isBack or isRefresh is set, as it is on the back and refresh paths.
                    case (int)Enums.ActionType.loadMore:
                        this._appBar.IsVisible = false;
                        this.currentPage = 1;
                        _clear = true;
                        message = Message.ReturnErrorInfo(-3);
                        ControlShowChange(message);
                        LoadListData(action);
                        break;
                    // The confirm action is kept in _actionResult, and its reply reaches
                    // ActionResult(string) because the shared api delegate is replaced before
                    // sending.
                    case (int)Enums.ActionType.confirm:
                        if (NetConnection.HaveConnection())
                        {
                            _actionResult = action;
                            url = URLList.actionResultURL(action.ZID, action.ActionID, action.SourceID, action.ActionParam);

                            api.APIDelegateProperty = ActionResult;
                            api.SendRequest(url);
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                        }
                        break;
                    default:
                        // Any other type navigates away. The Parent cast to ListGrid throws unless
                        // this control sits directly inside a ListGrid.
                        PageNavigation.PageNavigate(mainFrame.Content as PhoneApplicationPage, action, ((ListGrid)Parent).PageFrom);
                        break;
                }
            }
        }

        /// <summary>
        /// 操作动作请求回调函数
        /// </summary>
        /// <param name="strXML">返回结果</param>
        private void ActionResult(string strXML)
        {
            // Reply handler for confirm requests. Every failure path offers a retry: a failed
            // status resends _actionResult, and the other failures reload the list from page 1.
            mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
            if (!string.IsNullOrEmpty(strXML))
            {
                actionResultInfo = LoadXML.ReturnActionResultInfo(strXML);

                if (actionResultInfo != null)
                {
                    if (actionResultInfo.statusInfo != null)
                    {
                        #region 判断是否返回成功
                        if (actionResultInfo.statusInfo.Status)
                        {
                            if (actionResultInfo.actionItems != null && actionResultInfo.actionItems.Count > 0)
                            {
                                // Each returned action is handed to PageNavigation.PageNavigate in
                                // the order received.
                                foreach (ActionItem action in actionResultInfo.actionItems)
                                {
                                    PageNavigation.PageNavigate(mainFrame.Content as PhoneApplicationPage, action, ((ListGrid)Parent).PageFrom);
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(actionResultInfo.statusInfo.ReturnCode, applicationName, MessageBoxButton.OK);
                                // With no follow-up actions, the return code is shown, and for a
                                // confirm action with ActionID 402 the list is reloaded from page
                                // 1 with clearing.
                                if (this._actionResult.ActionID == 402)
                                {
                                    this._appBar.IsVisible = false;
                                    currentPage = 1;
                                    _clear = true;
                                    LoadListData(this._actionItem);
                                }
                            }
                        }
                        else
                        {
                            // A failed status shows its ReturnCode in the loading view; OK resends
                            // the same confirm action, and Cancel leaves that text on screen.
                            MessageBoxResult resultMessageBox = System.Windows.MessageBox.Show(actionResultInfo.statusInfo.ReturnCode + Message.ReturnErrorInfo(1), applicationName, MessageBoxButton.OKCancel);
                            if (resultMessageBox == MessageBoxResult.OK)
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
                        #endregion
                    }
                    else
                    {
                        // A reply without status info: OK hides the bar and reloads the current
                        // list from page 1 with clearing; otherwise the error text is shown.
                        MessageBoxResult resultMessageBox = System.Windows.MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OK);
                        if (resultMessageBox == MessageBoxResult.OK)
                        {
                            this._appBar.IsVisible = false;
                            message = Message.ReturnErrorInfo(-4);
                            ControlShowChange(message);
                            currentPage = 1;
                            _clear = true;
                            LoadListData(this._actionItem);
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
                    // A reply that does not parse is handled the same way as one without status
                    // info.
                    MessageBoxResult resultMessageBox = System.Windows.MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OK);
                    if (resultMessageBox == MessageBoxResult.OK)
                    {
                        this._appBar.IsVisible = false;
                        message = Message.ReturnErrorInfo(-4);
                        ControlShowChange(message);
                        currentPage = 1;
                        _clear = true;
                        LoadListData(this._actionItem);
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
                // An empty reply offers the same reload, with its own message codes.
                MessageBoxResult resultMessageBox = System.Windows.MessageBox.Show(Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OK);
                if (resultMessageBox == MessageBoxResult.OK)
                {
                    this._appBar.IsVisible = false;
                    message = Message.ReturnErrorInfo(-4);
                    ControlShowChange(message);
                    currentPage = 1;
                    _clear = true;
                    LoadListData(this._actionItem);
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
