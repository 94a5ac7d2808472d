/*
 * Loads the current action's list from the server page by page and puts each map entry on the map
 * as a pin. Tapping a pin swaps the map for a details panel. Load starts a request whose reply
 * goes to BindMapList, which adds pins and then calls Load again for the next page. Pages are
 * therefore fetched one after another, with currentPage as the shared cursor. _AppBar is optional.
 */
using System;
using System.Device.Location;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Maps;
using Microsoft.Phone.Shell;
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL;
using ZENDENEX.MODEL.Basic;
using CalraRel.Controls.UIControl;
using CalraRel.Converters;

namespace CalraRel.Controls
{
    /// <summary>
    /// 地图列表：列表的地图项(MapListItem)以图钉显示在地图上，点图钉显示详情
    /// </summary>
    public partial class UserMap : UserControl
    {
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public UserMap()
        {
            InitializeComponent();
        }
        #endregion
        #region 属性
        /// <summary>
        /// 应用栏(显示详情时隐藏)
        /// </summary>
        public ApplicationBar _AppBar { get; set; }

        /// <summary>
        /// 所在页面
        /// </summary>
        public PhoneApplicationPage ApplicationPage { get; set; }

        /// <summary>
        /// 是否在选项卡中
        /// </summary>
        public bool IsPivote { get; set; }
        #endregion
        #region 加载列表
        /// <summary>
        /// 加载当前操作(App._ActionItem)的列表，逐页加载
        /// </summary>
        public void Load()
        {
            // Both values are reread for every page, so each request uses whatever App._ActionItem
            // holds at that moment.
            applicationName = StringFun.GetQueryStr(App.Current.Resources["ApplicationName"]);
            actionItem = App._ActionItem;
            try
            {
                if (NetConnection.HaveConnection())
                {
                    API api = new API();
                    // The UIControl value is appended to the action's own parameters, and
                    // currentPage selects the page to fetch.
                    api.Url = URLList.ListURL(actionItem.ActionID, actionItem.SourceID, actionItem.ZID, 0, actionItem.ActionParam + "&UIControl=" + actionItem.UIControl, currentPage);
                    api.APIDelegateProperty = new API.APIDelegate(BindMapList);
                    api.PostFile();
                }
                else
                {
                    // Without a connection no request is made, and the page chain stops here.
                    MessageBox.Show(Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                // Only exceptions thrown while starting the request are caught here, not those
                // raised later in BindMapList.
                MessageBox.Show(ex.Message, applicationName, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// 列表的地图项加为图钉；还有下一页时接着加载
        /// </summary>
        /// <param name="strXML">返回的XML数据</param>
        void BindMapList(string strXML)
        {
            // An empty reply is treated the same as one that cannot be parsed.
            ItemListInfo listInfo = string.IsNullOrEmpty(strXML) ? null : LoadXML.ReturnList(strXML);
            if (listInfo == null || listInfo.statusInfo == null || !listInfo.statusInfo.Status)
            {
                // A reply that carries a status gets its return code followed by message 1; no
                // reply or no status gets message 2.
                string error = listInfo != null && listInfo.statusInfo != null ? listInfo.statusInfo.ReturnCode + Message.ReturnErrorInfo(1) : Message.ReturnErrorInfo(2);
                // OK retries the same page, since currentPage has not changed; Cancel stops
                // further pages and keeps the pins already added.
                if (MessageBox.Show(error, applicationName, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    Load();
                }
                return;
            }
            if (listInfo.cItems != null)
            {
                foreach (CItem cItem in listInfo.cItems)
                {
                    // Only entries whose object has CType 10 and a mapListItem become pins; all
                    // others are skipped.
                    if (cItem.cobject != null && cItem.cobject.CType == 10 && cItem.cobject.mapListItem != null)
                    {
                        AddPushpin(cItem.cobject.mapListItem);
                    }
                }
            }
            // With TotalPages 3 the chain loads pages 1, 2 and 3, then stops because 3 < 3 is
            // false; a missing pageInfo ends the chain after the current page.
            if (listInfo.pageInfo != null && currentPage < listInfo.pageInfo.TotalPages)
            {
                currentPage++;
                Load();
            }
        }
        #endregion
        #region 图钉
        /// <summary>
        /// 在地图上加一个图钉；第一个图钉为地图中心
        /// </summary>
        /// <param name="mapListItem">地图项</param>
        public void AddPushpin(MapListItem mapListItem)
        {
            Pushpin pushpin = new Pushpin();
            pushpin.Content = mapListItem.Title;
            pushpin.Location = new GeoCoordinate(mapListItem.Latitude, mapListItem.Longitude);
            // The converter turns the icon value into the pin's background brush.
            pushpin.Background = (Brush)new PushpinTypeBrushConverter().Convert(mapListItem.Icon, typeof(Brush), null, CultureInfo.CurrentCulture);
            pushpin.Tag = mapListItem;
            pushpin.Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(pushpin_Tap);
            // Only the first pin added, while the map has no children, sets the centre; later pins
            // leave it unchanged.
            if (zendenexMap.Children.Count == 0)
            {
                zendenexMap.Center = pushpin.Location;
            }
            zendenexMap.Children.Add(pushpin);
        }

        /// <summary>
        /// 点图钉显示详情(回退键隐藏)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void pushpin_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            MapListItem mapListItem = (MapListItem)((Pushpin)sender).Tag;
            txtTitle.Text = mapListItem.Title;
            txtAddress.Text = "地址：" + mapListItem.Address;
            txtTelephone.Text = "电话：" + mapListItem.Telephone;
            txtVehicle.Text = "交通：" + mapListItem.Vehicle;
            // The map is collapsed rather than cleared, so its pins remain.
            zendenexMap.Visibility = Visibility.Collapsed;
            scrollDetails.Visibility = Visibility.Visible;
            if (_AppBar != null)
            {
                _AppBar.IsVisible = false;
            }
        }
        #endregion
        #region 定义变量
        private string applicationName = string.Empty;  //项目名称
        private ActionItem actionItem;                   //列表操作
        private int currentPage = 1;                     //当前页
        #endregion
    }
}
