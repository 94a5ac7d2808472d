/*
 * A page where the same user name and password either log in or register. Both paths go through
 * CheckInput, which also copies the entries into fields, and then SendRequest, whose reply always
 * goes to LoginResult. On success the returned login string and the credentials are saved to
 * isolated storage and the main page opens. Otherwise a message is shown and the form stays
 * usable.
 */
using System;
using System.Net;
using System.Windows;
using Microsoft.Phone.Controls;
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL;

namespace CalraRel.Login
{
    /// <summary>
    /// 登录|注册：登录成功或注册成功后保存登录信息和账户，然后打开首页
    /// </summary>
    public partial class Login : PhoneApplicationPage
    {
        private IsolatedStorage isolatedStorage;
        private StorageKey storageKey;
        private string applicationName = string.Empty;
        private string userName = string.Empty, passWord = string.Empty;

        public Login()
        {
            InitializeComponent();
            applicationName = Application.Current.Resources["ApplicationName"].GetQueryStr();
            isolatedStorage = new IsolatedStorage();
            storageKey = new StorageKey();
        }

        #region "登录|注册"

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (CheckInput())
            {
                // CheckInput must run first, because GetAccountParams reads the fields it sets.
                SendRequest(URLList.UserLoginURL(GetAccountParams()), "正在登录 . . . ");
            }
        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            if (CheckInput())
            {
                SendRequest(URLList.UserRegURL(GetAccountParams()), "正在注册 . . . ");
            }
        }

        /// <summary>
        /// 用户名和密码都不能为空
        /// </summary>
        private bool CheckInput()
        {
            // The user name is trimmed but the password is kept exactly as typed, so spaces in it
            // count.
            userName = txtUserName.Text.Trim();
            passWord = txtPassWord.Password;
            if (string.IsNullOrEmpty(userName))
            {
                MessageBox.Show("请输入用户名！", applicationName, MessageBoxButton.OK);
                return false;
            }
            if (string.IsNullOrEmpty(passWord))
            {
                MessageBox.Show("请输入密码！", applicationName, MessageBoxButton.OK);
                return false;
            }
            return true;
        }

        private string GetAccountParams()
        {
            // Both values are URL-encoded, so a password such as "a&b" is sent as "a%26b" and
            // cannot add parameters.
            return "UserName=" + HttpUtility.UrlEncode(userName) + "&PassWord=" + HttpUtility.UrlEncode(passWord);
        }

        private void SendRequest(string url, string message)
        {
            if (!NetConnection.HaveConnection())
            {
                MessageBox.Show(Controls.UIControl.Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                return;
            }
            _loading.ShowLoading(message);
            _loading.Opacity = 1;
            // Both buttons are disabled so a second request cannot start while this one is
            // pending; LoginResult re-enables them.
            btnLogin.IsEnabled = false;
            btnRegister.IsEnabled = false;
            ZENDENEX.API.http.API loginAPI = new ZENDENEX.API.http.API() { Url = url, APIDelegateProperty = new ZENDENEX.API.http.API.APIDelegate(LoginResult) };
            loginAPI.PostFile();
        }

        /// <summary>
        /// 登录和注册的返回结果：成功时保存登录信息、用户名和密码并打开首页，失败时显示服务器返回的信息
        /// </summary>
        private void LoginResult(string strXML)
        {
            // The indicator and buttons are restored before parsing, so they recover on success
            // and failure alike.
            _loading.Opacity = 0;
            btnLogin.IsEnabled = true;
            btnRegister.IsEnabled = true;
            LoginInfo loginInfo = LoadXML.ReturnLoginInfo(strXML);
            if (loginInfo != null && loginInfo.statusInfo != null)
            {
                if (loginInfo.statusInfo.Status)
                {
                    // The password goes under the same key that AccountManage updates after a
                    // password change.
                    isolatedStorage.WirteIsolatedStorageSetting(storageKey.EncryptUserInfoKey, loginInfo.LoginStr, true);
                    isolatedStorage.WirteIsolatedStorageSetting(storageKey.UserNameKey, userName, true);
                    isolatedStorage.WirteIsolatedStorageSetting(storageKey.PassWordKey, passWord, true);
                    NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                }
                else
                {
                    MessageBox.Show(loginInfo.statusInfo.ReturnCode, applicationName, MessageBoxButton.OK);
                }
            }
            else
            {
                // A reply with no readable login info or status gives message 4.
                MessageBox.Show(Controls.UIControl.Message.ReturnErrorInfo(4), applicationName, MessageBoxButton.OK);
            }
        }

        #endregion
    }
}
