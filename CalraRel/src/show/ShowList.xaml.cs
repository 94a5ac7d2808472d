/*
 * A portrait page that shows a list through a ListGrid, plus an overlay of bgMain, imagePanel,
 * showImage and showImageBorder for a single picture. Only a New navigation builds the list. It
 * uses App._ActionItem, or App._RefreshActionItem when the query carries a true refresh value.
 * While the overlay is visible, the back key or a tap on imagePanel closes it and shows the
 * application bar again. Tapping showImageBorder opens ShowImage with the picture address in the
 * query.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL.Basic;
using CalraRel.Controls;
using CalraRel.Model;

namespace CalraRel.show
{
    public partial class ShowList : PhoneApplicationPage
    {
        /// <summary>
        /// The value is read from App._ActionItem once, in the constructor, so it is whatever that
        /// static held when the page was created.
        /// </summary>
        private ActionItem actionItem;
        private ApplicationBar appBar;
        private ListGrid listGrid;
        /// <summary>
        /// This is reset on every OnNavigatedTo and decides which action item LoadList gives the
        /// grid.
        /// </summary>
        private bool refresh;
        public ShowList()
        {
            InitializeComponent();

            SupportedOrientations = SupportedPageOrientation.Portrait;
            this.Width = App.Current.Host.Content.ActualWidth;
            this.Height = App.Current.Host.Content.ActualHeight;

            actionItem = App._ActionItem;

            appBar = new ApplicationBar();
            this.ApplicationBar = appBar;
            appBar.Opacity = CalraRel.Controls.UIControl.Function.ReturnApplicationOpacity("half");
        }
        private void LoadList()
        {
            this.listGrid = new ListGrid(Width, Height);
            this.listGrid.ApplicationPage = this;
            this.listGrid.PageFrom = "/show/ShowList.xaml";
            if (refresh)
            {
                this.listGrid._actionItem = App._RefreshActionItem;
            }
            else
            {
                this.listGrid._actionItem = this.actionItem;
            }
            this.listGrid._loading = this.header;
            this.listGrid._AppBar = this.appBar;
            this.listGrid.LoadList();
            this.Main.Children.Add(this.listGrid);
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            // If the overlay is open, back closes it and sets e.Cancel so the page stays;
            // otherwise back navigation proceeds as usual.
            if (bgMain.Visibility == Visibility.Visible)
            {
                ApplicationBar.IsVisible = true;
                bgMain.Visibility = Visibility.Collapsed;
                imagePanel.Visibility = Visibility.Collapsed;
                e.Cancel = true;
            }
        }
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            refresh = false;
            base.OnNavigatedTo(e);
            // Returning to this page by Back skips this block, so the existing grid and sizes stay
            // and no second ListGrid lands in Main.
            if (e.NavigationMode == System.Windows.Navigation.NavigationMode.New)
            {
                if (NavigationContext.QueryString.Keys.Count > 0 && NavigationContext.QueryString.Keys.Contains("refresh"))
                {
                    refresh = StringFun.GetQueryBool(NavigationContext.QueryString["refresh"]);
                    // Whenever the refresh key is present, even with a false value, the two
                    // entries below this page are dropped, so back from here skips them.
                    this.NavigationService.RemoveBackEntry();
                    this.NavigationService.RemoveBackEntry();
                }
                appBar.IsVisible = false;
                header.ShowLoading(Controls.UIControl.Message.ReturnErrorInfo(-3));
                this.LoadList();
                // The overlay parts are sized to the full page up front, even while they are
                // collapsed.
                bgMain.Width = this.Width;
                bgMain.Height = this.Height;
                imagePanel.Width = bgMain.Width;
                imagePanel.Height = bgMain.Height;
                showImage.Width = Width * 2 / 3.0;
                showImage.Height = Height * 2 / 3.0;
                // The top margin centres the image and its border vertically. For an 800-high page
                // with a 60-high border, showImage is about 533.33 high, giving (800 - 593.33) / 2
                // ≈ 103.33.
                showImage.Margin = new Thickness(0, (imagePanel.Height - (showImage.Height + showImageBorder.Height)) / 2.0, 0, 0);
            }
        }

        private void showImageBorder_Tap(object sender, RoutedEventArgs e)
        {
            // The button's Tag carries the picture address, passed on escaped as the url query value.
            this.NavigationService.Navigate(new Uri("/show/ShowImage.xaml?url=" + Uri.EscapeDataString((sender as Button).Tag.ToString()), UriKind.Relative));
        }

        private void imagePanel_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // This has the same effect as the back key while the overlay is open, but there is no
            // navigation to cancel.
            ApplicationBar.IsVisible = true;
            bgMain.Visibility = Visibility.Collapsed;
            imagePanel.Visibility = Visibility.Collapsed;
        }
    }
}
