/*
 * A page with two forms, password change and nickname change, that share one request path. Each
 * click validates its input, keeps the value to apply in a field and sends a request through
 * SendRequest. The reply goes to the matching result handler. Both handlers first call
 * CheckResult, which hides the loading indicator and reports failures. Only on success is the new
 * password saved locally or the nickname shown.
 */
using System;
using System.Net;
using System.Windows;
using Microsoft.Phone.Controls;
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL;
using ZENDENEX.MODEL.Basic;

namespace CalraRel.Login
{
    /// <summary>
    /// 管理账户：修改密码和昵称，成功后保存新值，失败时显示服务器返回的信息
    /// </summary>
    public partial class AccountManage : PhoneApplicationPage
    {
        private IsolatedStorage isolatedStorage;
        private StorageKey storageKey;
        private string applicationName = string.Empty;
        private string newPassWord = string.Empty, nickName = string.Empty;

        public AccountManage()
        {
            InitializeComponent();
            applicationName = Application.Current.Resources["ApplicationName"].GetQueryStr();
            isolatedStorage = new IsolatedStorage();
            storageKey = new StorageKey();
        }

        #region "修改密码"

        private void btnPswEdit_Click(object sender, RoutedEventArgs e)
        {
            // The value is captured before validation so PswEditResult saves exactly what was
            // sent; a later click overwrites it.
            newPassWord = txtNewPassWord.Password;
            if (string.IsNullOrEmpty(txtOldPassWord.Password) || string.IsNullOrEmpty(newPassWord))
            {
                MessageBox.Show("请输入原密码和新密码！", applicationName, MessageBoxButton.OK);
                return;
            }
            // Both passwords are URL-encoded so characters such as '&' cannot split the query;
            // "a&b" is sent as "a%26b".
            SendRequest(URLList.UserPswEditURL("OldPassWord=" + HttpUtility.UrlEncode(txtOldPassWord.Password) + "&NewPassWord=" + HttpUtility.UrlEncode(newPassWord)), new ZENDENEX.API.http.API.APIDelegate(PswEditResult));
        }

        private void PswEditResult(string strXML)
        {
            if (CheckResult(strXML))
            {
                // This is the same PassWordKey the login page writes, so the stored password stays
                // in step with the account.
                isolatedStorage.WirteIsolatedStorageSetting(storageKey.PassWordKey, newPassWord, true);
                txtOldPassWord.Password = string.Empty;
                txtNewPassWord.Password = string.Empty;
                MessageBox.Show("密码修改成功！", applicationName, MessageBoxButton.OK);
            }
        }

        #endregion

        #region "修改昵称"

        private void btnNameEdit_Click(object sender, RoutedEventArgs e)
        {
            nickName = txtNickName.Text.Trim();
            if (string.IsNullOrEmpty(nickName))
            {
                MessageBox.Show("请输入昵称！", applicationName, MessageBoxButton.OK);
                return;
            }
            SendRequest(URLList.UserNameEditURL("NickName=" + HttpUtility.UrlEncode(nickName)), new ZENDENEX.API.http.API.APIDelegate(NameEditResult));
        }

        private void NameEditResult(string strXML)
        {
            if (CheckResult(strXML))
            {
                // Writes back the trimmed value that was sent; "  Tom " comes back as "Tom".
                txtNickName.Text = nickName;
                MessageBox.Show("昵称修改成功！", applicationName, MessageBoxButton.OK);
            }
        }

        #endregion

        private void SendRequest(string url, ZENDENEX.API.http.API.APIDelegate result)
        {
            // With no connection the indicator is never shown, so no reply is needed to hide it.
            if (!NetConnection.HaveConnection())
            {
                MessageBox.Show(Controls.UIControl.Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                return;
            }
            _loading.ShowLoading("正在提交 . . . ");
            // ShowLoading alone does not undo the Opacity 0 that CheckResult sets.
            _loading.Opacity = 1;
            ZENDENEX.API.http.API editAPI = new ZENDENEX.API.http.API() { Url = url, APIDelegateProperty = result };
            editAPI.PostFile();
        }

        /// <summary>
        /// 成功返回true，失败时显示服务器返回的信息
        /// </summary>
        private bool CheckResult(string strXML)
        {
            // The indicator is hidden before any check, so it goes away on every outcome.
            _loading.Opacity = 0;
            StatusInfo statusInfo = LoadXML.ReturnStatusInfo(strXML);
            if (statusInfo == null)
            {
                // An empty reply gives message 3; a non-empty reply that cannot be read gives
                // message 2.
                MessageBox.Show(Controls.UIControl.Message.ReturnErrorInfo(string.IsNullOrEmpty(strXML) ? 3 : 2), applicationName, MessageBoxButton.OK);
                return false;
            }
            if (!statusInfo.Status)
            {
                MessageBox.Show(statusInfo.ReturnCode, applicationName, MessageBoxButton.OK);
                return false;
            }
            return true;
        }
    }
}
