/*
 * Shows a web page in a WebBrowser and covers it with a Loading overlay while a page loads. The
 * constructor sizes the control and the browser alike, then starts with the overlay visible and
 * the browser collapsed. LoadOrgWeb turns on scripting and sets the source. Each navigation then
 * raises Navigating, which brings the overlay back, and LoadCompleted, which swaps the browser
 * back into view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using ZENDENEX.MODEL.Basic;
using ZENDENEX.API;
using ZENDENEX.FUNC;

namespace CalraRel.Controls
{
    /// <summary>
    /// 显示附件内容的控件
    /// </summary>
    public partial class ShowOrg : UserControl
    {
        //网络请求参数
        private ActionItem _actionItem;
        private string url=string.Empty;
        private Loading _loading;
        
        private IsolatedStorage isolatedStorage = new IsolatedStorage();


        /// <summary>
        /// 附件内容显示，构造函数
        /// </summary>
        /// <param name="width">WebBrowser显示区域宽度</param>
        /// <param name="height">WebBrowser显示区域高度</param>
        public ShowOrg(double width, double height)
        {
            InitializeComponent();
            //设置大小
            this.Width = width;
            this.Height = height;
            //加载将要显示的控件大小
            this.wbOriginal.Width = this.Width;
            this.wbOriginal.Height = this.Height;
            //显示加载界面
            _loading = new Loading();
            // The overlay stays in ContentPanel for the control's lifetime and is only shown or
            // hidden, never removed.
            this.ContentPanel.Children.Add(_loading);
            _loading.Visibility = Visibility.Visible;
            this.wbOriginal.Visibility = Visibility.Collapsed;

        }

        //调用网络请求
        public void LoadOrgWeb(string sourceID)
        {
              wbOriginal.IsScriptEnabled = true;
              // RelativeOrAbsolute accepts either a full address or a relative one, and a null
              // sourceID throws from the Uri constructor.
              wbOriginal.Source = new Uri(sourceID, UriKind.RelativeOrAbsolute);    
        }

       #region 网络请求成功或者失败相应操作处理函数
        private void wbOriginal_Navigating(object sender, NavigatingEventArgs e)
        {
            _loading.Visibility = Visibility.Visible;
            // The message text for code -7 is set before LoadText is called on the overlay.
            _loading.ErrorMessage = CalraRel.Controls.UIControl.Message.ReturnErrorInfo(-7);
            _loading.LoadText();
            this.wbOriginal.Visibility = Visibility.Collapsed;
        }

        private void wbOriginal_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            _loading.Visibility = Visibility.Collapsed;
            this.wbOriginal.Visibility = Visibility.Visible;
        }

        #endregion
        
     } 
}
