/*
 * A message overlay: ShowLoading sets the text and makes the control visible, and LoadText shows
 * whatever ErrorMessage holds.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalraRel.Controls
{
    /// <summary>
    /// 加载提示：数据加载时显示提示文字，加载失败时显示错误信息。
    /// 页面用Opacity或Visibility隐藏它。
    /// </summary>
    public partial class Loading : UserControl
    {
        public Loading()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 提示信息，由LoadText显示
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 显示提示信息
        /// </summary>
        /// <param name="message">提示文字(可为空)</param>
        public void ShowLoading(string message)
        {
            loadText.Text = message;
            // Only Visibility is set, so a page that hid the control with Opacity 0 must also
            // raise Opacity, as the login pages do right after calling this.
            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 显示ErrorMessage
        /// </summary>
        public void LoadText()
        {
            ShowLoading(ErrorMessage);
        }
    }
}
