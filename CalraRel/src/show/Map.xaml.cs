/*
 * Shows a map that either pins one place taken from the query string or loads a full list, leaving
 * both to the userMap control, which first receives this page and its application bar. On a fresh
 * navigation the lat key chooses the path. The back key first closes userMap's details view and
 * leaves the page only when that view is hidden.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL;

namespace CalraRel.show
{
    /// <summary>
    /// 地图：地图列表(ActionType 1，UIControl 10)的各项，或地图操作(ActionType 16)的一个地点
    /// </summary>
    public partial class Map : PhoneApplicationPage
    {
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public Map()
        {
            InitializeComponent();
            appBar = new ApplicationBar();
            this.ApplicationBar = appBar;
        }
        #endregion
        #region 重写该页的方法
        /// <summary>
        /// 地图操作的SourceID带有地点(&amp;lat=…&amp;lng=…&amp;title=…)；否则加载列表
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Returning to the page (Back) skips this block, so the pins already on the map stay
            // as they were.
            if (e.NavigationMode == NavigationMode.New)
            {
                userMap._AppBar = appBar;
                userMap.ApplicationPage = this;
                if (NavigationContext.QueryString.ContainsKey("lat"))
                {
                    MapListItem mapListItem = new MapListItem();
                    // A missing title gives an empty string and a missing or unreadable lng gives
                    // 0; for lat=31.2&lng=121.5 the pin sits at 31.2, 121.5. Numbers are read with
                    // the invariant culture, so a comma decimal such as 31,2 gives 0.
                    mapListItem.Title = StringFun.GetQueryStr(NavigationContext.QueryString.ContainsKey("title") ? NavigationContext.QueryString["title"] : null);
                    mapListItem.Latitude = StringFun.GetQueryDouble(NavigationContext.QueryString["lat"]);
                    mapListItem.Longitude = StringFun.GetQueryDouble(NavigationContext.QueryString.ContainsKey("lng") ? NavigationContext.QueryString["lng"] : null);
                    userMap.AddPushpin(mapListItem);
                }
                else
                {
                    userMap.Load();
                }
            }
        }

        /// <summary>
        /// 显示详情时，回退键回到地图
        /// </summary>
        /// <param name="e"></param>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            if (userMap.scrollDetails.Visibility == Visibility.Visible)
            {
                appBar.IsVisible = true;
                userMap.scrollDetails.Visibility = Visibility.Collapsed;
                userMap.zendenexMap.Visibility = Visibility.Visible;
                // Cancelling keeps the page open; with the details hidden, the back key navigates
                // away as usual.
                e.Cancel = true;
            }
        }
        #endregion
        #region 定义变量
        private ApplicationBar appBar;  //应用栏
        #endregion
    }
}
