/*
 * Picks a list control from the action item's UIControl number and sizes it to this grid. It hands
 * the control the app bar and an optional pivot name, adds it as a child and starts it loading the
 * action item. Afterwards it hides the page's loading indicator. _actionItem must be set before
 * LoadList runs, and each call adds a further child without removing earlier ones.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ZENDENEX.MODEL.Basic;

namespace CalraRel.Controls
{
    /// <summary>
    /// 列表容器：按ActionItem的UIControl选用列表控件(1…5为ListUIOne…ListUIFive，其余为List)，加载列表
    /// </summary>
    public class ListGrid : Grid
    {
        #region 属性
        /// <summary>
        /// 所在页面
        /// </summary>
        public PhoneApplicationPage ApplicationPage { get; set; }

        /// <summary>
        /// 来源页面，列表控件跳转时传给目标页面
        /// </summary>
        public string PageFrom { get; set; }

        /// <summary>
        /// 要显示的列表
        /// </summary>
        public ActionItem _actionItem { get; set; }

        /// <summary>
        /// 页面的加载提示，列表控件显示自己的加载提示后隐藏
        /// </summary>
        public Loading _loading { get; set; }

        /// <summary>
        /// 页面的应用栏，交给列表控件
        /// </summary>
        public ApplicationBar _AppBar { get; set; }

        /// <summary>
        /// 是否在选项卡中：列表控件以选项卡名保存导航
        /// </summary>
        public bool IsPivote { get; set; }
        #endregion

        #region 列表入口
        /// <summary>
        /// Only the size is set here; LoadList reads the properties later, so they must be assigned
        /// between construction and that call.
        /// </summary>
        public ListGrid(double width, double height)
        {
            this.Width = width;
            this.Height = height;
        }
        #endregion

        #region 加载列表
        /// <summary>
        /// 加载列表
        /// </summary>
        public void LoadList()
        {
            // Outside a pivot the name is empty; an item named "News" passes "News" only when
            // IsPivote is true.
            string pivoteName = IsPivote ? _actionItem.ActionName : string.Empty;
            // Values 1 to 5 select the numbered controls; any other value, including 0, falls
            // through to the default List.
            switch (_actionItem.UIControl)
            {
                case 1:
                    ListUIOne listUIOne = new ListUIOne(Width, Height);
                    listUIOne._AppBar = _AppBar;
                    listUIOne._PivoteName = pivoteName;
                    // Each control is added to the visual tree before its data load starts.
                    this.Children.Add(listUIOne);
                    listUIOne.LoadListData(_actionItem);
                    break;
                case 2:
                    ListUITwo listUITwo = new ListUITwo(Width, Height);
                    listUITwo._AppBar = _AppBar;
                    listUITwo._PivoteName = pivoteName;
                    this.Children.Add(listUITwo);
                    listUITwo.LoadListData(_actionItem);
                    break;
                case 3:
                    ListUIThree listUIThree = new ListUIThree(Width, Height);
                    listUIThree._AppBar = _AppBar;
                    listUIThree._PivoteName = pivoteName;
                    this.Children.Add(listUIThree);
                    listUIThree.LoadListData(_actionItem);
                    break;
                case 4:
                    ListUIFour listUIFour = new ListUIFour(Width, Height);
                    listUIFour._AppBar = _AppBar;
                    listUIFour._PivoteName = pivoteName;
                    this.Children.Add(listUIFour);
                    listUIFour.LoadListData(_actionItem);
                    break;
                case 5:
                    // Case 5 and the default pass a third constructor argument of 0, which the
                    // other cases do not take.
                    ListUIFive listUIFive = new ListUIFive(Width, Height, 0);
                    listUIFive._AppBar = _AppBar;
                    listUIFive._PivoteName = pivoteName;
                    this.Children.Add(listUIFive);
                    listUIFive.LoadListData(_actionItem);
                    break;
                default:
                    List list = new List(Width, Height, 0);
                    list._AppBar = _AppBar;
                    list._PivoteName = pivoteName;
                    this.Children.Add(list);
                    list.LoadListData(_actionItem);
                    break;
            }
            // The indicator is hidden once the list control has been created and asked to load,
            // not when its data arrives; a null _loading is skipped.
            if (null != _loading)
            {
                _loading.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
