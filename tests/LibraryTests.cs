/*
 * Tests the ZENDENEX library on its own, without app pages or the content server fixture. The
 * areas covered are URL building from stored settings, each LoadXML parser on good and bad
 * replies, and HTML rendering of content items. The tests also cover bar icon choice, the settings
 * and file caches, the API request class against a local HttpListener, and unbinding of the push
 * channel. The assembly attribute below turns off parallel runs for every test in the assembly.
 * Reply wraps a fragment in a complete reply with a successful StatusInfo. Tests that send
 * requests pump Dispatcher.UI afterwards, because replies are handed to the UI thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using Microsoft.Phone.Notification;
using Xunit;
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL;
using ZENDENEX.MODEL.Basic;

// The library and the app share the phone's settings, isolated storage and UI thread, so no two
// tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalraRel.Tests
{
    /// <summary>
    /// Has no Collection attribute and takes no ServerFixture.
    /// </summary>
    public class LibraryTests
    {
        private readonly IsolatedStorage storage = new IsolatedStorage();
        private readonly StorageKey key = new StorageKey();

        private static string Reply(string inner)
        {
            // Status 1 is read as success, as the ZID list check below confirms.
            return "<Zendenex><StatusInfo><Status>1</Status><ReturnCode>ok</ReturnCode></StatusInfo>" + inner + "</Zendenex>";
        }

        [Fact]
        public void UrlBuildersCarryStoredHeadTokenAndUrlParams()
        {
            // These are the three settings every builder below reads: the address head, the token
            // and the extra URL parameters.
            storage.WirteIsolatedStorageSetting(key.APIHeadKey, "http://head.example", false);
            storage.WirteIsolatedStorageSetting(key.EncryptUserInfoKey, "TOKEN", false);
            storage.WirteIsolatedStorageSetting(key.URLParamsKey, "&SCID=7", false);
            string[] withToken =
            {
                URLList.UserPswEditURL("Psw=a"), URLList.UserNameEditURL("Nick=a"), URLList.ChannelListURL(1, 0, 1, 0, null),
                URLList.ActionItemsByZID(3, 0), URLList.ChannelAddURL(3, 0, 0), URLList.ChannelDelURL(3),
                URLList.ListURL(5, "s", 3, 96, "&a=b", 1), URLList.ShowURL(3, 5, "s", "&a=b", 0, 0, 0, 300),
                URLList.HtmlShowURL("u", "t", 0, 0, 0, 0), URLList.ImageShowURL("u", 0, 96, "", 0),
                URLList.actionShowURL(3, 5, "s", ""), URLList.actionCatalogURL(1, 2, 5, "s", 3),
                URLList.actionResultURL(3, 5, "s", ""), URLList.NotifyURL(0), URLList.DZUserURL(3, "s"),
                URLList.RegisterNotificationURL("http://push.example/c?x=1"), URLList.SMSShare("a", "b"),
                URLList.ShareActionItem("9"), URLList.GetActionItemByActionID(5, 0)
            };
            foreach (string url in withToken)
            {
                Assert.StartsWith("http://head.example/", url);
                Assert.Contains("EncryptUserInfo=TOKEN", url);
                Assert.Contains("&SCID=7", url);
            }
            // The passport builders are checked for the head and for the parameters followed by
            // time, but not for the token.
            foreach (string url in new[] { URLList.UserLoginURL("u=a"), URLList.UserRegURL("u=a"), URLList.UserRegAutoURL() })
            {
                Assert.StartsWith("http://head.example/passport/", url);
                Assert.Contains("&SCID=7&time=", url);
            }
            // The push address is percent-encoded whole, so its own ?x=1 cannot add a parameter to
            // the outer query.
            Assert.Contains("TOKEN=http%3A%2F%2Fpush.example%2Fc%3Fx%3D1&", URLList.RegisterNotificationURL("http://push.example/c?x=1"));
            // Worked example: ?a=1&b=2 becomes %3Fa%3D1%26b%3D2, so the page's own & does not
            // split the outer query.
            Assert.Contains("?u=http%3A%2F%2Fx.example%2Fp%3Fa%3D1%26b%3D2&STxt=", URLList.HtmlShowURL("http://x.example/p?a=1&b=2", "t", 0, 0, 0, 0));
            Assert.Contains("?u=http%3A%2F%2Fx.example%2Fi.png%3Fw%3D1%26h%3D2&refresh=", URLList.ImageShowURL("http://x.example/i.png?w=1&h=2", 0, 96, "", 0));
            // NetCallBack puts the URL parameters right after the token, followed by time.
            Assert.Contains("EncryptUserInfo=TOKEN&SCID=7&time=", URLList.NetCallBack("c", 1, "aes"));
        }

        [Fact]
        public void LoadXmlParsersReadRepliesOfTheirKind()
        {
            Assert.Equal("ok", LoadXML.ReturnStatusInfo(Reply("")).ReturnCode);
            Assert.Equal("L", LoadXML.ReturnLoginInfo(Reply("<LoginStr>L</LoginStr>")).LoginStr);
            Assert.Equal("p", LoadXML.ReturnAutoRegisterInfo(Reply("<UserName>u</UserName><PassWord>p</PassWord>")).PassWord);

            // The ZIMG pattern's {0} is filled with 96x96, giving z96x96.png. HideDZ 1 and
            // IsSelected True both read as true.
            ItemInfo zids = LoadXML.ReturnZIDList(Reply("<HideDZ>1</HideDZ><WebModeInfo><WebMode>2</WebMode></WebModeInfo><Items><Item><ZID>3</ZID>"
                + "<ZIMG>z{0}.png</ZIMG><IsSelected>True</IsSelected><ActionItem><ActionID>5</ActionID></ActionItem></Item></Items>"));
            Assert.True(zids.statusInfo.Status && zids.HideDZ);
            Assert.Equal(2, zids.webModeInfo.WebMode);
            Assert.Equal("z96x96.png", zids.items[0].ZIMG);
            Assert.True(zids.items[0].IsSelected);
            Assert.Equal(5, zids.items[0].ationItems[0].ActionID);

            Assert.Equal("3", LoadXML.ReturnItemInfo(Reply("<ZID>3</ZID>")).ZID);

            // The server writes coordinates with a dot, whatever the phone's culture.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE, a culture-bound parse would misread 31.5. The old culture comes back
            // right after parsing.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            ItemListInfo list = LoadXML.ReturnList(Reply("<PageInfo><TotalPages>2</TotalPages></PageInfo><HasBack>1</HasBack><CItems><CItem><ID>9</ID>"
                + "<ImgUrl>c.png</ImgUrl><CObject><CType>10</CType><MapListItem><Latitude>31.5</Latitude></MapListItem></CObject></CItem></CItems>"
                + "<LItems><LItem><CataName>k</CataName><ImgURL>l.png</ImgURL></LItem></LItems>"));
            CultureInfo.CurrentCulture = culture;
            Assert.Equal(2, list.pageInfo.TotalPages);
            Assert.True(list.HasBack);
            // The reply's ImgUrl fills the ImgURL property, and the CObject's MapListItem is read
            // along with it.
            Assert.Equal("c.png", list.cItems[0].ImgURL);
            Assert.Equal(31.5, list.cItems[0].cobject.mapListItem.Latitude);
            Assert.Equal("l.png", list.lItems[0].ImgURL);

            // A select field carries its options as SItem elements.
            ActionShowInfo form = LoadXML.ReturnForm(Reply("<Title>T</Title><Items><Item><ID>f</ID><TYPE>select</TYPE><SItem><Text>A</Text><Value>1</Value></SItem></Item></Items>"));
            Assert.Equal("select", form.actionShowItems[0].Type);
            Assert.Equal("A", form.actionShowItems[0].sItems[0].Text);
            Assert.Equal("2", LoadXML.ReturnSItemInfo(Reply("<Items><Item><Text>B</Text><Value>2</Value></Item></Items>")).sitems[0].Value);

            ContentInfo content = LoadXML.ReturnContentInfo(Reply("<Title>T</Title><CanRefresh>1</CanRefresh><ActionItems><ActionItem><ActionID>4</ActionID>"
                + "</ActionItem></ActionItems><Items><Item><TXT>x</TXT><TYPE>1</TYPE><URL>u</URL></Item></Items>"));
            Assert.True(content.CanRefresh);
            Assert.Equal(4, content.actionItems[0].ActionID);
            Assert.Equal(1, content.contentItems[0].Type);

            Assert.Equal(2, LoadXML.ReturnActionResultInfo(Reply("<ActionItems><ActionItem><ActionType>2</ActionType></ActionItem></ActionItems>")).actionItems[0].ActionType);
            Assert.Equal("u", LoadXML.ReturnSmsShareInfo(Reply("<AIID>a</AIID><URL>u</URL>")).URL);
            // The ActionItem text keeps its line break.
            Assert.Equal("1\n2", LoadXML.ReturnShareActionItem(Reply("<SID>s</SID><ActionItem>1\n2</ActionItem>")).ActionItem);
            Assert.Equal(6, LoadXML.ReturnZActionItem(Reply("<ActionItem><ActionID>5</ActionID><DynaID>6</DynaID></ActionItem>")).actionItem.DynaID);
            SoftNotify notify = LoadXML.ReturnSoftNotify(Reply("<NewLastID>3</NewLastID><Items><Item><NotifyID>3</NotifyID><NotifyTxt>n</NotifyTxt></Item></Items>"));
            Assert.Equal(3, notify.NewLastID);
            Assert.Equal("n", notify.nitems[0].NotifyTxt);
        }

        [Fact]
        public void LoadXmlGivesNullOnBadRepliesWhereItCatchesAndThrowsWhereItDoesNot()
        {
            // There are four bad inputs: null, empty, a truncated document and a foreign root
            // element. Nine parsers answer each with null and four throw. ReturnSoftNotify returns
            // an object whose statusInfo is null.
            foreach (string bad in new[] { null, "", "<Zendenex><StatusInfo>", "<Other/>" })
            {
                Assert.Null(LoadXML.ReturnStatusInfo(bad));
                Assert.Null(LoadXML.ReturnLoginInfo(bad));
                Assert.Null(LoadXML.ReturnAutoRegisterInfo(bad));
                Assert.Null(LoadXML.ReturnZIDList(bad));
                Assert.Null(LoadXML.ReturnList(bad));
                Assert.Null(LoadXML.ReturnForm(bad));
                Assert.Null(LoadXML.ReturnSItemInfo(bad));
                Assert.Null(LoadXML.ReturnContentInfo(bad));
                Assert.Null(LoadXML.ReturnActionResultInfo(bad));
                Assert.ThrowsAny<Exception>(() => LoadXML.ReturnItemInfo(bad));
                Assert.ThrowsAny<Exception>(() => LoadXML.ReturnSmsShareInfo(bad));
                Assert.ThrowsAny<Exception>(() => LoadXML.ReturnShareActionItem(bad));
                Assert.ThrowsAny<Exception>(() => LoadXML.ReturnZActionItem(bad));
                Assert.Null(LoadXML.ReturnSoftNotify(bad).statusInfo);
            }
        }

        [Fact]
        public void HtmlShowWritesEachContentTypeWithItsAboutLink()
        {
            // There is one item per content type, and the asserts pair each Type with its link. -1
            // gives nav by NAVID, -3 action, -4 actionitems and -5 actionitem. 1 gives link, 2
            // image, 3 linkorimg, 5 down, and 8 a plain href.
            ContentInfo info = new ContentInfo
            {
                Title = "标题",
                CorpTitle = string.Empty,
                statusInfo = new StatusInfo { Status = true },
                contentItems = new Collection<ContentItem>
                {
                    new ContentItem { Type = -1, NAVID = "7", Txt = "a\nb" },
                    new ContentItem { Type = -3, URL = "2", Txt = "t" },
                    new ContentItem { Type = -4, URL = "12", Txt = "t" },
                    new ContentItem { Type = -5, URL = "13", Txt = "t" },
                    new ContentItem { Type = 1, URL = "http://x.example/?a=1&b=2", Txt = "t" },
                    new ContentItem { Type = 2, IMGURL = "http://x.example/i.png?w=1&h=2", Txt = "t" },
                    new ContentItem { Type = 3, URL = "u", IMGURL = "i", Txt = "t" },
                    new ContentItem { Type = 5, URL = "m.mp3" },
                    new ContentItem { Type = 8, URL = "http://x.example/", Txt = "t" }
                }
            };
            string html = HtmlShow.LoadWebContent(info, true, 16);
            // The last argument becomes the body font size, here 16.
            Assert.Contains("body{font-size:16}", html);
            // Text is written as numeric character references. A line break in Txt becomes <br />,
            // and & in addresses is escaped as &amp;.
            Assert.Contains("<strong>&#26631;&#39064;</strong>", html);
            Assert.Contains("<a href=\"about:nav:7\">a<br />b</a>", html);
            Assert.Contains("<a href=\"about:action:2\">t</a>", html);
            Assert.Contains("<a href=\"about:actionitems:12\">t</a>", html);
            Assert.Contains("<a href=\"about:actionitem:13\">t</a>", html);
            Assert.Contains("<a href=\"about:link:http://x.example/?a=1&amp;b=2\">t</a>", html);
            // An image's src goes through ImageShow.ashx with its address percent-encoded, while
            // its href keeps the plain address.
            Assert.Contains("<a href=\"about:image:http://x.example/i.png?w=1&amp;h=2\"><img src=\"http://api.example/utility/ImageShow.ashx?u=http%3A%2F%2Fx.example%2Fi.png%3Fw%3D1%26h%3D2\"", html);
            Assert.Contains("<a href=\"about:linkorimg:u:i\">", html);
            Assert.Contains("<a href=\"about:down:m.mp3\">", html);
            Assert.Contains("<a href=\"http://x.example/\">t</a>", html);

            // With no items and a failed status, the page carries the error text with the
            // ReturnCode, encoded the same way.
            info.contentItems = null;
            info.statusInfo = new StatusInfo { Status = false, ReturnCode = "E" };
            Assert.Contains(StringFun.Unicode2HTML("网页读取错误，错误信息：E"), HtmlShow.LoadWebContent(info, false, 0));
        }

        [Fact]
        public void ActionImageTakesTheLastMatchingKeywordOrTheGenericIcon()
        {
            Assert.Equal("/Themes/BarIcon/w-fav.png", ActionImage.GetActionImage("收藏"));
            // 我要收藏 also contains 收藏 yet gets w-zendenex.png. Text with no keyword falls back to
            // w-other.png.
            Assert.Equal("/Themes/BarIcon/w-zendenex.png", ActionImage.GetActionImage("我要收藏"));
            Assert.Equal("/Themes/BarIcon/w-other.png", ActionImage.GetActionImage("其他"));
        }

        [Fact]
        public void SettingsAreWrittenReadAndClearedKeepingProtectedKeys()
        {
            storage.WirteIsolatedStorageSetting(key.UserNameKey, "user", true);
            // Settings can hold objects too: the ActionItem reads back with its name.
            storage.WirteIsolatedStorageSetting(key.StartReadKey, new ActionItem { ActionID = 3, ActionName = "第一章" }, true);
            Assert.Equal("第一章", ((ActionItem)storage.ReadIsolatedStorageSetting(key.StartReadKey)).ActionName);

            // Clearing cache keys drops StartReadKey but keeps the user name. ClearStorageData
            // then removes that one key.
            Assert.True(storage.ClearCacheKeys());
            Assert.Null(storage.ReadIsolatedStorageSetting(key.StartReadKey));
            Assert.Equal("user", storage.ReadIsolatedStorageSetting(key.UserNameKey));
            storage.ClearStorageData(key.UserNameKey);
            Assert.Null(storage.ReadIsolatedStorageSetting(key.UserNameKey));
        }

        [Fact]
        public void FileCacheIsWrittenReadAndCleared()
        {
            storage.WriteFile("3_5_show", "<Zendenex>正文</Zendenex>", false);
            Assert.Equal("<Zendenex>正文</Zendenex>", storage.ReadFile("3_5_show", false));
            // Read with the last argument true, the same name gives an empty string.
            Assert.Equal(string.Empty, storage.ReadFile("3_5_show", true));
            // A 1x1 PNG, stored re-encoded as JPEG and read back as a bitmap.
            byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");
            // Written under the ContentFileKey folder but read back by the bare name p.jpg.
            storage.WriteZImg(new MemoryStream(png), key.ContentFileKey + "/p.jpg", false);
            Assert.Equal(1, storage.ReadZImg("p.jpg", false).PixelWidth);

            // ClearCacheFiles removes both the text file and the image: the file then reads as
            // empty and the image as null.
            Assert.True(storage.ClearCacheFiles(false));
            Assert.Equal(string.Empty, storage.ReadFile("3_5_show", false));
            Assert.Null(storage.ReadZImg("p.jpg", false));
        }

        [Fact]
        public void PostFileSendsGetAndMultipartPostAndHandsTheReplyToTheUiThread()
        {
            // Binding port 0 lets the system choose a free port. The probe is stopped at once so
            // that HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string baseUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            string posted = null;
            // Serves two requests. GET replies are gzip-compressed with a Content-Encoding header,
            // and POST requests have their content type and body recorded. GetContext throws once
            // the listener stops, which ends the thread.
            Thread server = new Thread(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    // The body is read before replying so that the POST's content can be checked
                    // afterwards.
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    byte[] reply = Encoding.UTF8.GetBytes("<Zendenex>" + context.Request.HttpMethod + " 回复</Zendenex>");
                    if (context.Request.HttpMethod == "POST")
                    {
                        posted = context.Request.ContentType + "\n" + body;
                    }
                    else
                    {
                        MemoryStream zipped = new MemoryStream();
                        using (GZipStream gzip = new GZipStream(zipped, CompressionMode.Compress))
                        {
                            gzip.Write(reply, 0, reply.Length);
                        }
                        reply = zipped.ToArray();
                        context.Response.AddHeader("Content-Encoding", "gzip");
                    }
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }
            });
            server.Start();
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // No proxy is set, so loopback requests go straight to the listener.
            WebRequest.DefaultWebProxy = null;
            try
            {
                Collection<string> replies = new Collection<string>();
                // Without IsPost the request is a GET. The reply must arrive decompressed once the
                // UI dispatcher has been pumped for up to twenty seconds.
                new API { Url = baseUrl + "content/List.ashx?ZID=3", APIDelegateProperty = replies.Add }.PostFile();
                Dispatcher.UI.RunPending(TimeSpan.FromSeconds(20));
                Assert.Equal("<Zendenex>GET 回复</Zendenex>", replies[0]);

                Files files = new Files();
                // The null entry sends nothing: the body holds a single part, for the real file.
                files.Add("file", null);
                files.Add("file", new UploadFile("uploadIMG.jpg", new MemoryStream(Encoding.ASCII.GetBytes("JPEGDATA"))));
                new API { Url = baseUrl + "action/Result.ashx", IsPost = true, Files = files, APIDelegateProperty = replies.Add }.PostFile();
                Dispatcher.UI.RunPending(TimeSpan.FromSeconds(20));
                Assert.Equal("<Zendenex>POST 回复</Zendenex>", replies[1]);
                // The boundary is the text from just past boundary= (nine characters) up to the
                // first newline, which ends the content type in posted.
                string boundary = posted.Substring(posted.IndexOf("boundary=") + 9, posted.IndexOf('\n') - posted.IndexOf("boundary=") - 9);
                // The body begins with CRLF before the first boundary line. Then come part headers
                // naming field file, the file name and image/jpeg, then the data, and finally the
                // closing boundary with two trailing dashes.
                Assert.Equal("multipart/form-data; boundary=" + boundary + "\n\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; "
                    + "filename=\"uploadIMG.jpg\"\r\nContent-Type: image/jpeg\r\n\r\nJPEGDATA\r\n--" + boundary + "--\r\n", posted);

                // A failed request hands on the error reply instead.
                listener.Stop();
                // Nothing answers now, and the reply handed on parses as a failed status.
                new API { Url = baseUrl + "content/List.ashx", APIDelegateProperty = replies.Add }.PostFile();
                Dispatcher.UI.RunPending(TimeSpan.FromSeconds(20));
                Assert.False(LoadXML.ReturnStatusInfo(replies[2]).Status);
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
                listener.Close();
            }
        }

        [Fact]
        public void UnbindingOnANewNotificationSetClosesTheOpenedChannel()
        {
            // Using loopback port 1 as the head makes the registration request fail.
            storage.WirteIsolatedStorageSetting(key.APIHeadKey, "http://127.0.0.1:1", false);
            storage.WirteIsolatedStorageSetting(key.NotificationSetKey, true, false);
            // PushNotification opens the channel named Channel1 and binds it to shell toasts.
            new NotificationSet().PushNotification();
            Assert.True(HttpNotificationChannel.Find("Channel1").IsShellToastBound);

            // Unbinding closes that channel, so Find returns null, and it stores false for the
            // notification setting.
            new NotificationSet().UnBindToShellToast();
            Assert.Null(HttpNotificationChannel.Find("Channel1"));
            Assert.False(Parse.ParseBool(storage.ReadIsolatedStorageSetting(key.NotificationSetKey)));
            // The registration request of PushNotification fails and its reply is handed on.
            Dispatcher.UI.RunPending(TimeSpan.FromSeconds(20));
        }
    }
}
