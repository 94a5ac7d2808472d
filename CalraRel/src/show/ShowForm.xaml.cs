/*
 * Hosts a Form control sized to the page and loads a form for an action item. That item is
 * App._ActionItem as captured by the constructor, or App._RefreshActionItem after a true refresh
 * query value. A new navigation hides the app bar, shows a loading message in the header and then
 * calls LoadForm; going back to the page reloads nothing.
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
    /// 表单页：承载Controls.Form
    /// </summary>
    public partial class ShowForm : PhoneApplicationPage
    {
        private ActionItem actionItem;
        private ApplicationBar appBar;
        private Form form;
        private bool refresh;

        public ShowForm()
        {
            InitializeComponent();

            SupportedOrientations = SupportedPageOrientation.Portrait;
            this.Width = App.Current.Host.Content.ActualWidth;
            this.Height = App.Current.Host.Content.ActualHeight;

            // Taken once at construction, so a later change of App._ActionItem does not reach this
            // page.
            actionItem = App._ActionItem;

            appBar = new ApplicationBar();
            this.ApplicationBar = appBar;
            appBar.Opacity = CalraRel.Controls.UIControl.Function.ReturnApplicationOpacity("half");
        }

        /// <summary>
        /// 加载表单
        /// </summary>
        private void LoadForm()
        {
            this.form = new Form(Width, Height);
            this.form.ApplicationPage = this;
            this.form.PageFrom = "/show/ShowForm.xaml";
            if (refresh)
            {
                this.form._actionItem = App._RefreshActionItem;
            }
            else
            {
                this.form._actionItem = this.actionItem;
            }
            this.form._loading = this.header;
            this.form._appBar = this.appBar;
            // Data loading starts before the form joins the visual tree, with the header and app
            // bar already assigned.
            this.form.LoadFormData();
            this.Main.Children.Add(this.form);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            refresh = false;
            base.OnNavigatedTo(e);
            if (e.NavigationMode == System.Windows.Navigation.NavigationMode.New)
            {
                // refresh=1 or refresh=true selects the refresh item. Any other value keeps the
                // normal one, yet still drops two back entries below.
                if (NavigationContext.QueryString.Keys.Count > 0 && NavigationContext.QueryString.Keys.Contains("refresh"))
                {
                    refresh = StringFun.GetQueryBool(NavigationContext.QueryString["refresh"]);
                    this.NavigationService.RemoveBackEntry();
                    this.NavigationService.RemoveBackEntry();
                }
                appBar.IsVisible = false;
                header.ShowLoading(Controls.UIControl.Message.ReturnErrorInfo(-5));
                this.LoadForm();
            }
        }
    }
}
