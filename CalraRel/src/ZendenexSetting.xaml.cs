/*
 * Settings page that shows its content through a ListGrid. On a new navigation it hides the app
 * bar, shows a loading message in header and builds the list. A refresh query argument swaps the
 * fixed settings action for App._RefreshActionItem and drops two pages from the back stack.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using CalraRel.Controls;
using CalraRel.Controls.UIControl;
using CalraRel.Model;
using ZENDENEX.API.objects;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL.Basic;

namespace CalraRel
{
    public partial class ZendenexSetting : PhoneApplicationPage
    {
        private string pagepath = "/ZendenexSetting.xaml";
        private IsolatedStorage isolatedStorage;
        private ApplicationBar appBar;
        private ListGrid listGrid;
        /// <summary>
        /// Reset on every OnNavigatedTo; true only when the query string has a refresh value that
        /// StringFun.GetQueryBool reads as true.
        /// </summary>
        private bool refresh;
        public ZendenexSetting()
        {
            InitializeComponent();
            SupportedOrientations = SupportedPageOrientation.Portrait;
            this.Width = Application.Current.Host.Content.ActualWidth;
            this.Height = Application.Current.Host.Content.ActualHeight;
            isolatedStorage = new IsolatedStorage();
            appBar = new ApplicationBar();
            this.ApplicationBar = appBar;
            appBar.Opacity = Controls.UIControl.Function.ReturnApplicationOpacity("half");
        }
        /// <summary>
        /// Builds a new ListGrid sized to the page, gives it the page, app bar and loading header,
        /// starts its load and adds it to Main; each call adds another grid.
        /// </summary>
        private void LoadList()
        {
            // The default action is a list-control fetch with ID 700, titled with the
            // ApplicationName resource followed by 设置.
            ActionItem actionItem = new ActionItem();
            actionItem.ActionID = 700;
            actionItem.ActionType = (int)enumActionType.获取;
            actionItem.UIControl = (int)enumUIControl.列表控件;
            actionItem.ActionName = StringFun.GetQueryStr(App.Current.Resources["ApplicationName"]) + "设置";
            listGrid = new ListGrid(this.Width, this.Height);
            listGrid.ApplicationPage = this;
            listGrid.PageFrom = pagepath;
            if (refresh)
            {
                listGrid._actionItem = App._RefreshActionItem;
            }
            else
            {
                listGrid._actionItem = actionItem;
            }
            listGrid._loading = header;
            listGrid._AppBar = appBar;
            listGrid.LoadList();
            Main.Children.Add(listGrid);
        }
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            refresh = false;
            base.OnNavigatedTo(e);
            if (e.NavigationMode == NavigationMode.New)
            {
                if (this.NavigationContext.QueryString.Keys.Count > 0 && this.NavigationContext.QueryString.Keys.Contains("refresh"))
                {
                    refresh = StringFun.GetQueryBool(this.NavigationContext.QueryString["refresh"]);
                    // Removes the two newest back-stack entries, so Back from the refreshed page
                    // skips those pages.
                    for (int i = 0; i < 2; i++)
                    {
                        this.NavigationService.RemoveBackEntry();
                    }
                }
                // The bar stays hidden while the list loads; the ListGrid receives it as _AppBar.
                appBar.IsVisible = false;
                header.ShowLoading(Controls.UIControl.Message.ReturnErrorInfo(-3));
                LoadList();
            }
        }
    }
}
