/*
 * A portrait page that shows one list. Its constructor sizes the page to the host content and
 * attaches a half-opacity application bar. On Loaded, if Main is still empty, it hides that bar,
 * puts a loading message in header and calls LoadDataList. LoadDataList builds a fixed ActionItem
 * and hands it, with the page, header and bar, to a ListGrid, which loads the list and is then
 * placed in Main.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ZENDENEX.MODEL.Basic;
using CalraRel.Controls;
using CalraRel.Model;

namespace CalraRel
{
    public partial class MangeZendenex : PhoneApplicationPage
    {
        private ApplicationBar appBar;
        private ListGrid listGrid;
        public MangeZendenex()
        {
            InitializeComponent();

            SupportedOrientations = SupportedPageOrientation.Portrait;
            // The host's actual size is copied here because LoadDataList later passes Width and
            // Height to the ListGrid constructor.
            this.Width = App.Current.Host.Content.ActualWidth;
            this.Height = App.Current.Host.Content.ActualHeight;

            appBar = new ApplicationBar();
            this.ApplicationBar = appBar;
            appBar.Opacity = CalraRel.Controls.UIControl.Function.ReturnApplicationOpacity("half");
        }

        private void LoadDataList()
        {
            ActionItem actionItem = new ActionItem();
            // The ID and enum values are set as fixed constants and handed to the grid unchanged.
            actionItem.ActionID = 400;
            actionItem.ActionType = (int)enumActionType.获取;
            actionItem.ActionName = "管理追";
            actionItem.UIControl = (int)enumUIControl.列表控件;

            this.listGrid = new ListGrid(Width, Height);
            this.listGrid.ApplicationPage = this;
            this.listGrid.PageFrom = "/MangeZendenex.xaml";
            this.listGrid._actionItem = actionItem;
            this.listGrid._loading = this.header;
            this.listGrid._AppBar = this.appBar;
            // The grid is added to Main right after LoadList, so Main is no longer empty and a
            // repeated Loaded does not build a second grid.
            this.listGrid.LoadList();
            this.Main.Children.Add(this.listGrid);
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // Back navigation keeps the base behaviour.
            base.OnBackKeyPress(e);
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, so loading only starts while Main holds no list yet.
            if (this.Main.Children == null || this.Main.Children.Count == 0)
            {
                // The bar is hidden before loading starts and this page never shows it again
                // itself.
                appBar.IsVisible = false;
                header.ShowLoading(Controls.UIControl.Message.ReturnErrorInfo(-3));
                this.LoadDataList();
            }
        }
    }
}
