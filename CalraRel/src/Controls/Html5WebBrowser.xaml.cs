/*
 * Hosts a web browser sized to the given dimensions and opens the address held in _webModeInfo.
 * When the page finishes loading, it hides the page's loading indicator. If the mode asks for a
 * tab bar and the app bar has buttons, it also shows the app bar. All three properties must be set
 * before URLNavigate is called and before the load completes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using ZENDENEX.MODEL;

namespace CalraRel.Controls
{
    /// <summary>
    /// HTML5首页(WebMode 1)：打开WebModeInfo.URI
    /// </summary>
    public partial class Html5WebBrowser : UserControl
    {
        public WebModeInfo _webModeInfo { get; set; }
        public ApplicationBar _applicationBar { get; set; }
        public Loading _loading { get; set; }

        public Html5WebBrowser(double width, double height)
        {
            InitializeComponent();
            this.Width = width;
            this.Height = height;
            this.html5WebBrowser.Width = width;
            this.html5WebBrowser.Height = height;
        }

        public void URLNavigate()
        {
            // RelativeOrAbsolute lets the URI be either a full address or a relative one.
            html5WebBrowser.Navigate(new Uri(_webModeInfo.URI, UriKind.RelativeOrAbsolute));
        }

        private void html5WebBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            _loading.Visibility = Visibility.Collapsed;
            // The bar stays hidden whenever it would have no buttons to show.
            if (_webModeInfo.ShowTabbar && _applicationBar.Buttons != null && _applicationBar.Buttons.Count > 0)
            {
                _applicationBar.IsVisible = true;
            }
        }
    }
}
