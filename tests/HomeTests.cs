/*
 * Tests the home screen through the PhoneHost Phone against the content server. The server's
 * HomeMode decides what kind of home reply it sends: tiles, set by the constructor, or html, web
 * or html5 in the tests that switch it. SignedIn wipes the store, launches the app and registers
 * the given name, which lands on the home page. The class reads and writes the app's settings
 * directly through IsolatedStorage and StorageKey. It does so both to set up state before a launch
 * and to check what the app stored afterwards. Answer presets the reply to the next confirmation,
 * and calling Launch again starts the app over the settings left by the earlier run.
 */
using System;
using System.Linq;
using System.Net;
using PhoneHost;
using Xunit;
using ZENDENEX.API.objects;

namespace CalraRel.Tests
{
    /// <summary>
    /// The home screen (MainPage) as the phone starts it, against the content server: its views, its
    /// application bar and what each bar entry does, the account page, the update notice, sign-out and exit.
    /// </summary>
    [Collection("server")]
    public class HomeTests
    {
        private readonly ServerFixture server;
        private readonly IsolatedStorage storage = new IsolatedStorage();
        private readonly StorageKey key = new StorageKey();

        public HomeTests(ServerFixture server)
        {
            this.server = server;
            // The fixture keeps HomeMode between tests and several tests here switch it, so every
            // instance starts from tiles.
            server.Server.HomeMode = "tiles";
        }

        /// <summary>Registers a new account on a fresh phone, which then shows the home screen.</summary>
        private Phone SignedIn(string name, string password = "secret1")
        {
            Phone.WipeStore();
            Phone phone = new Phone();
            phone.Launch();
            phone.Wait();
            phone.Type("txtUserName", name);
            phone.Type("txtPassWord", password);
            phone.Tap("注册");
            phone.Wait();
            return phone;
        }

        private static string NewName()
        {
            return "h" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private string Token()
        {
            // The token is kept under EncryptUserInfoKey, and sign-out is expected to leave it
            // empty.
            return (string)storage.ReadIsolatedStorageSetting(key.EncryptUserInfoKey);
        }

        [Fact]
        public void HomeShowsTheChannelTilesAndTheBarAndATileOpensItsChannel()
        {
            Phone phone = SignedIn(NewName());
            string screen = phone.Screen();
            Assert.Equal("/MainPage.xaml", phone.Frame.CurrentSource.OriginalString);
            Assert.Contains("TextBlock: 新闻", screen);
            Assert.DoesNotContain("周边", screen);
            // The exact order of bar entries and menu items is checked, down to the space inside 注
            // 销.
            Assert.Contains("bar: [我追] [设置] [管理账户] [扫一扫] menu: 通知设置, 清理缓存, 更多频道, 注 销, 银联支付, 头条, 官网", screen);

            phone.Tap("新闻");
            phone.Wait();
            Assert.StartsWith("/show/ShowList.xaml", phone.Frame.CurrentSource.OriginalString);
        }

        [Fact]
        public void WithoutTheServerTheHomeIsReadFromTheCachedChannelList()
        {
            SignedIn(NewName());
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // Every request is routed through a proxy on loopback port 9, so the server cannot be
            // reached. The finally block puts the old proxy back for later tests.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
            try
            {
                // A new Phone runs over the store left by SignedIn, so the tiles must come from
                // the channel list cached by the first run.
                Phone phone = new Phone();
                phone.Launch();
                phone.Wait();
                string screen = phone.Screen();
                Assert.True(screen.Contains("TextBlock: 新闻"), screen);
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
            }
        }

        [Fact]
        public void AHomeReplyWithoutAStatusAndNoCachedListOffersTheRetry()
        {
            Phone.WipeStore();
            storage.ClearCacheFiles(true);
            // There are no cached files but there is a saved token, so the app goes straight to
            // its home request.
            storage.WirteIsolatedStorageSetting(key.EncryptUserInfoKey, "saved-token", true);
            // ChannelTests.Replying makes the server answer with a bare root element. Declining
            // the retry prompt must leave the app open and showing the format error text.
            ChannelTests.Replying("<Zendenex></Zendenex>", () =>
            {
                Phone phone = new Phone();
                phone.Answer(false);
                phone.Launch();
                phone.Wait();
                string screen = phone.Screen();
                Assert.False(phone.Closed, screen);
                Assert.Contains("loadText: 由于服务器返回数据格式错误", screen);
            });
        }

        [Fact]
        public void HtmlHomeShowsTheServersPageAndItsLinksOpenChannels()
        {
            server.Server.HomeMode = "html";
            Phone phone = SignedIn(NewName());
            Assert.Contains("新闻]", phone.Screen());
            // The server's html home links its channels, and following link 1 opens a list page.
            phone.Link("1");
            phone.Wait();
            Assert.StartsWith("/show/ShowList.xaml", phone.Frame.CurrentSource.OriginalString);
        }

        [Fact]
        public void WebHomeLoadsThePhoneGapStartPage()
        {
            server.Server.HomeMode = "web";
            Phone phone = SignedIn(NewName());
            Assert.Contains("WebBrowser CordovaBrowser: CalraRel", phone.Screen());

            // The device ID written on the first load reads back the same on the next.
            string id = DeviceId();
            Guid guid;
            Assert.True(Guid.TryParse(id, out guid), id);
            phone.Launch();
            phone.Wait();
            Assert.Equal(id, DeviceId());

            // An address with a port is an ordinary page; an about: action link still opens its channel.
            Microsoft.Phone.Controls.WebBrowser browser = ((System.Windows.Controls.Grid)phone.Page.FindName("gridChannel")).Children.OfType<CalraRel.Controls.PGWebBrowser>().Single().Browser;
            browser.Navigate(new Uri("http://www.example.com:8080/a"));
            phone.Wait();
            Assert.Contains("WebBrowser CordovaBrowser: (web page http://www.example.com:8080/a)", phone.Screen());
            browser.Navigate(new Uri("about:actionitems:101"));
            phone.Wait();
            Assert.StartsWith("/show/ShowList.xaml", phone.Frame.CurrentSource.OriginalString);
        }

        private static string DeviceId()
        {
            // FileMode.Open throws if the app has not written the file.
            using (System.IO.IsolatedStorage.IsolatedStorageFile store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            using (System.IO.StreamReader reader = new System.IO.StreamReader(store.OpenFile("DeviceID.txt", System.IO.FileMode.Open)))
            {
                return reader.ReadLine();
            }
        }

        [Fact]
        public void Html5HomeOpensTheServersAddressAndShowsTheBarOnceLoaded()
        {
            server.Server.HomeMode = "html5";
            Phone phone = SignedIn(NewName());
            string screen = phone.Screen();
            // The html5 home opens Show.ashx with SourceID 501 on the stored API head. The bar
            // appears once that page has loaded.
            Assert.Contains("WebBrowser html5WebBrowser: (web page http://api.example/content/Show.ashx?SourceID=501)", screen);
            Assert.Contains("bar: [我追]", screen);
        }

        [Fact]
        public void BarEntriesOpenTheirPagesTheWebsiteAndThePopup()
        {
            Phone phone = SignedIn(NewName());
            // Each pair is a bar or menu entry and the page its tap must open. The 头条 channel
            // entry opens a list page.
            foreach (string[] entry in new[] { new[] { "我追", "/MangeZendenex.xaml" }, new[] { "设置", "/ZendenexSetting.xaml" },
                new[] { "通知设置", "/Notification.xaml" }, new[] { "更多频道", "/ChannleManage.xaml" }, new[] { "头条", "/show/ShowList.xaml" } })
            {
                phone.Bar(entry[0]);
                phone.Wait();
                Assert.StartsWith(entry[1], phone.Frame.CurrentSource.OriginalString);
                // Back is pressed only when the entry left the home page, so each pass of the loop
                // starts from home.
                if (phone.Frame.CurrentSource.OriginalString != "/MainPage.xaml")
                {
                    phone.Back();
                    phone.Wait();
                }
                phone.Screen();
            }

            phone.Bar("官网");
            Assert.Contains("opened: ", phone.Screen());

            phone.Bar("银联支付");
            Assert.Contains("Button: 银联支付", phone.Screen());
            // No is preset before Back, so the app stays open even if Back asks about exiting.
            phone.Answer(false);
            phone.Back();
            // Only the text above the bar is checked, because the menu still lists 银联支付.
            Assert.DoesNotContain("银联支付", phone.Screen().Split("bar:")[0]);
            Assert.False(phone.Closed);
        }

        [Fact]
        public void AccountPageChangesThePasswordAndNicknameAndRefusesEmptyOrWrongInput()
        {
            string name = NewName();
            Phone phone = SignedIn(name);
            phone.Bar("管理账户");
            Assert.Equal("/Login/AccountManage.xaml", phone.Frame.CurrentSource.OriginalString);

            phone.Tap("修改密码");
            // Empty fields give a prompt.
            Assert.Contains("请输入原密码和新密码！", phone.Screen());
            phone.Type("txtOldPassWord", "not-mine");
            phone.Type("txtNewPassWord", "secret2");
            phone.Tap("修改密码");
            phone.Wait();
            Assert.Contains("原密码错误", phone.Screen());
            // A refused change leaves the stored password as it was, and a successful one stores
            // secret2.
            Assert.Equal("secret1", storage.ReadIsolatedStorageSetting(key.PassWordKey));

            phone.Type("txtOldPassWord", "secret1");
            phone.Type("txtNewPassWord", "secret2");
            phone.Tap("修改密码");
            phone.Wait();
            Assert.Contains("密码修改成功！", phone.Screen());
            Assert.Equal("secret2", storage.ReadIsolatedStorageSetting(key.PassWordKey));

            phone.Tap("修改昵称");
            Assert.Contains("请输入昵称！", phone.Screen());
            phone.Type("txtNickName", "小明");
            phone.Tap("修改昵称");
            phone.Wait();
            Assert.Contains("昵称修改成功！", phone.Screen());

            // Clearing the token makes the next launch show the login page. There the old password
            // is refused and the new one signs in.
            storage.WirteIsolatedStorageSetting(key.EncryptUserInfoKey, string.Empty, true);
            phone.Launch();
            phone.Wait();
            phone.Type("txtUserName", name);
            phone.Type("txtPassWord", "secret1");
            phone.Tap("登录");
            phone.Wait();
            Assert.Equal("/Login/Login.xaml", phone.Frame.CurrentSource.OriginalString);
            phone.Type("txtPassWord", "secret2");
            phone.Tap("登录");
            phone.Wait();
            Assert.Equal("/MainPage.xaml", phone.Frame.CurrentSource.OriginalString);
        }

        [Fact]
        public void SignOutClearsTheTokenAndUnbindsPushAndAutoRegistrationSignsUpAnew()
        {
            Phone phone = SignedIn(NewName());
            // Sign-out must clear the token and turn this flag back to false.
            storage.WirteIsolatedStorageSetting(key.NotificationSetKey, true, true);

            phone.Bar("注 销");
            phone.Wait();
            Assert.Equal(string.Empty, Token());
            Assert.Equal(false, storage.ReadIsolatedStorageSetting(key.NotificationSetKey));
            string screen = phone.Screen();
            Assert.Contains("bar: [登录|注册] ", screen);
            // After sign-out, the home still lists the channels: exactly one line ends with the 新闻
            // tile.
            Assert.Single(screen.Split('\n'), l => l.EndsWith("TextBlock: 新闻"));

            phone = SignedIn(NewName());
            // With BackgroundAutoReg set to true, sign-out registers a fresh account at once. Its
            // stored user name starts with wp and a token is stored, so 管理账户 shows again.
            System.Windows.Application.Current.Resources["BackgroundAutoReg"] = "true";
            phone.Bar("注 销");
            phone.Wait();
            Assert.StartsWith("wp", (string)storage.ReadIsolatedStorageSetting(key.UserNameKey));
            Assert.False(string.IsNullOrEmpty(Token()));
            Assert.Contains("[管理账户]", phone.Screen());
        }

        [Fact]
        public void AnUnseenUpdateNoticeIsShownOnceAndOkOpensTheDownload()
        {
            Phone phone = SignedIn(NewName());
            Assert.DoesNotContain("opened: ", phone.Screen());
            // Storing update ID 0 makes the server's notice count as unseen. Once yes has opened
            // its download, the stored ID is the notice's own, 2, and a third launch shows
            // nothing.
            storage.WirteIsolatedStorageSetting(key.SoftUpdateIDKey, 0, true);

            phone.Answer(true);
            phone.Launch();
            phone.Wait();
            Assert.Contains("opened: ", phone.Screen());
            Assert.Equal(2, ZENDENEX.FUNC.Parse.ParseInt(storage.ReadIsolatedStorageSetting(key.SoftUpdateIDKey)));

            phone.Launch();
            phone.Wait();
            Assert.DoesNotContain("opened: ", phone.Screen());
        }

        [Fact]
        public void ClearCacheShowsTheToastAndBackAsksBeforeExiting()
        {
            Phone phone = SignedIn(NewName());
            phone.Bar("清理缓存");
            Assert.Contains("缓存清理完毕！", phone.Screen());

            // Back on the home asks before exiting: no keeps the app open, and yes closes it.
            phone.Answer(false);
            phone.Back();
            Assert.Contains("是否确定退出", phone.Screen());
            Assert.False(phone.Closed);
            phone.Answer(true);
            phone.Back();
            Assert.True(phone.Closed);
        }
    }
}
