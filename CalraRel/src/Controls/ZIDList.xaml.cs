/*
 * Fills a Windows Phone list box with one row per item in an ItemInfo and navigates from the
 * current page when a row is picked. The constructor stores the item data, app bar and name style.
 * LoadZIDList then builds each row from an image and a styled name, keeps the item in the row's
 * Tag, and shows the app bar if it has buttons. The selection handler reads the item back from
 * that Tag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using ZENDENEX.MODEL;

using System.Windows.Media.Imaging;
using ZENDENEX.FUNC;
using System.Runtime.Serialization.Json;
using ZENDENEX.API;
using CalraRel.Controls.UIControl;


namespace CalraRel.Controls
{
    public partial class ZIDList : UserControl
    {
        private Style znameListStyle;

        private IsolatedStorage isolatedStorage = new IsolatedStorage();
        private PhoneApplicationFrame mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;

        ZENDENEX.MODEL.ItemInfo itemInfo = new ZENDENEX.MODEL.ItemInfo();
        private Microsoft.Phone.Shell.ApplicationBar _appBar;

        public ZIDList(Microsoft.Phone.Shell.ApplicationBar appBar, ZENDENEX.MODEL.ItemInfo _itemInfo)
        {
            InitializeComponent();

            itemInfo = _itemInfo;

            this.Width = Application.Current.Host.Content.ActualWidth;
            this.Height = Application.Current.Host.Content.ActualHeight;

            _appBar = appBar;

            znameListStyle = Application.Current.Resources["ZNameListStyle"] as Style;

            channelList.Width = this.Width;
            // Leaves 200 pixels of the host height outside the list.
            channelList.Height = this.Height - 200;
        }

        public void LoadZIDList()
        {
            // With no ItemInfo, no rows are added and the app bar keeps its visibility.
            if (itemInfo != null)
            {

                double imgSize = 96;

                foreach (ZENDENEX.MODEL.Item item in itemInfo.items)
                {


                    ListBoxItem itemBox = new ListBoxItem();
                    StackPanel itemPanel = new StackPanel();
                    itemPanel.Orientation = Orientation.Horizontal;

                    Image imgZIMG = new Image();
                    // The URL's "{0}" placeholder becomes the pixel size, so 96 gives "96x96".
                    imgZIMG.Source = new BitmapImage(new Uri(item.ZIMG.Replace("{0}", imgSize + "x" + imgSize), UriKind.Absolute));
                    itemPanel.Children.Add(imgZIMG);
                    TextBlock tbkZName = new TextBlock();

                    tbkZName.Style = this.znameListStyle;
                    tbkZName.Text = item.ZName;
                    itemPanel.Children.Add(tbkZName);
                    itemBox.Content = itemPanel;
                    // The selection handler recovers the item from this Tag.
                    itemBox.Tag = item;

                    channelList.Items.Add(itemBox);

                }
                // The app bar is shown only when it has at least one button.
                if (_appBar.Buttons != null && _appBar.Buttons.Count > 0)
                {
                    _appBar.IsVisible = true;
                }
            }
        }



        private void channelList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The root frame is read again on each selection rather than relying on the stored
            // field.
            mainFrame = Application.Current.RootVisual as PhoneApplicationFrame;
            // An index of -1 means nothing is selected, so nothing happens.
            if (this.channelList.SelectedIndex != -1)
            {
                Item item = (((sender as ListBox).Items[this.channelList.SelectedIndex] as ListBoxItem)).Tag as Item;
                // Navigation happens only for items with at least one ationItems entry, and the
                // current page's source path is passed along.
                if (item != null && item.ationItems != null && item.ationItems.Count > 0)
                {
                    PageNavigation.ActionNavigate(mainFrame.Content as PhoneApplicationPage, item, mainFrame.CurrentSource.OriginalString);
                }
            }

        }
    }
}
