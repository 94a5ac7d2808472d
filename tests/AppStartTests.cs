/*
 * Drives the app through PhoneHost's Phone from an empty store: FreshPhone wipes the store,
 * launches and waits, and each test then reads the current page URI and the rendered screen text.
 * The sign-in token is the setting under EncryptUserInfoKey. One test writes it directly to skip
 * the login page; the other expects registration and sign-in to store it, and a rejected password
 * to leave it unset.
 */
using System;
using System.Linq;
using PhoneHost;
using Xunit;
using ZENDENEX.API.objects;

namespace CalraRel.Tests
{
    /// <summary>
    /// The app as the phone starts it (PhoneHost's Phone), against the content server: the sign-in gate,
    /// the login page, registering and signing in.
    /// </summary>
    [Collection("server")]
    public class AppStartTests
    {
        /// <summary>
        /// The tests read and write the settings the app itself stores, so they can check or plant
        /// the token and the user name.
        /// </summary>
        private readonly IsolatedStorage storage = new IsolatedStorage();
        private readonly StorageKey key = new StorageKey();

        /// <summary>
        /// Taking the fixture makes xUnit create the shared server before these tests run.
        /// </summary>
        public AppStartTests(ServerFixture server)
        {
        }

        private static Phone FreshPhone()
        {
            // Wiping before Launch means the app starts with no token stored.
            Phone.WipeStore();
            Phone phone = new Phone();
            phone.Launch();
            phone.Wait();
            return phone;
        }

        [Fact]
        public void StartOpensLoginWithoutTokenAndPassesTheGateWithOne()
        {
            Phone phone = FreshPhone();
            Assert.Equal("/Login/Login.xaml", phone.Frame.CurrentSource.OriginalString);
            string screen = phone.Screen();
            Assert.Contains("TextBox txtUserName: []", screen);
            Assert.Contains("Button btnLogin: 登录", screen);

            storage.WirteIsolatedStorageSetting(key.EncryptUserInfoKey, "saved-token", true);
            // Relaunching with the token stored must go straight to MainPage. Navigations is also
            // checked, so even a brief pass through the login page fails the test.
            phone.Launch();
            phone.Wait();
            Assert.StartsWith("/MainPage.xaml", phone.Frame.CurrentSource.OriginalString);
            Assert.DoesNotContain(phone.Navigations, n => n.Contains("Login"));
        }

        [Fact]
        public void RegisterAndSignInOpenMainPageAndAWrongPasswordShowsTheServersMessage()
        {
            Phone phone = FreshPhone();
            // Tapping register with both fields empty shows the missing user name prompt instead
            // of sending a request.
            phone.Tap("注册");
            Assert.Contains("请输入用户名！", phone.Screen());

            // A random eight-character hex suffix keeps the account new on every run against the
            // shared server.
            string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
            phone.Type("txtUserName", name);
            phone.Type("txtPassWord", "secret1");
            phone.Tap("注册");
            phone.Wait();
            Assert.StartsWith("/MainPage.xaml", phone.Frame.CurrentSource.OriginalString);
            Assert.Equal(name, storage.ReadIsolatedStorageSetting(key.UserNameKey));

            // A fresh phone wipes the store, so this sign-in starts from the login page without
            // the token that registration saved.
            phone = FreshPhone();
            phone.Type("txtUserName", name);
            phone.Type("txtPassWord", "wrong-password");
            phone.Tap("登录");
            phone.Wait();
            Assert.Contains("密码错误", phone.Screen());
            Assert.Equal("/Login/Login.xaml", phone.Frame.CurrentSource.OriginalString);
            // A rejected password must leave no token stored.
            Assert.Null(storage.ReadIsolatedStorageSetting(key.EncryptUserInfoKey));

            phone.Type("txtPassWord", "secret1");
            phone.Tap("登录");
            phone.Wait();
            Assert.StartsWith("/MainPage.xaml", phone.Frame.CurrentSource.OriginalString);
            Assert.False(string.IsNullOrEmpty((string)storage.ReadIsolatedStorageSetting(key.EncryptUserInfoKey)));
        }
    }
}
