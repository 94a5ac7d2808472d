/*
 * Shows a page of channels fetched from the server, each row with an optional cached icon, the
 * channel name and, when CorpID and SCID are both 0, an add or remove button. A new navigation
 * reads settings from the application resources, shows the loading header and calls
 * LoadChannelList, whose reply arrives in BindChannelList(string), which either fills the list or
 * offers a retry. A button click saves the channel's ZID in the zid field and posts an add or
 * remove request; AddORDelZID later uses that saved zid to find and flip the button. After any
 * successful change, isLoadMainPage makes the back key open the main page with a refresh flag
 * instead of going back.
 */
using Microsoft.Phone.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Media.Imaging;
using ZENDENEX.API.objects;
using ZENDENEX.API.http;
using ZENDENEX.MODEL.Basic;
using ZENDENEX.MODEL;
using ZENDENEX.FUNC;
using CalraRel.Controls.UIControl;
namespace CalraRel
{
    public partial class ChannleManage : PhoneApplicationPage
    {
        PhoneApplicationFrame mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
        string encryptUserInfo = string.Empty;
        ItemInfo itemInfo;
        /// <summary>
        /// Built in code, not XAML, and placed in gridChannelList by the constructor; every
        /// ListBoxItem's Tag holds its Item, which the selection handler passes on.
        /// </summary>
        ListBox channelListLb ;
        /// <summary>
        /// Text shown in the header's loading area; the retry and cancel paths replace it before
        /// calling ControlShowChanage.
        /// </summary>
        string message = Message.ReturnErrorInfo(-9);
        Style titleStyle;
        Style submitButtonMouseEnterStyle;
        string applicationName = string.Empty;
        /// <summary>
        /// Read from application resources on each new navigation; rows only get add or remove
        /// buttons when both are 0.
        /// </summary>
        int CorpID; int SCID;
        /// <summary>
        /// Stays false until an add or remove succeeds, and is never reset on this page instance.
        /// </summary>
        bool isLoadMainPage;

        /// <summary>
        /// Used both in the cache file name and in place of the {0} placeholder of the image URL
        /// template.
        /// </summary>
        string ZIMGSize = "48x48";
        IsolatedStorage isolatedStorage;
        string zimgName = string.Empty;
        string zimgURL = string.Empty;
        /// <summary>
        /// ZID of the last clicked button, kept from button_Click until AddORDelZID so the reply
        /// can find that button again.
        /// </summary>
        string zid = string.Empty;
        StorageKey storageKey;
        public ChannleManage()
        {
            InitializeComponent();
            base.SupportedOrientations = SupportedPageOrientation.Portrait;
            this.Width = Application.Current.Host.Content.ActualWidth;
            this.Height = Application.Current.Host.Content.ActualHeight;
            channelListLb = new ListBox();
            itemInfo = new ItemInfo();
            isolatedStorage = new IsolatedStorage();
            storageKey = new StorageKey();
            titleStyle = Application.Current.Resources["SmallTitleStyle"] as Style;
            submitButtonMouseEnterStyle = Application.Current.Resources["submitButtonMouseEnterStyle"] as Style;
            channelListLb.VerticalAlignment = VerticalAlignment.Top;
            channelListLb.Width = this.Width;
            // The list is made 100 units shorter than the page.
            channelListLb.Height = this.Height -100;
            channelListLb.SelectionChanged += new SelectionChangedEventHandler(channelListLb_SelectionChangedEventHandler);
            gridChannelList.Children.Add(channelListLb);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Only a new navigation loads; coming back to this page keeps the existing list and
            // state.
            if (e.NavigationMode == System.Windows.Navigation.NavigationMode.New)
            {
                CorpID = StringFun.GetQueryInt(Application.Current.Resources["CorpID"]);
                SCID = StringFun.GetQueryInt(Application.Current.Resources["SCID"]);
                applicationName = StringFun.GetQueryStr(Application.Current.Resources["ApplicationName"]);
                // Hides the list and shows the header until BindChannelList(ItemInfo) reverses
                // both opacities.
                ControlShowChanage(message);
                LoadChannelList();
            }
        }
        //控制loading和频道列表的显示
        private void ControlShowChanage(string message)
        {
            header.ShowLoading(message);
            header.Opacity = 1;
            channelListLb.Opacity = 0;
        }

        private void LoadChannelList()
        {
            // Nothing is requested inside the designer, so the page there keeps the loading
            // header.
            if (!System.ComponentModel.DesignerProperties.IsInDesignTool)
            {
                if (NetConnection.HaveConnection())
                {
                    try
                    {
                        API api = new API();
                        // The reply goes to BindChannelList(string) through APIDelegateProperty.
                        api.Url = URLList.ChannelListURL(1, 0, 1, 1, null);
                        api.PostFile();
                        api.APIDelegateProperty = BindChannelList;
                    }
                    catch (Exception ex)
                    {
                        // Only errors raised while building or sending the request land here;
                        // problems in the reply are handled by BindChannelList.
                        MessageBox.Show("错误：" + ex.Message);
                    }
                }
                else
                {
                    MessageBox.Show(Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                   // Offline, the header is left showing the error text with the list hidden, and
                   // there is no automatic retry.
                   ControlShowChanage(Message.ReturnErrorInfo(0));
                }
            }
        }
        /// <summary>
        /// Each of the three failure cases (empty reply, reply without a status, status false)
        /// offers OK or Cancel: OK shows loading again and repeats LoadChannelList, Cancel leaves
        /// the header showing the error text. The list is cleared first so a reload never appends
        /// to old rows.
        /// </summary>
        private void BindChannelList(string strXML)
        {
            channelListLb.Items.Clear();
            if (!string.IsNullOrEmpty(strXML))
            {
                itemInfo = LoadXML.ReturnZIDList(strXML);

                if (itemInfo != null && itemInfo.statusInfo != null)
                {
                    if (itemInfo.statusInfo != null && itemInfo.statusInfo.Status)
                    {
                        BindChannelList(itemInfo);
                    }
                    else
                    {
                        // The server's ReturnCode is put in front of the general error text.
                        MessageBoxResult result = MessageBox.Show(itemInfo.statusInfo.ReturnCode + Message.ReturnErrorInfo(1), applicationName, MessageBoxButton.OKCancel);
                        if (result == MessageBoxResult.OK)
                        {
                            message = Message.ReturnErrorInfo(-2);
                            ControlShowChanage(message);
                            LoadChannelList();
                        }
                        else
                        {
                            message = itemInfo.statusInfo.ReturnCode;
                            ControlShowChanage(message);
                        }
                    }
                }
                else
                {
                    // An unparseable reply, or one without a status, offers the same retry choice.
                    MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        message = Message.ReturnErrorInfo(-2);
                        ControlShowChanage(message);
                        LoadChannelList();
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
                MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    message = Message.ReturnErrorInfo(-2);
                    ControlShowChanage(message);
                    LoadChannelList();
                }
                else
                {
                    message = Message.ReturnErrorInfo(3);
                    ControlShowChanage(message);
                }
            }
        }
        /// <summary>
        /// With no items the header is still hidden, so the page shows an empty list rather than
        /// the loading text.
        /// </summary>
        private void BindChannelList(ItemInfo itemInfo)
        {

            if (itemInfo.items != null && itemInfo.items.Count > 0)
            {
                foreach (Item item in itemInfo.items)
                {
                    ListBoxItem channelLBI = new ListBoxItem();
                    //布局所用的StackPanel
                    StackPanel channelSP = new StackPanel();
                    channelSP.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    //图片
                    if (!string.IsNullOrEmpty(item.ZIMG))
                    {
                        zimgName = string.Empty;
                        zimgURL = string.Empty;
                        // For ZID "12" and ImgVer "3" the file name is "12_348x48.png"; a new
                        // ImgVer gives a new name, so an older cached icon is not read for it.
                        zimgName = item.ZID + "_" + item.ImgVer + ZIMGSize + ".png";
                        // A template such as "img_{0}.png" becomes "img_48x48.png".
                        zimgURL = item.ZIMG.Replace("{0}", ZIMGSize);
                        BitmapImage Zimgsrc = isolatedStorage.ReadZImg(zimgName,true);
                        // On a cache miss the name and URL are handed to WriteZImg, and this time
                        // the image is shown straight from the URL.
                        if (Zimgsrc == null)
                        {
                            isolatedStorage.WriteZImg(zimgName, zimgURL, true);
                            Zimgsrc = new BitmapImage(new Uri(zimgURL, UriKind.RelativeOrAbsolute));
                        }
                       
                        Image channelImg = new Image();
                        channelImg.VerticalAlignment = VerticalAlignment.Center;
                        channelImg.Source = Zimgsrc;
                        channelSP.Children.Add(channelImg);
                    }
                    //频道名称
                    RichTextBox channelNameRTB = PageLayout.GetNewRichTextBox(item.ZName);
                    channelNameRTB.VerticalAlignment = VerticalAlignment.Center;
                    channelNameRTB.Style = titleStyle;
                    channelNameRTB.FontSize = 30;
                    channelSP.Children.Add(channelNameRTB);
                    //频道添加删除按钮
                    if (CorpID == 0 && SCID == 0)
                    {
                        Button channelButton = new Button();
                        // Name carries the ZID for AddORDelZID to match, and Tag "add" or "del"
                        // picks the request in button_Click.
                        channelButton.Name = item.ZID;
                        channelButton.VerticalAlignment = VerticalAlignment.Center;
                        channelButton.Style = submitButtonMouseEnterStyle;
                        channelButton.Margin = new Thickness(150, 0, 0, 0);
                        if (item.IsSelected)
                        {
                            channelButton.Content = "删除";
                            channelButton.Tag = "del";
                        }
                        else
                        {
                            channelButton.Content = "添加";
                            channelButton.Tag = "add";
                        }
                        channelButton.Click += new RoutedEventHandler(button_Click);
                        channelSP.Children.Add(channelButton);
                    }
                    channelLBI.Content = channelSP;
                    channelLBI.Tag = item;
                    channelListLb.Items.Add(channelLBI);
                }
            }
            // The header is hidden and the list shown only once every row has been added.
            header.Opacity = 0;
            channelListLb.Opacity = 1;
        }
        private void button_Click(object sender,RoutedEventArgs e)
        {
            zid = string.Empty;
            Button button = sender as Button;
            // Saved in the field because the reply handler gets only the XML and needs this ZID to
            // locate the button.
            zid = button.Name;
            if (NetConnection.HaveConnection())
            {
                API api = new API();
                // The Tag is compared in lower case, so "add" picks the add request and any other
                // value sends the remove request.
                if (button.Tag.ToString().ToLower() == "add")
                {
                    api.Url = URLList.ChannelAddURL(Parse.ParseInt(zid), 0, 0);
                    api.APIDelegateProperty = AddORDelZID;
                    api.PostFile();
                }
                else
                {
                    api.Url = URLList.ChannelDelURL(Parse.ParseInt(zid));
                    api.APIDelegateProperty = AddORDelZID;
                    api.PostFile();
                }
                
            }
            else
            {
                // With no connection, only a toast appears; no request is sent and the button
                // stays as it was.
                Prompt.ShowToastPrompt(applicationName, Message.ReturnErrorInfo(0));
            }
        }
        protected void channelListLb_SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            // SelectedIndex is -1 when the selection is cleared, and the check keeps the cast
            // below from reading a missing item.
            if (listBox != null && listBox.SelectedIndex != -1)
            {
                mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
                // The tapped row's Item, stored in its Tag by BindChannelList, goes to
                // PageNavigation.ActionNavigate.
                PageNavigation.ActionNavigate(this, (listBox.SelectedItem as ListBoxItem).Tag as Item, @"/ChannelManage.xaml");
            }
        }
        /// <summary>
        /// Handles the reply to both add and remove; success flips only the button whose Name
        /// equals zid, without reloading the list.
        /// </summary>
        private void AddORDelZID(string strXML)
        {
            if (!string.IsNullOrEmpty(strXML))
            {
                ZENDENEX.MODEL.Basic.StatusInfo statusInfo = LoadXML.ReturnStatusInfo(strXML);
                if (statusInfo != null && statusInfo.Status)
                {
                    Prompt.ShowToastPrompt(applicationName, statusInfo.ReturnCode);
                    // Makes the next back key press open the main page with a refresh instead of
                    // going back.
                    isLoadMainPage = true;
                    bool found = false;
                    // The found flag stops the outer loop once the matching button is flipped;
                    // "del" becomes "add" and "add" becomes "del", with labels to match.
                    foreach (UIElement uiel in channelListLb.Items)
                    {
                        ListBoxItem listBoxItem = uiel as ListBoxItem;
                        StackPanel channelSP = listBoxItem.Content as StackPanel;
                        foreach (UIElement child in channelSP.Children)
                        {
                            if (child is Button)
                            {
                                Button bt = child as Button;
                                if (bt.Name == zid)
                                {
                                    if (bt.Tag.ToString().ToLower() == "del")
                                    {
                                        bt.Content = "添加";
                                        bt.Tag = "add";
                                    }
                                    else if (bt.Tag.ToString().ToLower() == "add")
                                    {
                                        bt.Content = "删除";
                                        bt.Tag = "del";
                                    }
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (found) { break; }
                    }
                    //清除缓存文件夹中的图片
                    isolatedStorage.ClearCacheFiles(true);
                }
                else
                {
                    // On failure, OK reloads the whole list so the buttons match the server again;
                    // Cancel leaves the page as it is. An unparseable reply shows the parse error.
                    MessageBoxResult result = MessageBox.Show(statusInfo == null ? Message.ReturnErrorInfo(2) : statusInfo.ReturnCode, applicationName, MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        message = Message.ReturnErrorInfo(-2);
                        ControlShowChanage(message);
                        LoadChannelList();
                    }
                }
            }
            else
            {
                // An empty reply offers a retry; Cancel puts the header back over the list with
                // the error text, hiding rows that were shown before.
                MessageBoxResult result = MessageBox.Show(Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    message = Message.ReturnErrorInfo(-2);
                    ControlShowChanage(message);
                    LoadChannelList();
                }
                else
                {
                    message = Message.ReturnErrorInfo(3);
                    ControlShowChanage(message);
                }
            }
        }
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            if (isLoadMainPage)
            {
                // Navigating forward to the home page with refresh=1 makes it reload, so
                // subscription changes made here show up there; this only happens after at least
                // one add or remove succeeded. The back navigation is cancelled in its place.
                e.Cancel = true;
                base.NavigationService.Navigate(new Uri(@"/MainPage.xaml?refresh=1", UriKind.RelativeOrAbsolute));
            }
        }   
    }
}
