/*
 * Exercises the content server end to end through the library's URL builders, its API request
 * class and the LoadXML parsers, with no app pages involved. xUnit builds a new instance for each
 * test, so the constructor rewrites the shared settings before every test: an API head, the URL
 * parameters &SCID=0 and an empty token. Send issues one request and pumps the UI dispatcher until
 * the reply callback has fired or ten seconds pass. Status and the tests then hand that raw reply
 * to a parser. SubscribeThenChannelIsSelected stores a token of its own, and the next constructor
 * run empties it again.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Xunit;
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL;
using ZENDENEX.MODEL.Basic;

namespace CalraRel.Tests
{
    /// <summary>
    /// The content server's jobs, through the library's URL builders, API and parsers.
    /// </summary>
    [Collection("server")]
    public class ContentServerTests
    {
        /// <summary>
        /// Static, so all instances write through one IsolatedStorage; key supplies only the
        /// setting names.
        /// </summary>
        private static readonly IsolatedStorage storage = new IsolatedStorage();
        private static readonly StorageKey key = new StorageKey();

        public ContentServerTests(ServerFixture fixture)
        {
            // Every URL builder reads these three settings. The empty token leaves requests signed
            // out, which BadRequestsGetAFailedStatus relies on.
            storage.WirteIsolatedStorageSetting(key.APIHeadKey, "http://api.example", true);
            storage.WirteIsolatedStorageSetting(key.URLParamsKey, "&SCID=0", true);
            storage.WirteIsolatedStorageSetting(key.EncryptUserInfoKey, "", true);
        }

        /// <summary>Sends url as the app does (a multipart POST when files are given) and runs the UI
        /// thread until the reply arrives.</summary>
        private static string Send(string url, Files files = null)
        {
            string reply = null;
            API api = new API { Url = url, Files = files, IsPost = files != null };
            // The callback only records the reply. It fires on the UI thread, so the loop below
            // must pump that dispatcher for the reply to arrive.
            api.APIDelegateProperty = xml => reply = xml;
            api.PostFile();
            // If no reply comes within ten seconds, Send returns null.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (reply == null && DateTime.Now < end)
            {
                Dispatcher.UI.RunPending(TimeSpan.FromMilliseconds(100));
            }
            return reply;
        }

        private static StatusInfo Status(string url)
        {
            return LoadXML.ReturnStatusInfo(Send(url));
        }

        [Fact]
        public void RegisterThenLogIn()
        {
            // A random eight-hex-digit suffix gives every run a user name that has not been
            // registered before.
            string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.True(LoadXML.ReturnLoginInfo(Send(URLList.UserRegURL("UserName=" + name + "&PassWord=secret1"))).statusInfo.Status);

            LoginInfo login = LoadXML.ReturnLoginInfo(Send(URLList.UserLoginURL("UserName=" + name + "&PassWord=secret1")));
            Assert.True(login.statusInfo.Status);
            Assert.Equal(32, login.LoginStr.Length);

            LoginInfo wrong = LoadXML.ReturnLoginInfo(Send(URLList.UserLoginURL("UserName=" + name + "&PassWord=wrong1")));
            Assert.False(wrong.statusInfo.Status);
            Assert.Equal("密码错误", wrong.statusInfo.ReturnCode);
        }

        [Fact]
        public void ContentHasItsItemsAndNextPage()
        {
            ContentInfo content = LoadXML.ReturnContentInfo(Send(URLList.ShowURL(104, 501, "501", "&UIControl=0", 0, 0, 0, 300)));
            Assert.Equal("欢迎使用", content.Title);
            Assert.Equal(15, content.contentItems.Count);
            // The page's next item points at 502, and LoadWebContent turns it into an about:nav
            // link.
            Assert.Equal("502", content.pageInfo.NextActionItem.SourceID);
            Assert.Contains("about:nav:502", HtmlShow.LoadWebContent(content, true, 0));
        }

        [Fact]
        public void ListPageThenNextPage()
        {
            // Each page holds three IDs: page 1 holds 1 to 3 and page 2 continues at 4. A request
            // for page 4 fails, as the last test shows.
            ItemListInfo first = LoadXML.ReturnList(Send(URLList.ListURL(201, "", 101, 48, "&UIControl=0", 1)));
            ItemListInfo second = LoadXML.ReturnList(Send(URLList.ListURL(201, "", 101, 48, "&UIControl=0", 2)));
            Assert.Equal(3, first.pageInfo.TotalPages);
            Assert.Equal(new long[] { 1, 2, 3 }, first.cItems.Select(c => c.ID));
            Assert.Equal(new long[] { 4, 5, 6 }, second.cItems.Select(c => c.ID));
        }

        [Fact]
        public void SubscribeThenChannelIsSelected()
        {
            AutoRegisterInfo account = LoadXML.ReturnAutoRegisterInfo(Send(URLList.UserRegAutoURL()));
            // Storing the auto-registered account's LoginStr as the token signs in the channel
            // requests below.
            storage.WirteIsolatedStorageSetting(key.EncryptUserInfoKey, account.LoginStr, true);

            Assert.True(Status(URLList.ChannelAddURL(106, 0, 0)).Status);
            ItemInfo all = LoadXML.ReturnZIDList(Send(URLList.ChannelListURL(1, 0, 1, 1, null)));
            Assert.True(all.items.Single(i => i.ZID == "106").IsSelected);
            ItemInfo home = LoadXML.ReturnZIDList(Send(URLList.ChannelListURL(0, 0, 0, 0, null)));
            Assert.Contains(home.items, i => i.ZID == "106");
        }

        [Fact]
        public void FormSubmitCarriesItsFile()
        {
            Files files = new Files();
            // The server reports the attachment's byte count in its ReturnCode, so these three
            // bytes reappear there as 3.
            files.Add("file", new UploadFile("uploadIMG.jpg", new MemoryStream(new byte[] { 1, 2, 3 })));
            string reply = Send(URLList.actionResultURL(105, 301, "", "&name=Ann&pwd=secret&content=hi"), files);
            Assert.Equal("提交成功，附件3字节", LoadXML.ReturnActionResultInfo(reply).statusInfo.ReturnCode);
        }

        [Fact]
        public void BadRequestsGetAFailedStatus()
        {
            // Sent with the constructor's empty token, so adding a channel is refused. The other
            // three requests ask for an unknown source, a page past the last one and a form
            // without a name.
            Assert.Equal("请先登录", Status(URLList.ChannelAddURL(106, 0, 0)).ReturnCode);
            Assert.Equal("内容不存在", Status(URLList.ShowURL(104, 501, "999", "", 0, 0, 0, 300)).ReturnCode);
            Assert.Equal("已经是最后一页", Status(URLList.ListURL(201, "", 101, 48, "", 4)).ReturnCode);
            Assert.Equal("姓名不能为空", Status(URLList.actionResultURL(105, 301, "", "&pwd=secret&content=hi")).ReturnCode);
        }
    }
}
