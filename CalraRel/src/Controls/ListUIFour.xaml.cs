/*
 * Builds a phone list screen from server XML. LoadListData turns an ActionItem into a paged
 * request URL and, for ordinary navigation, appends a copy of it to a back history.
 * BindContentList parses the reply into a title panel, "C" and "L" rows, an optional "more" row
 * and a rebuilt ApplicationBar. Taps on rows, row buttons, app-bar buttons and menu items either
 * reload this list through LoadListData or go through ActionResult, which reloads, sends a confirm
 * request whose reply reaches the string overload, or navigates to another page. Row indexes in
 * itemList and entries in _actionItems are kept in step, and the flags isBack, isRefresh,
 * isLoading and _Clear tell the next load and bind whether to record history and whether to start
 * from an empty list.
 */
using System;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Linq;
using Microsoft.Phone.Controls;
using ZENDENEX.MODEL.Basic;
using ZENDENEX.API;
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using IsolatedStorage = ZENDENEX.API.IsolatedStorage;
using ZENDENEX.MODEL;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using Microsoft.Phone.Shell;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using ZENDENEX.FUNC;
using System.ComponentModel;
using CalraRel.Controls.UIControl;

namespace CalraRel.Controls
{
    /// <summary>
	/// 说明：显示四个控件View的组合控件
	/// </summary>
	public partial class ListUIFour : UserControl
    {
        #region 属性变量申明
        #region 外部访问参数
        /// <summary>
        /// The action whose list is on screen. LoadListData replaces it on each call, and the
        /// refresh copy, the "more" button and every error-retry path reload from it.
        /// </summary>
        private ActionItem _actionItem = null;
        /// <summary>
        /// Replaced by each parsed reply in BindContentList; the title, rows, paging and app-bar
        /// actions are all read from it.
        /// </summary>
        ItemListInfo listInfo = new ItemListInfo();
        /// <summary>
        /// One-based page number passed to URLList.ListURL. "More" increments it before requesting,
        /// and every fresh load of a different list or retry sets it back to 1.
        /// </summary>
        int currentPage = 1;
        string url = string.Empty;
        private double controlWidth = 0;    //控件的宽度
        private double marginBottom = 40;
        private Style smallTitleStyle = null;   //以小字显示的文本样式
        private Style summaryStyle = null;
        /// <summary>
        /// Starts as the text of ReturnErrorInfo(-3), which the constructor shows in the loading
        /// panel; later failures overwrite it with the text they display.
        /// </summary>
        private string message = Message.ReturnErrorInfo(-3);
        private string applicationName = string.Empty; //应用程序的名称
        /// <summary>
        /// Re-read at the start of both ActionResult overloads, so navigation always uses the frame
        /// current at that moment.
        /// </summary>
        private PhoneApplicationFrame mainFrame = App.Current.RootVisual as PhoneApplicationFrame;
        private IsolatedStorage isolatedStorage = new IsolatedStorage();
        /// <summary>
        /// One API object serves every request. LoadListData sets its delegate to BindContentList
        /// and the confirm branch of ActionResult sets it to ActionResult(string), each just before
        /// calling SendRequest.
        /// </summary>
        private API api = new API();
        /// <summary>
        /// Side length of the row icons in "C" rows, subtracted from widths in the layout, and sent
        /// to ListURL as an int, so the server is asked for the same size.
        /// </summary>
        private double picWidth = 64;
        private double contentPicWidth = 200;

        /// <summary>
        /// 提交按钮的样式
        /// </summary>
        private Style submitButtonMouseEnterStyle = null;
        private Style listPicButtonMouseEnterStyle = null;

        /// <summary>
        /// The three heights are read from application resources in the constructor and stay zero
        /// until then.
        /// </summary>
        private double buttonMoreHeight = 0; //显示“更多”按钮的高度
        private double controlHeight = 0;   //显示按钮的高度
        private double textBlockHeight = 0; //单行文本的高度

        string _pivoteName = string.Empty;
        private ApplicationBar _appBar = null;
        /// <summary>
        /// Holds the "nav" and "back" lists that BindContentList writes to isolated storage under
        /// the pivot name; "back" is put in only once the history has more than one entry.
        /// </summary>
        Dictionary<string, object> navApplicationBar = new Dictionary<string, object>();
        /// <summary>
        /// Parallel to the rows of itemList: each "C" row adds its first DefaultAction (or null)
        /// and each "L" row adds a synthesized category action, so a selected index can be used
        /// directly here.
        /// </summary>
        Collection<ActionItem> _actionItems = new Collection<ActionItem>();
        /// <summary>
        /// Rebuilt on every bind: the refresh action first, then each non-default list action.
        /// NavActionItem looks up app-bar and menu taps here by ActionName.
        /// </summary>
        private Collection<ActionItem> navActionItems = null;
        /// <summary>
        /// Back history of loaded lists. The last entry is the list on screen, so going back uses
        /// the entry before it and removes the last one.
        /// </summary>
        private Collection<ActionItem> backActionItems = null;
        double marginLeft = 5;
        double marginTop = 10;
        /// <summary>
        /// The flags isBack, isRefresh and isLoading stop LoadListData from adding a history entry;
        /// isBack is set by the back button, isRefresh by the refresh button, isLoading by the
        /// "more" row or button.
        /// </summary>
        bool isBack = false;
        bool isRefresh = false;
        private bool _clear = false;
        private bool isLoading = false;
        ActionResultInfo actionResultInfo = new ActionResultInfo();
        /// <summary>
        /// The confirm action last sent. Its reply handler uses it to retry after a failure and to
        /// check ActionID 402.
        /// </summary>
        private ActionItem _actionResult =null;
        #endregion
        #endregion
        #region 属性实现
        /// <summary>
        /// 获取或设置ApplicationBar
        /// </summary>
        public ApplicationBar _AppBar
        {
            // BindContentList adds and clears buttons on this bar and sets its visibility, so it
            // has to be set before the first reply is bound.
            get { return _appBar; }
            set { _appBar = value; }
        }
        /// <summary>
        /// 获取或设置导航名称
        /// </summary>
        public string _PivoteName
        {
            // Key under which navigation and history are stored and cleared in isolated storage;
            // when it is empty, nothing is written.
            get { return _pivoteName; }
            set { _pivoteName = value; }
        }
        #endregion
        #region 方法

        /// <summary>
        /// 初始化四个控件的组合
        /// </summary>
        /// <param name="width">控件的宽度</param>
        /// <param name="height">控件的高度</param>
        public ListUIFour(double width, double height)
        {
            // Must run first, because the lines below use the named elements panelTitle, itemList
            // and _loading defined in the XAML.
            InitializeComponent();
            #region 赋值
            this.Width = width;
            this.Height = height;
            this.panelTitle.Width = this.Width;
            this.itemList.Width = this.Width;
            // Width available beside a row icon; with a width of 480 this is 480 - 64 = 416.
            this.controlWidth = this.itemList.Width - picWidth;
            smallTitleStyle = Application.Current.Resources["SmallTitleStyle"] as Style;
            summaryStyle = Application.Current.Resources["SummaryStyle"] as Style;
            submitButtonMouseEnterStyle = Application.Current.Resources["submitButtonMouseEnterStyle"] as Style;
            listPicButtonMouseEnterStyle = Application.Current.Resources["ListPicButtonMouseEnterStyle"] as Style;
            // The height resources are converted through StringFun.GetQueryDouble rather than
            // cast, so the resource values need not already be doubles.
            this.buttonMoreHeight = StringFun.GetQueryDouble(Application.Current.Resources["ButtonMoreHeight"]);
            this.controlHeight = StringFun.GetQueryDouble(Application.Current.Resources["ControlHeight"]);
            this.textBlockHeight = StringFun.GetQueryDouble(Application.Current.Resources["TextBlockHeight"]);
            // The control starts in its loading state: title and list hidden, loading panel
            // showing the initial message, until the first reply is bound.
            this.ControlShowChange(message);
            // Row taps are handled in itemList_SelectionChangedEventHandle, which dispatches on
            // each row's Tag ("loading", "l" or "c").
            this.itemList.SelectionChanged += new SelectionChangedEventHandler(itemList_SelectionChangedEventHandle);
            #endregion
        }

        /// <summary>
        /// 显示控件的变化
        /// </summary>
        /// <param name="message"></param>
        private void ControlShowChange(string message)
        {
            // An empty message leaves the loading panel's previous ErrorMessage in place, so only
            // the visibility switch happens.
            if (!string.IsNullOrEmpty(message))
            {
                _loading.ErrorMessage = message;
            }
            // Called before the panels swap, so the loading panel already shows the new text when
            // it becomes visible again.
            _loading.LoadText();
            this.panelTitle.Visibility = Visibility.Collapsed;
            this.itemList.Visibility = Visibility.Collapsed;
            this._loading.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 获取或设置关联操作
        /// </summary>
        public Collection<ActionItem> NavActionItems
        {
            // External code may read or replace this list, but every bind clears it and refills
            // it, so changes last only until the next reply.
            get { return navActionItems; }
            set { navActionItems = value; }
        }
        public Collection<ActionItem> BackActionItems
        {
            // External code can seed or read the history; back navigation expects at least two
            // entries here when the back button exists.
            get { return backActionItems; }
            set { backActionItems = value; }
        }
        /// <summary>
        /// 列表UI
        /// </summary>
        /// <param name="actionItem"></param>
        public void LoadListData(ActionItem actionItem)
        {
            #region 方法内容
            // With no connection nothing is requested, _actionItem is left unchanged and only an
            // error box is shown.
            if (NetConnection.HaveConnection())
            {
                #region 网络连接正常
                _actionItem = actionItem;
                applicationName = Application.Current.Resources["ApplicationName"].ToString();
                // The request carries ActionParam with "&UIControl=" and the control value
                // appended. For example, ActionParam "cid=7" and UIControl "4" give
                // "cid=7&UIControl=4", sent with picWidth 64 and the current page number.
                url = URLList.ListURL(_actionItem.ActionID, _actionItem.SourceID, _actionItem.ZID, (int)this.picWidth, _actionItem.ActionParam+"&UIControl="+_actionItem.UIControl, currentPage);

                // In the designer no request is sent and no history is recorded.
                if (!DesignerProperties.IsInDesignTool)
                {
                    try
                    {
                        // The delegate is reset here on every load, because a confirm request in
                        // ActionResult points the shared API object at another handler.
                        api.APIDelegateProperty = new API.APIDelegate(BindContentList);
                        api.SendRequest(url);
                        // History is recorded only for ordinary navigation; refresh, a next-page
                        // load and a back step leave it unchanged. Recording happens after
                        // SendRequest, so if sending throws, no entry is added.
                        if (!isBack && !isRefresh && !isLoading)
                        {
                            // The stored copy is what the back button later passes to
                            // ActionResult, so its ActionType decides whether going back reloads
                            // this control or navigates to a page.
                            ActionItem backAction = new ActionItem();
                            backAction.ActionName = "返回";
                            backAction.ZID = _actionItem.ZID;
                            backAction.ActionID = _actionItem.ActionID;
                            backAction.ActionParam = _actionItem.ActionParam;
                            backAction.ActionType = _actionItem.ActionType;
                            backAction.APIURL = _actionItem.APIURL;
                            backAction.CacheTime=_actionItem.CacheTime;
                            backAction.ConfirmTitle=_actionItem.ConfirmTitle;
                            backAction.DefaultAction = _actionItem.DefaultAction;
                            backAction.Description= _actionItem.Description;
                            backAction.IMG= _actionItem.IMG;
                            backAction.SourceID=_actionItem.SourceID;
                            backAction.UIBack=_actionItem.UIBack;
                            backAction.UIControl=_actionItem.UIControl;
                            backAction.UIWindow=_actionItem.UIWindow;

                            // Created on the first recorded load, unless the owner already set one
                            // through BackActionItems.
                            if (backActionItems == null)
                            {
                                backActionItems = new Collection<ActionItem>();
                            }
                            backActionItems.Add(backAction);
                        }
                    }
                    catch(Exception ex)
                    {
                        // Any exception while sending or recording is shown to the user with the
                        // "错误：" prefix and not rethrown.
                        MessageBox.Show("错误："+ex.Message);
                    }
                }
                #endregion
            }
            else
            {
                // The same connection error that ActionResult shows for a confirm request with no
                // network.
                MessageBox.Show(Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
            }
            #endregion
        }
        /// <summary>
        /// 绑定列表内容
        /// </summary>
        /// <param name="strXML"></param>
        private void BindContentList(string strXML)
        {
            #region 方法内容
            // An empty reply goes to the retry prompt at the end of this method instead of being
            // parsed.
            if (!string.IsNullOrEmpty(strXML))
            {
                // A null result from LoadXML.ReturnList means the XML could not be parsed and
                // leads to the OK/Cancel prompt at the end.
                listInfo = LoadXML.ReturnList(strXML);
                if (listInfo != null)
                {
                    #region 列表操作
                    int i = 0;
                    #region 添加关联操作
                    // The bar is emptied before every bind, so its buttons and menu items always
                    // reflect only the latest reply.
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
                    #endregion
                    // With _Clear set, rows, their parallel actions and the stored navigation map
                    // start empty; otherwise new rows are appended after the existing ones, as for
                    // a next page.
                    if (_Clear == true)
                    {
                        navApplicationBar.Clear();
                        _actionItems.Clear();
                        this.itemList.Items.Clear();
                    }
                    #region 移除显示“加载中”列的内容
                    // Removes the "more" row left by the previous page (Tag "loading") before
                    // appending, so it stays last and does not shift the row-to-_actionItems
                    // indexes. Only the first such row is removed.
                    if(this.itemList.Items != null && this.itemList.Items.Count>0)
                    {
                        for(int n =0; n<this.itemList.Items.Count;n++)
                        {
                            ListBoxItem item =this.itemList.Items[n] as ListBoxItem;
                            if(string.Equals(item.Tag.ToString().ToLower(),"loading"))
                            {
                                this.itemList.Items.Remove(item);
                                break;
                            }
                        }
                    }
                    #endregion

                    #region 绘制列表中的标题信息
                    // Title height grows in whole lines of textBlockHeight: one line, or two when
                    // the text is longer than 18 characters; an empty title gets height 0.
                    if (!string.IsNullOrEmpty(listInfo.Title))
                    {
                        this.blockTitle.Text = listInfo.Title;
                        this.blockTitle.Height = this.textBlockHeight;
                        if (this.blockTitle.Text.Length > 18)
                        {
                            this.blockTitle.Height += textBlockHeight;
                        }
                    }
                    else
                    {
                        this.blockTitle.Height = 0;
                    }
                    // The comment gets one line, or three when it is longer than 20 characters and
                    // not a URL. With textBlockHeight 30, a 25-character plain comment is 30 + 60
                    // = 90 high.
                    if (!string.IsNullOrEmpty(listInfo.Comment))
                    {
                        this.blockComment.Text = listInfo.Comment;
                        this.blockComment.Height = this.textBlockHeight;
                        if (!StringFun.IsURL(listInfo.Comment) && this.blockComment.Text.Length > 20)
                        {
                            this.blockComment.Height += textBlockHeight*2;
                        }
                    }
                    else
                    {
                        this.blockComment.Height = 0;
                    }
                    // The title panel is shown only when either part has height; the list height
                    // at the end of the content branch subtracts this sum.
                    this.panelTitle.Height = this.blockTitle.Height + this.blockComment.Height;
                    if (this.panelTitle.Height > 0)
                    {
                        this.panelTitle.Visibility = Visibility.Visible;
                    }
                    #endregion

                    #region 关联的操作

                    double buttonWidth = 0;
                    int ListCount = 0;    //每行显示的数量
                    // Buttons per row: 5 when the control is wider than 480, otherwise 3; a width
                    // of exactly 480 gives 3.
                    if (this.Width > 480)
                    {
                        ListCount = 5;
                    }
                    else
                    {
                        ListCount = 3;
                    }
                    // All row buttons, "C" and "L", share this width from
                    // PageLayout.ReturnButtonWidth.
                    buttonWidth = PageLayout.ReturnButtonWidth(this.Width, ListCount);

                    // A copy of the current action named "刷新"; it becomes the first app-bar button
                    // and the first entry of navActionItems, so NavActionItem finds it by that
                    // name.
                    ActionItem actionNewZiDing = new ActionItem();
                    actionNewZiDing.ActionName = "刷新";
                    actionNewZiDing.ZID = _actionItem.ZID;
                    actionNewZiDing.ActionID = _actionItem.ActionID;
                    actionNewZiDing.ActionParam = _actionItem.ActionParam;
                    actionNewZiDing.ActionType = _actionItem.ActionType;
                    actionNewZiDing.APIURL = _actionItem.APIURL;
                    actionNewZiDing.CacheTime = _actionItem.CacheTime;
                    actionNewZiDing.ConfirmTitle=_actionItem.ConfirmTitle;
                    actionNewZiDing.DefaultAction=_actionItem.DefaultAction;
                    actionNewZiDing.Description=_actionItem.Description;
                    actionNewZiDing.IMG=_actionItem.IMG;
                    actionNewZiDing.SourceID=_actionItem.SourceID;
                    actionNewZiDing.UIBack=_actionItem.UIBack;
                    actionNewZiDing.UIControl=_actionItem.UIControl;
                    actionNewZiDing.UIWindow=_actionItem.UIWindow;
                    ApplicationBarIconButton refreshBarIconButton = new ApplicationBarIconButton();
                    refreshBarIconButton.Text = actionNewZiDing.ActionName;
                    refreshBarIconButton.IconUri = new Uri(ActionImage.GetActionImage(refreshBarIconButton.Text), UriKind.RelativeOrAbsolute);
                    // Refresh, back and every other icon button share backBarIconButton_Click,
                    // which tells them apart by their Text.
                    refreshBarIconButton.Click += new EventHandler(backBarIconButton_Click);
                    _appBar.Buttons.Add(refreshBarIconButton);
                    #region 关联的操作
                    // The navigation list is rebuilt from scratch on each bind, starting with the
                    // refresh action.
                    if (navActionItems == null)
                    {
                        navActionItems = new Collection<ActionItem>();
                    }
                    else
                    {
                        navActionItems.Clear();
                    }
                    navActionItems.Add(actionNewZiDing);
                    #endregion
                    // i counts the app-bar icon buttons added so far: 1 after refresh, 2 if back
                    // was added.
                    i++;
                    if ((listInfo.actionItems != null && listInfo.actionItems.Count > 0) || listInfo.HasBack)
                    {
                        // Back is offered only when the history holds a screen before this one.
                        if (listInfo.HasBack && backActionItems.Count > 1)
                        {
                            ApplicationBarIconButton backBarIconButton = new ApplicationBarIconButton();
                            backBarIconButton.Text = "返回";
                            backBarIconButton.IconUri = new Uri(ActionImage.GetActionImage(backBarIconButton.Text), UriKind.RelativeOrAbsolute);
                            backBarIconButton.Click += new EventHandler(backBarIconButton_Click);
                            _appBar.Buttons.Add(backBarIconButton);
                            i++;
                        }
                        // List-level actions are only processed when the reply has some; back
                        // alone is handled by the check above.
                        if (listInfo.actionItems != null && listInfo.actionItems.Count > 0)
                        {

                            foreach (ActionItem action in listInfo.actionItems)
                            {
                                // Default actions never appear in the app bar or navActionItems.
                                if (!action.DefaultAction )
                                {
                                    // Icon buttons are added while the count is under 4, the rest
                                    // go to the menu. With refresh and back, two list actions
                                    // become buttons; without back, three do.
                                    if (i < 4)
                                    {
                                        ApplicationBarIconButton barIconButton = new ApplicationBarIconButton();
                                        barIconButton.Text = action.ActionName;
                                        barIconButton.IconUri = new Uri(ActionImage.GetActionImage(barIconButton.Text), UriKind.RelativeOrAbsolute);
                                        barIconButton.Click += new EventHandler(backBarIconButton_Click);
                                        _appBar.Buttons.Add(barIconButton);
                                    }
                                    else
                                    {
                                        ApplicationBarMenuItem barMenuItem = new ApplicationBarMenuItem();
                                        barMenuItem.Text = action.ActionName;
                                        barMenuItem.Click += new EventHandler(barMenuItem_Click);
                                        _appBar.MenuItems.Add(barMenuItem);

                                    }
                                    #region 关联的操作
                                    // Every non-default action, button or menu item, is added so
                                    // NavActionItem can find it by its text.
                                    navActionItems.Add(action);
                                    #endregion
                                    i++;
                                }

                            }
                        }
                    }
                    #endregion

                    #region 显示内容菜单


                    // The content branch runs when the reply has either "C" or "L" items;
                    // otherwise the empty-list message is shown instead.
                    if ((listInfo.cItems != null && listInfo.cItems.Count > 0) || (listInfo.lItems != null && listInfo.lItems.Count > 0))
                    {
                        #region C类
                        if (listInfo.cItems != null && listInfo.cItems.Count > 0)
                        {
                            // Counts drawn "C" rows from 1 in this reply, so the 2nd, 4th and
                            // other even rows get a light gray background.
                            int cIndex = 0;
                            foreach (CItem cItem in listInfo.cItems)
                            {
                                if (cItem != null)
                                {
                                    #region 绘制列表
                                    cIndex++;
                                    ListBoxItem item = new ListBoxItem();
                                    StackPanel panelAllContent = new StackPanel();

                                    if (cIndex % 2 == 0)
                                    {
                                        panelAllContent.Background = new SolidColorBrush(Colors.LightGray);
                                    }
                                    StackPanel panelPicContent = new StackPanel();
                                    panelPicContent.Margin = new Thickness(0, this.marginTop, 0, 0);
                                    panelPicContent.Orientation = Orientation.Horizontal;
                                    panelPicContent.Width = this.itemList.Width;

                                    StackPanel panelContent = new StackPanel();
                                    panelContent.VerticalAlignment = VerticalAlignment.Center;
                                    // Text column width beside the icon: with itemList 480 wide,
                                    // 480 - 64 - 5 = 411.
                                    panelContent.Width = panelPicContent.Width - this.picWidth -5;
                                    panelContent.Margin = new Thickness(marginLeft, 0, 0, 0);
                                    #region 显示图片

                                    if (!string.IsNullOrEmpty(cItem.IMG))
                                    {
                                        Image img = new Image();
                                        img.Width = this.picWidth;
                                        img.Height = this.picWidth;
                                        // IMG must be an absolute URI string, since it is parsed
                                        // with UriKind.Absolute.
                                        img.Source = new BitmapImage(new Uri(cItem.IMG, UriKind.Absolute));
                                        panelPicContent.Children.Add(img);
                                    }
                                    #endregion
                                    #region 显示标题

                                    if (!string.IsNullOrEmpty(cItem.Title))
                                    {
                                        TextBlock txtTitle = new TextBlock();
                                        txtTitle.Style = smallTitleStyle;
                                        txtTitle.Text = cItem.Title;
                                        panelContent.Children.Add(txtTitle);
                                    }
                                    #endregion
                                    #region 显示添加日期
                                    if (!string.IsNullOrEmpty(cItem.AddDate))
                                    {
                                        TextBlock txtDate = new TextBlock();
                                        txtDate.Text = cItem.AddDate;
                                        txtDate.Style = summaryStyle;
                                        panelContent.Children.Add(txtDate);
                                    }
                                    #endregion
                                    #region 显示来源
                                    if (!string.IsNullOrEmpty(cItem.SourceName))
                                    {
                                        TextBlock txtSource = new TextBlock();
                                        txtSource.Text = cItem.SourceName;
                                        txtSource.Style = summaryStyle;
                                        panelContent.Children.Add(txtSource);
                                    }
                                    #endregion
                                    #region 显示摘要


                                    if (!string.IsNullOrEmpty(cItem.Summary))
                                    {
                                        TextBlock txtSummary = new TextBlock();
                                        txtSummary.Text = cItem.Summary;
                                        txtSummary.Style = summaryStyle;
                                        panelContent.Children.Add(txtSummary);
                                    }
                                    #endregion
                                    panelPicContent.Children.Add(panelContent);
                                    panelAllContent.Children.Add(panelPicContent);
                                    #region 显示内容中带ZID的图片
                                    // The content image is requested through URLList.ImageShowURL
                                    // at width 200 and shown unstretched inside a 200 by 200
                                    // styled button.
                                    if (!string.IsNullOrEmpty(cItem.ImgURL))
                                    {
                                        StackPanel picPanelContent = new StackPanel();
                                        picPanelContent.HorizontalAlignment = HorizontalAlignment.Center;
                                        picPanelContent.Margin=new Thickness(0, this.marginTop, 0, 0);
                                        Button btnUri = new Button();
                                        btnUri.Style = listPicButtonMouseEnterStyle;
                                        btnUri.Width = contentPicWidth;
                                        btnUri.Height = contentPicWidth;
                                        Image img = new Image();
                                        img.Stretch = Stretch.None;
                                        img.Source = new BitmapImage(new Uri(URLList.ImageShowURL(cItem.ImgURL, 0, (int)contentPicWidth, string.Empty, 0), UriKind.RelativeOrAbsolute));
                                        btnUri.Content = img;
                                        picPanelContent.Children.Add(btnUri);
                                        
                                        panelAllContent.Children.Add(picPanelContent);
                                    }
                                    #endregion
                                    #region 显示操作按钮
                                    if(cItem.actionItems!=null&&cItem.actionItems.Count>0)
                                    {
                                        double left=5;
                                        StackPanel actionStackPanel=new StackPanel();
                                        actionStackPanel.Margin= new Thickness(0, this.marginTop, 0, 0);
                                        actionStackPanel.Orientation=Orientation.Horizontal;
                                        // Strip height comes from PageLayout.GetButtonBlockHeight
                                        // for the full action count; a row with a single default
                                        // action sets it to 0 below.
                                        actionStackPanel.Height = PageLayout.GetButtonBlockHeight(cItem.actionItems.Count, controlHeight, this.itemList.Width);
                                        foreach (ActionItem actionItem in cItem.actionItems)
                                        {
                                            // Only default actions are handled in this branch; all
                                            // other actions become buttons that run ActionResult
                                            // through btnAction_Click.
                                            if (actionItem.DefaultAction)
                                            {
                                                // DefaultAction items get no button; the row's first
                                                // one is stored in _actionItems below so that tapping
                                                // the row runs it, and a row with no other action
                                                // collapses its button strip to zero height.
                                                if (cItem.actionItems.Count == 1)
                                                {
                                                    actionStackPanel.Height = 0;
                                                }
                                            }
                                            else
                                            {
                                                Button actionButton = new Button();
                                                actionButton.Click += new RoutedEventHandler(btnAction_Click);
                                                actionButton.Style = submitButtonMouseEnterStyle;
                                                actionButton.Tag = actionItem;
                                                actionButton.Content = actionItem.ActionName;
                                                actionButton.Width = buttonWidth;
                                                actionStackPanel.Children.Add(actionButton);
                                                // left grows before it is used, so with buttonWidth
                                                // 150 the first button gets a left margin of 155 and
                                                // the second 305.
                                                left += buttonWidth;
                                                actionButton.Margin = new Thickness(left, 0, 0, 0);
                                            }
                                        }
                                        panelAllContent.Children.Add(actionStackPanel);
                                    }
                                    #endregion
                                    // Every "C" row stores one entry, its first default action or
                                    // null, so the row index is also its index in _actionItems.
                                    _actionItems.Add(cItem.actionItems == null ? null : cItem.actionItems.FirstOrDefault(a => a.DefaultAction));
                                    // Tag "C" tells the selection handler to run this row's stored
                                    // default action.
                                    item.Content = panelAllContent;
                                    item.Tag = "C";
                                    this.itemList.Items.Add(item);

                                    #endregion

                                }
                            }
                        }
                        #endregion
                        #region L类
                        // "L" rows follow all "C" rows of the same reply, each adding one
                        // _actionItems entry at the matching index.
                        if (listInfo.lItems != null && listInfo.lItems.Count > 0)
                        {
                            #region 绘制列表
                            foreach (LItem lItem in listInfo.lItems)
                            {
                                if (lItem != null)
                                {
                                    #region 绘制列表                                   
                                    ListBoxItem item = new ListBoxItem();

                                    StackPanel panelAllContent = new StackPanel();
                                    // Each "L" row is as wide as the list and has a 10-pixel
                                    // bottom margin.
                                    panelAllContent.Margin = new Thickness(0, 0, 0, 10);
                                    panelAllContent.Width = this.itemList.Width;
                                    StackPanel panelContent = new StackPanel();
                                    panelContent.Orientation = Orientation.Horizontal;
                                    panelContent.VerticalAlignment = VerticalAlignment.Center;
                                    panelContent.Width = panelAllContent.Width;
                                    #region 显示图片

                                    // Unlike "C" rows, this icon gets no fixed size; IMG must
                                    // still be an absolute URI.
                                    if (!string.IsNullOrEmpty(lItem.IMG))
                                    {
                                        Image img = new Image();
                                        img.Source = new BitmapImage(new Uri(lItem.IMG, UriKind.Absolute));
                                        panelContent.Children.Add(img);
                                    }
                                    #endregion
                                    #region 显示标题

                                    if (!string.IsNullOrEmpty(lItem.CataName))
                                    {
                                        TextBlock txtTitle = new TextBlock();
                                        // The title keeps the row's ActionParam in its Tag; the
                                        // row tap uses the synthesized action below instead.
                                        txtTitle.Tag = lItem.ActionParam;
                                        txtTitle.Style = smallTitleStyle;
                                        txtTitle.Text = lItem.CataName;
                                        panelContent.Children.Add(txtTitle);
                                    }
                                    #endregion
                                    #region 显示内容中带ZID的图片
                                    if (!string.IsNullOrEmpty(lItem.ImgURL))
                                    {
                                        StackPanel picPanelContent = new StackPanel();
                                        picPanelContent.HorizontalAlignment = HorizontalAlignment.Center;
                                        picPanelContent.Margin = new Thickness(0, this.marginTop, 0, 0);
                                        StackPanel itemPanel = new StackPanel();
                                        itemPanel.Width = contentPicWidth;
                                        Image img = new Image();
                                        img.Source = new BitmapImage(new Uri(URLList.ImageShowURL(lItem.ImgURL, 0, (int)contentPicWidth, string.Empty, 0), UriKind.RelativeOrAbsolute));
                                        itemPanel.Children.Add(img);
                                        picPanelContent.Children.Add(itemPanel);
                                        panelContent.Children.Add(picPanelContent);
                                    }
                                    #endregion
                                    panelAllContent.Children.Add(panelContent);
                                    #region 显示操作按钮
                                    if (lItem.actionItems != null && lItem.actionItems.Count > 0)
                                    {
                                        double left = 5;
                                        StackPanel actionStackPanel = new StackPanel();
                                        actionStackPanel.Width = panelAllContent.Width;
                                        actionStackPanel.Orientation = Orientation.Horizontal;
                                        // The strip height is computed for one fewer than the
                                        // row's actions: three actions give a block sized for two
                                        // buttons.
                                        actionStackPanel.Height = PageLayout.GetButtonBlockHeight(lItem.actionItems.Count-1, controlHeight, actionStackPanel.Width);
                                        foreach (ActionItem actionItem in lItem.actionItems)
                                        {
                                            if (!actionItem.DefaultAction)
                                            {
                                                Button actionButton = new Button();
                                                actionButton.Click += new RoutedEventHandler(btnAction_Click);
                                                actionButton.Style = submitButtonMouseEnterStyle;
                                                actionButton.Tag = actionItem;
                                                actionButton.Content = actionItem.ActionName;
                                                actionButton.Width = buttonWidth;
                                                actionStackPanel.Children.Add(actionButton);
                                                left += buttonWidth;
                                                actionButton.Margin = new Thickness(left, 0, 0, 0);
                                            }                                            
                                        }
                                        panelAllContent.Children.Add(actionStackPanel);
                                    }
                                    #endregion
                                    #region 创建一个二级分类对象，解决OM显示数据的问题
                                    // Synthesized action for a row tap: it keeps the current
                                    // ActionID, ZID and ActionType, takes the row's ActionParam,
                                    // and is loaded directly by the selection handler.
                                    ActionItem action = new ActionItem();
                                    action.ActionID = _actionItem.ActionID;
                                    action.ZID = _actionItem.ZID;
                                    action.ActionName = "二级分类";
                                    action.ActionParam = lItem.ActionParam;
                                    action.ActionType = _actionItem.ActionType;

                                    
                                    #region 解决问题
                                    _actionItems.Add(action);
                                    #endregion
                                    #endregion

                                    // Tag "L" sends a tap on this row to a fresh page-1 load of
                                    // the synthesized action.
                                    item.Tag="L";
                                    item.Content = panelAllContent;

                                    this.itemList.Items.Add(item);
                                    #endregion

                                }
                            }
                            #endregion
                        }
                        #endregion
                        #region 显示更多

                        // A "more" row is added only when the response has more than one page and
                        // the current page is before the last one.
                        if (listInfo.pageInfo != null && listInfo.pageInfo.TotalPages > 1 && currentPage < listInfo.pageInfo.TotalPages)
                        {
                            // Added only when the pager reports more than one page and a later one
                            // exists, e.g. page 2 of 3 gets the row, page 3 of 3 does not.
                            ListBoxItem item = new ListBoxItem();

                            StackPanel panelContentMore = new StackPanel();
                            panelContentMore.VerticalAlignment = VerticalAlignment.Center;
                            panelContentMore.HorizontalAlignment = HorizontalAlignment.Center;
                            panelContentMore.Height = buttonMoreHeight;

                            Button btnMore = new Button();
                            // The name "more" is how btnAction_Click recognizes this button and
                            // how the selection handler finds it with FindName.
                            btnMore.Name = "more";
                            // The Tag holds the current action, so the button reloads the same
                            // list at the next page.
                            btnMore.Tag = _actionItem;
                            btnMore.Click += new RoutedEventHandler(btnAction_Click);
                            btnMore.Style = submitButtonMouseEnterStyle;
                            btnMore.Content = "更多>>";
                            btnMore.Height = buttonMoreHeight-10;
                            btnMore.Width = this.itemList.Width - 15;
                            panelContentMore.Children.Add(btnMore);
                            item.Content = panelContentMore;
                            // Tag "loading" lets the next bind remove this row and lets the
                            // selection handler treat a tap on it like the button.
                            item.Tag = "loading";
                            this.itemList.Items.Add(item);
                        }

                        #endregion

                        // Clears the selection, so a later tap on any row, including one tapped
                        // before, changes the selection and raises the event again; the handler
                        // ignores index -1.
                        this.itemList.SelectedIndex=-1;
                        // List height is the control height minus the title panel, marginBottom
                        // and 80: with Height 700 and a 60-high title, 700 - 60 - 40 - 80 = 520.
                        this.itemList.Height = this.Height - this.panelTitle.Height-marginBottom-80;
                    }
                    else
                    {
                        #region 显示没有列表内容时的提示信息
                        // The empty-list text is shown only when the reply has no comment; a
                        // failed status shows its ReturnCode, otherwise "列表内容为空！" is shown.
                        if (string.IsNullOrEmpty(listInfo.Comment))
                        {
                            if (listInfo.statusInfo!=null&&listInfo.statusInfo.Status==false)
                            {
                                message = listInfo.statusInfo.ReturnCode;
                            }
                            else
                            {
                                message = "列表内容为空！";
                            }
                            this.blockComment.Text = message;
                            this.blockComment.Height = 60;
                            this.panelTitle.Height = this.blockComment.Height;
                            this.panelTitle.Visibility = Visibility.Visible;
                        }
                        #endregion
                    }
                    // The list replaces the loading panel in both the content and empty cases.
                    this.itemList.Visibility = Visibility.Visible;
                    this._loading.Visibility = Visibility.Collapsed;
                    #endregion
                    #region 根据不同的界面操作显示ApplicationBar
                    // The app bar is shown only when at least one button was added, and the
                    // refresh, page-load, clear and back flags are reset here.
                    if (_appBar!=null&&_appBar.Buttons!=null&&_appBar.Buttons.Count>0)
                    {
                        // The flags are reset only when the bar has buttons, so a later load
                        // records history again and a later bind does not clear unless asked.
                        _appBar.IsVisible = true;
                        this.isRefresh = false;
                        this.isLoading = false;
                        _Clear = false;
                        // The bind of a back step ends back mode, so the next navigation is
                        // recorded again.
                        isBack = false;
                        // With a pivot name set, the navigation list and, once two or more loads
                        // are recorded, the history are written to isolated storage through
                        // WriteNavs.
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
                            if (navApplicationBar!=null&&navApplicationBar.Count>0)
                            {
                                isolatedStorage.WriteNavs(_pivoteName, navApplicationBar);
                            }
                        }
                    }
                    else
                    {
                        // A bar with no buttons is hidden, and the flags keep their values.
                        _appBar.IsVisible = false;
                    }
                    #endregion
                }
                else
                {
                    #region 解析出异常
                    // Parse failure: OK retries the same action from page 1 with a cleared list,
                    // Cancel leaves the error text in the loading panel.
                    MessageBoxResult R1=MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OKCancel);
                    if (R1 == MessageBoxResult.OK)
                    {
                        message = Message.ReturnErrorInfo(-3);
                        currentPage = 1;
                        _Clear = true;
                        ControlShowChange(message);
                        // The retry records history again, because none of the skip flags is set
                        // here.
                        LoadListData(_actionItem); 
                    }
                    else
                    {
                        message = Message.ReturnErrorInfo(2);
                        ControlShowChange(message);
                    }
                    #endregion
                }
                #endregion
            }
            else
            {
                // An empty reply gets the same OK/Cancel choice, with ReturnErrorInfo(-4) as the
                // loading text on retry.
                MessageBoxResult R2=MessageBox.Show(Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OKCancel);
                if (R2 == MessageBoxResult.OK)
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
            #endregion
        }
        /// <summary>
        /// 设置是否返回
        /// </summary>
        public bool IsBack
        {
            // Write-only flags; each stops the next LoadListData from recording history, and the
            // next bind that has app-bar buttons resets it.
            set { isBack = value; }
        }
        /// <summary>
        /// 设置是否刷新
        /// </summary>
        public bool IsRefresh
        {
            // Set by the refresh button before NavActionItem reloads, so the reload is not
            // recorded.
            set { isRefresh = value; }
        }
        /// <summary>
        /// 返回列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void backBarIconButton_Click(object sender,EventArgs e)
        {

            // Every app-bar icon tap first clears the stored action item for this pivot name.
            isolatedStorage.ClearActionItem(_pivoteName);
            ApplicationBarIconButton btnIcon = sender as ApplicationBarIconButton;
            // Buttons are told apart by their Text, so the back button and any list action named
            // "返回" take this path.
            if(string.Equals(btnIcon.Text,"返回"))
            {
                isBack = true;
                // The last entry in backActionItems is the list on screen, so the entry at Count-2
                // is the previous list; the button is offered only while there are two entries.
                ActionItem action = backActionItems[backActionItems.Count - 2];
                // For example, with history [A, B] and B on screen, back takes A, leaves [A] and
                // loads A without adding it again because isBack is set.
                backActionItems.RemoveAt(backActionItems.Count-1);
                ActionResult(action);
            }
            else
            {
                // Refresh marks the reload as not recorded; any other button text is looked up in
                // navActionItems by name.
                if(string.Equals(btnIcon.Text,"刷新"))
                {
                    isRefresh = true;
                }
                NavActionItem(btnIcon.Text);
            }
        }

        /// <summary>
        /// 菜单操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void barMenuItem_Click(object sender, EventArgs e)
        {
            // Menu items are matched by text the same way as icon buttons, without touching the
            // flags or stored items.
            ApplicationBarMenuItem btnIcon = sender as ApplicationBarMenuItem;
            NavActionItem(btnIcon.Text);
        }
        /// <summary>
        /// 关联操作
        /// </summary>
        /// <param name="navName"></param>
        private void NavActionItem(string navName)
        {
            // Runs the first action whose ActionName equals navName exactly; with duplicate names
            // the earlier entry wins, and an unmatched name does nothing.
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
        /// Read and reset in BindContentList; set by every path that starts a fresh list from page
        /// 1.
        /// </summary>
        public bool _Clear
        {
            get { return _clear; }
            set { _clear = value; }
        }
        /// <summary>
        /// 列表选中时引发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void itemList_SelectionChangedEventHandle(object sender, SelectionChangedEventArgs e)
        {

            #region 列表选择
            // Index -1 (after deselection or clearing) and rows without a Tag are ignored.
            if (this.itemList.Items != null && this.itemList.SelectedIndex!=-1 && (this.itemList.Items[this.itemList.SelectedIndex] as ListBoxItem).Tag !=null)
            {
                
                // Tapping the "more" row works like pressing its button: the button text changes
                // to the ReturnErrorInfo(-3) message and the next page is requested.
                if ((this.itemList.Items[this.itemList.SelectedIndex] as ListBoxItem).Tag.ToString().ToLower() == "loading")
                {
                    // FindName searches the row for the button named "more"; the page load happens
                    // even if it is not found.
                    Button btnMore = (this.itemList.Items[this.itemList.SelectedIndex] as ListBoxItem).FindName("more") as Button;
                    if (btnMore != null)
                    {
                        btnMore.Content = Message.ReturnErrorInfo(-3);
                    }
                    
                    // isLoading keeps the page load out of the history, as for the button;
                    // currentPage is increased before the request because LoadListData builds the
                    // URL from it.
                    isLoading = true;
                    currentPage++;
                    LoadListData(_actionItem);
                }
                else if ((this.itemList.Items[this.itemList.SelectedIndex] as ListBoxItem).Tag.ToString().ToLower() == "l")
                {
                    //清空上次操作的内容
                    currentPage = 1;
                    // The category load starts a cleared list on page 1 and hides the app bar
                    // until the new reply rebuilds it.
                    _Clear = true;
                    _appBar.IsVisible = false;
                    message = Message.ReturnErrorInfo(-3);
                    ControlShowChange(message);
                    // The row index selects the synthesized category action stored for this "L"
                    // row; the load records history because no skip flag is set.
                    LoadListData(_actionItems[this.itemList.SelectedIndex]);
                    
                }
                else if ((this.itemList.Items[this.itemList.SelectedIndex] as ListBoxItem).Tag.ToString().ToLower() == "c")
                {
                               
                    // As with "L" rows, the row index is used as the _actionItems index; a "C" row
                    // stores its first DefaultAction, or null when it has none.
                    ActionItem actionItem = _actionItems[this.itemList.SelectedIndex];     
                    // A "C" row without a default action has a null entry, so tapping it does
                    // nothing.
                    if(actionItem !=null)
                    {
                        ActionResult(actionItem);
                    }
                }
            }
            #endregion

          
        }
        public bool IsLoading
        {
            set { isLoading = value; }
        }

        #region 按钮操作
        /// <summary>
        /// 按钮操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAction_Click(object sender, RoutedEventArgs e)
        {
            // Only Buttons are wired to this handler: row action buttons and the "more" button.
            Button btn = (Button)sender;
            
            ActionItem action = new ActionItem();

            // A null Tag leaves an empty new ActionItem; a Tag that is not an ActionItem makes
            // action null.
            if (btn.Tag != null)
            {
                #region 获取tag里的内容
                action = btn.Tag as ActionItem;
                #endregion
            }
            if (string.Equals(btn.Name.ToLower(), "more"))
            {
                #region 获取分页URL
                this.isLoading = true;
                Button btnMore = sender as Button;
                btnMore.Content = Message.ReturnErrorInfo(-3);
                currentPage++;
                // The page number is raised before the request because LoadListData builds the URL
                // from it; isLoading keeps the page out of the history.
                LoadListData(action);
                #endregion
            }
            else
            {
                #region 执行查看操作
                // A null action, from a Tag that is not an ActionItem, is ignored.
                if (action != null)
                {
                    #region 点击事件
                    ActionResult(action);
                    #endregion
                }
                #endregion
            }

        }
        #endregion
        /// <summary>
        /// 操作响应
        /// </summary>
        /// <param name="action"></param>
        private void ActionResult(ActionItem action)
        {
            mainFrame = App.Current.RootVisual as PhoneApplicationFrame;
            if (action != null)
            {
  
                switch (action.ActionType)
                {
                     // loadMore actions replace this list: page 1, cleared rows, hidden app bar,
                     // loading panel, then a recorded load of the new action.
                     case (int)Enums.ActionType.loadMore:
                     {
                        #region 列表操作
                        currentPage = 1;
                        _Clear=true;
                        _appBar.IsVisible=false;
                        message = Message.ReturnErrorInfo(-3);
                        ControlShowChange(message);
                        LoadListData(action);
                        break;
                        #endregion
                     }
                    // confirm actions send an action-result request and do not change the list
                    // until the reply arrives.
                    case (int)Enums.ActionType.confirm:
                    {
                        #region 返回操作结果
                        if (NetConnection.HaveConnection())
                        {
                                _actionResult=action;
                                url= URLList.actionResultURL(action.ZID, action.ActionID, action.SourceID, action.ActionParam);
                                // The shared API object now reports to ActionResult(string); the
                                // next LoadListData points it back at BindContentList.
                                api.APIDelegateProperty=new API.APIDelegate(ActionResult);
                                api.SendRequest(url);
                        }
                        else
                        {
                            MessageBox.Show(Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                        }

                        break;
                        #endregion

                    }
                    default:
                    {
                        #region 页面跳转
                        // Any other ActionType navigates away; Parent is cast directly to ListGrid
                        // for PageFrom, so this control has to sit inside a ListGrid.
                        PageNavigation.PageNavigate(mainFrame.Content as PhoneApplicationPage, action, ((ListGrid)Parent).PageFrom);
                        break;
                        #endregion
                    }
               }
            }
    
        }
        /// <summary>
        /// 结果操作响应代理
        /// </summary>
        /// <param name="strXML"></param>
        private void ActionResult(string strXML)
        {
          
            mainFrame = App.Current.RootVisual as PhoneApplicationFrame;
            if(!string.IsNullOrEmpty(strXML))
            {
                // A null parse result takes the parse-error branch below; a result without
                // statusInfo takes the separate error branch.
                actionResultInfo = LoadXML.ReturnActionResultInfo(strXML);
                if(actionResultInfo!=null)
                {
                    if (actionResultInfo.statusInfo != null)
                    {
                        if (actionResultInfo.statusInfo.Status == true)
                        {
                            // A successful reply with actions navigates once for each returned
                            // action, in order.
                            if (actionResultInfo.actionItems != null && actionResultInfo.actionItems.Count > 0)
                            {
                                foreach (ActionItem action in actionResultInfo.actionItems)
                                {
                                    PageNavigation.PageNavigate(mainFrame.Content as PhoneApplicationPage, action, ((ListGrid)Parent).PageFrom);
                                }
                            }
                            else
                            {
                                MessageBox.Show(actionResultInfo.statusInfo.ReturnCode, applicationName, MessageBoxButton.OK);
                                // A success without follow-up actions shows the ReturnCode; when
                                // the confirmed action's ActionID is 402, the list is also
                                // reloaded from page 1 with cleared rows.
                                if (_actionResult.ActionID == 402)
                                {
                                    currentPage = 1;
                                    _Clear = true;
                                    _appBar.IsVisible = false;
                                    LoadListData(_actionItem);
                                }
                            }
                        }
                        else
                        {
                            #region 返回失败操作内容
                             // A failed status shows its ReturnCode with the ReturnErrorInfo(1)
                             // text; OK re-sends the same confirm action, Cancel leaves the code
                             // in the loading panel.
                             MessageBoxResult R1= MessageBox.Show(actionResultInfo.statusInfo.ReturnCode + Message.ReturnErrorInfo(1), applicationName, MessageBoxButton.OKCancel);
                             if (R1 == MessageBoxResult.OK)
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
                            #endregion
                        }
                    }
                    else
                    {
                        #region 解析异常XML
                        // A reply without status information shows the parse error and, on OK,
                        // reloads the current list from page 1.
                        MessageBoxResult R2= MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OK);
                        if (R2 == MessageBoxResult.OK)
                        {
                            message = Message.ReturnErrorInfo(-4);
                            ControlShowChange(message);
                            currentPage = 1;
                            _Clear = true;
                            _appBar.IsVisible = false;
                            LoadListData(_actionItem); 
                        }
                        else
                        {
                            message = Message.ReturnErrorInfo(2);
                            ControlShowChange(message);
                        }
                        #endregion
                    }
                }
                else
                {
                    #region 解析出异常
                    // A reply that cannot be parsed is handled like one without status: error box,
                    // then on OK a cleared reload of the current list.
                    MessageBoxResult R2= MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OK);
                    if (R2 == MessageBoxResult.OK)
                    {
                        message = Message.ReturnErrorInfo(-4);
                        ControlShowChange(message);
                        currentPage = 1;
                        _Clear = true;
                        _appBar.IsVisible = false;
                        LoadListData(_actionItem); 
                    }
                    else
                    {
                        message = Message.ReturnErrorInfo(2);
                        ControlShowChange(message);
                    }
                    #endregion
                }
            }
            else
            {
                #region 请求异常
                  // An empty reply shows the request error and, on OK, reloads the current list
                  // from page 1; other results leave the ReturnErrorInfo(3) text in the loading
                  // panel.
                  MessageBoxResult R3= MessageBox.Show(Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OK);
                if (R3 == MessageBoxResult.OK)
                {
                    message = Message.ReturnErrorInfo(-4);
                    ControlShowChange(message);
                    currentPage = 1;
                    _Clear = true;
                    _appBar.IsVisible = false;
                    LoadListData(_actionItem); 
                }
                else
                {
                    message = Message.ReturnErrorInfo(3);
                    ControlShowChange(message);
                }
                #endregion
            }
        }
        #endregion
    }
}
