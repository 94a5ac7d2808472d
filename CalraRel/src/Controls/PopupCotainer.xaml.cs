/*
 * Shows content as an overlay by adding itself to the page's root panel, and removes itself on
 * Close or when the back key is pressed. The page's Content must be a Panel.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace CalraRel.Controls
{
    /// <summary>
    /// 弹出层：在页面上显示给定的内容，返回键或PopupManager.CloseMeAsPopup关闭
    /// </summary>
    public partial class PopupCotainer : UserControl
    {
        private PhoneApplicationPage page;

        public PopupCotainer(PhoneApplicationPage page)
        {
            InitializeComponent();
            this.page = page;
        }

        /// <summary>
        /// 显示弹出内容(放在第三层Grid中)
        /// </summary>
        public void Show(UIElement content)
        {
            ContentPanel.Children.Add(content);
            (page.Content as Panel).Children.Add(this);
            page.BackKeyPress += new EventHandler<CancelEventArgs>(page_BackKeyPress);
        }

        public void Close()
        {
            // Removing a new delegate instance still detaches the handler added in Show, because
            // delegates for the same target and method compare equal.
            page.BackKeyPress -= new EventHandler<CancelEventArgs>(page_BackKeyPress);
            (page.Content as Panel).Children.Remove(this);
        }

        private void page_BackKeyPress(object sender, CancelEventArgs e)
        {
            // Cancelling stops the back key from leaving the page, so it only closes the overlay.
            e.Cancel = true;
            Close();
        }
    }
}
