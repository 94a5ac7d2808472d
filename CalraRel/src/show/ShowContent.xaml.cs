/*
 * Hosts a Show control that fills the page and loads content for an action item. That item is
 * App._ActionItem as read when the page is built, or App._RefreshActionItem when the query carries
 * a true refresh value. Only a new navigation loads anything: the app bar is hidden, the header
 * shows a loading message, and then LoadContent builds the control.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Linq;
using System.Windows;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL.Basic;
using CalraRel.Controls;

namespace CalraRel.show
{
    /// <summary>
    /// 内容展示页：承载Controls.Show
    /// </summary>
    public partial class ShowContent : PhoneApplicationPage
    {
        private ActionItem actionItem;
        private ApplicationBar appBar;
        private Show show;
        private bool refresh;

        public ShowContent()
        {
            InitializeComponent();

            SupportedOrientations = SupportedPageOrientation.Portrait;
            this.Width = App.Current.Host.Content.ActualWidth;
            this.Height = App.Current.Host.Content.ActualHeight;

            // Read once here, so the page keeps the item that was current when it was created.
            actionItem = App._ActionItem;

            appBar = new ApplicationBar();
            this.ApplicationBar = appBar;
            appBar.Opacity = CalraRel.Controls.UIControl.Function.ReturnApplicationOpacity("half");
        }

        /// <summary>
        /// 加载内容
        /// </summary>
        private void LoadContent()
        {
            this.show = new Show(Width, Height);
            this.show.ApplicationPage = this;
            this.show.PageFrom = "/show/ShowContent.xaml";
            if (refresh)
            {
                this.show._actionItem = App._RefreshActionItem;
            }
            else
            {
                this.show._actionItem = this.actionItem;
            }
            // The header and app bar are handed over before LoadContentData is called.
            this.show._loading = this.header;
            this.show._AppBar = this.appBar;
            this.show.LoadContentData();
            this.Main.Children.Add(this.show);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Reset on every navigation, so a refresh flag from an earlier visit never carries
            // over.
            refresh = false;
            base.OnNavigatedTo(e);
            if (e.NavigationMode == System.Windows.Navigation.NavigationMode.New)
            {
                if (NavigationContext.QueryString.Keys.Count > 0 && NavigationContext.QueryString.Keys.Contains("refresh"))
                {
                    refresh = StringFun.GetQueryBool(NavigationContext.QueryString["refresh"]);
                    // Two back entries are removed whenever the refresh key is present, even for
                    // refresh=0. As a result, the back key skips the two pages that were newest on
                    // the back stack.
                    this.NavigationService.RemoveBackEntry();
                    this.NavigationService.RemoveBackEntry();
                }
                appBar.IsVisible = false;
                header.ShowLoading(Controls.UIControl.Message.ReturnErrorInfo(-7));
                this.LoadContent();
            }
        }
    }
}
