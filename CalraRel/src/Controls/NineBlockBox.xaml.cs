/*
 * Lays out itemInfo's items as a grid of tappable blocks, three per row, each with an optional
 * cached icon and the item's name. Tapping a block navigates to that item's action. After building
 * the grid it hides the page's loading indicator and shows the app bar if it has buttons.
 * itemInfo, _loading and _appBar must be set before LoadChannelList, and ApplicationPage and
 * PageFrom must be set before a tap.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ZENDENEX.API.objects;
using ZENDENEX.MODEL;
using CalraRel.Controls.UIControl;

namespace CalraRel.Controls
{
    /// <summary>
    /// 九宫格：首页以图标方块显示频道，点击打开频道
    /// </summary>
    public partial class NineBlockBox : UserControl
    {
        private IsolatedStorage isolatedStorage = new IsolatedStorage();
        /// <summary>
        /// This size text goes into the cached file name and is also substituted into the icon
        /// address template.
        /// </summary>
        private string ZIMGSize = "48x48";
        private int columns = 3;

        public PhoneApplicationPage ApplicationPage { get; set; }
        public string PageFrom { get; set; }
        public ApplicationBar _appBar { get; set; }
        public ItemInfo itemInfo { get; set; }
        public Loading _loading { get; set; }
        public string applicationName { get; set; }

        public NineBlockBox(double width, double height)
        {
            InitializeComponent();
            this.Width = width;
            this.Height = height;
        }

        #region "加载频道"

        /// <summary>
        /// 每个频道一个方块(图标和名称)，每行三个
        /// </summary>
        public void LoadChannelList()
        {
            // With no items no rows or columns are created, but the indicator and app bar below
            // are still updated.
            if (itemInfo.items != null && itemInfo.items.Count > 0)
            {
                for (int i = 0; i < columns; i++)
                {
                    LayoutRoot.ColumnDefinitions.Add(new ColumnDefinition());
                }
                for (int i = 0; i < itemInfo.items.Count; i++)
                {
                    // A new auto-height row starts at every third item; 7 items start rows at 0, 3
                    // and 6, giving three rows, and item 4 lands in row 1, column 1.
                    if (i % columns == 0)
                    {
                        LayoutRoot.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    }
                    StackPanel block = GetBlock(itemInfo.items[i]);
                    Grid.SetRow(block, i / columns);
                    Grid.SetColumn(block, i % columns);
                    LayoutRoot.Children.Add(block);
                }
            }
            _loading.Visibility = Visibility.Collapsed;
            if (_appBar.Buttons != null && _appBar.Buttons.Count > 0)
            {
                _appBar.IsVisible = true;
            }
        }

        private StackPanel GetBlock(Item item)
        {
            StackPanel block = new StackPanel();
            block.Tag = item;
            block.Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(block_Tap);
            //图标
            if (!string.IsNullOrEmpty(item.ZIMG))
            {
                // Putting ImgVer in the name gives a new image version a new file; ZID "12" with
                // ImgVer "3" gives "12_348x48.png".
                string zimgName = item.ZID + "_" + item.ImgVer + ZIMGSize + ".png";
                string zimgURL = item.ZIMG.Replace("{0}", ZIMGSize);
                BitmapImage zimgSrc = isolatedStorage.ReadZImg(zimgName, true);
                // On a cache miss the image is written to storage and, this time, shown straight
                // from its address.
                if (zimgSrc == null)
                {
                    isolatedStorage.WriteZImg(zimgName, zimgURL, true);
                    zimgSrc = new BitmapImage(new Uri(zimgURL, UriKind.RelativeOrAbsolute));
                }
                Image zimg = new Image();
                zimg.HorizontalAlignment = HorizontalAlignment.Center;
                zimg.Source = zimgSrc;
                block.Children.Add(zimg);
            }
            //频道名称
            TextBlock zname = new TextBlock();
            zname.Text = item.ZName;
            zname.HorizontalAlignment = HorizontalAlignment.Center;
            block.Children.Add(zname);
            return block;
        }

        private void block_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The item comes from the block's Tag, which GetBlock sets.
            Item item = (sender as StackPanel).Tag as Item;
            // An item with no ationItems does nothing when tapped.
            if (item != null && item.ationItems != null)
            {
                PageNavigation.ActionNavigate(ApplicationPage, item, PageFrom);
            }
        }

        #endregion
    }
}
