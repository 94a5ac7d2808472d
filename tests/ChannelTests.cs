/*
 * Exercises the channel screens against the test server. SignedIn gets a token from the server's
 * quick registration, stores it and launches the app. WaitFor polls the screen text until a given
 * text appears, and Replying swaps the default web proxy for a local listener that answers every
 * request with one fixed body. Tests tap by visible text and assert on the accumulated screen
 * history, often cut at the last "page: " marker so that only the newest page counts. Subscribed
 * asks the server for the account's channel IDs to confirm that a subscription change reached it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using PhoneHost;
using Xunit;
using ZENDENEX.API.objects;

namespace CalraRel.Tests
{
    /// <summary>
    /// Channels through the app as the phone starts it: opening a channel from the home screen, a channel's
    /// tabs, all channels ("更多频道") and subscribing or unsubscribing one.
    /// </summary>
    [Collection("server")]
    public class ChannelTests
    {
        /// <summary>
        /// Taking the fixture makes xUnit create the shared server before these tests run.
        /// </summary>
        public ChannelTests(ServerFixture server)
        {
        }

        /// <summary>A new account (the server's quick registration), signed in, the app started at startUri.</summary>
        internal static Phone SignedIn(string startUri)
        {
            Phone.WipeStore();
            // The token is the first LoginStr element in the registration reply. Storing it where
            // the app keeps its token lets the launch skip the login page.
            string token = XDocument.Parse(new WebClient().DownloadString("http://api.example/passport/UserRegAuto.ashx"))
                .Descendants("LoginStr").First().Value;
            new IsolatedStorage().WirteIsolatedStorageSetting(new StorageKey().EncryptUserInfoKey, token, true);
            Phone phone = new Phone();
            phone.Launch(startUri);
            phone.Wait();
            return phone;
        }

        /// <summary>Waits until the screen shows text (a reply can come later than one quiet Wait); returns the screens seen.</summary>
        internal static string WaitFor(Phone phone, string text)
        {
            string seen = string.Empty;
            // At most ten Waits. Screens are appended rather than replaced, so a caller can assert
            // on anything shown along the way. If the text first appears after the third Wait,
            // seen holds three screens; if it never appears, all ten screens are returned and the
            // caller's assertions fail.
            for (int i = 0; i < 10 && !seen.Contains(text); i++)
            {
                phone.Wait();
                seen += phone.Screen();
            }
            return seen;
        }

        /// <summary>Runs act while every request gets body as its reply (a server that answers in a shape of its own), then points the proxy back.</summary>
        internal static void Replying(string body, Action act)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint to
            // build the proxy address.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Content-Length counts UTF-8 bytes, not characters, so a body with Chinese text still
            // gets the right length. Connection: close tells the client the reply ends with the
            // connection.
            byte[] reply = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: "
                + Encoding.UTF8.GetByteCount(body) + "\r\nConnection: close\r\n\r\n" + body);
            // A background thread, so that a blocked AcceptTcpClient cannot keep the test process
            // alive. The loop ends when listener.Stop makes AcceptTcpClient throw.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        {
                            StreamReader request = new StreamReader(client.GetStream(), Encoding.ASCII);
                            // The request line and headers are read up to the blank line and
                            // discarded; a request body is never read, since every request gets
                            // the same reply.
                            while (!string.IsNullOrEmpty(request.ReadLine()))
                            {
                            }
                            client.GetStream().Write(reply, 0, reply.Length);
                        }
                    }
                }
                catch (Exception)
                {
                    // The listener stopped.
                }
            }) { IsBackground = true }.Start();
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // Requests that use the default proxy now reach the listener whatever host they name,
            // so the app sees the fixed body for every URL.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            try
            {
                act();
            }
            finally
            {
                // Restored in finally, so a failing act does not leave later tests sending
                // requests to a stopped listener.
                WebRequest.DefaultWebProxy = proxy;
                listener.Stop();
            }
        }

        private static string[] Subscribed()
        {
            // Uses whichever token is stored at the moment of the call, so the list belongs to the
            // account the phone is signed in with.
            string token = (string)new IsolatedStorage().ReadIsolatedStorageSetting(new StorageKey().EncryptUserInfoKey);
            XDocument reply = XDocument.Parse(new WebClient().DownloadString("http://api.example/content/ZIDList.ashx?GetAll=0&ZID=0&EncryptUserInfo=" + token));
            return reply.Descendants("Item").Select(i => (string)i.Element("ZID")).ToArray();
        }

        [Fact]
        public void TappingAOneActionChannelOpensItsPage()
        {
            Phone phone = SignedIn(null);
            // The home screen fills in asynchronously, so each Tap first waits for its label to
            // appear.
            WaitFor(phone, "阅读");
            phone.Tap("阅读");
            Assert.Contains("page: /show/ShowContent.xaml", WaitFor(phone, "这是一段正文。"));
        }

        [Fact]
        public void AManyActionChannelOpensOneTabPerActionAndEachLoads()
        {
            Phone phone = SignedIn(null);
            WaitFor(phone, "图片");
            phone.Tap("图片");
            string screen = WaitFor(phone, "ImageShow.ashx?u=p1.png");
            Assert.Contains("page: /show/ZIDShow.xaml", screen);
            Assert.Contains("TextBlock: 精选", screen);
            phone.Tap("精选");
            Assert.Contains("保温杯", WaitFor(phone, "保温杯"));

            // An item opened from the second tab names that tab as the way back.
            phone.Back();
            WaitFor(phone, "专题");
            phone.Tap("专题");
            WaitFor(phone, "快讯");
            phone.Tap("快讯");
            WaitFor(phone, "道路施工");
            phone.Tap("道路施工");
            WaitFor(phone, "page: /show/ShowContent.xaml");
            // The last navigation is the item page, and its pageFrom carries the tab index,
            // counted from zero.
            Assert.EndsWith("pageFrom=/show/ZIDShow.xaml?selectIndex=1", phone.Navigations.Last());

            // Reopened with refresh (as a tab's Back result does), the page shows the saved tab.
            phone.Back();
            // Navigate is called through the UI dispatcher so that it runs on the thread the pages
            // use.
            System.Windows.Threading.Dispatcher.UI.BeginInvoke(() => phone.Page.NavigationService.Navigate(new Uri("/show/ZIDShow.xaml?selectIndex=1&refresh=1", UriKind.Relative)));
            screen = WaitFor(phone, "道路施工");
            // Only text after the last refresh page marker counts, so the tab content must have
            // been shown by the reopened page and not by an earlier screen.
            Assert.Contains("道路施工", screen.Substring(screen.LastIndexOf("page: /show/ZIDShow.xaml?selectIndex=1&refresh=1")));
        }

        [Fact]
        public void ATabOfEachListStylePagesOnBelowItsFirstPage()
        {
            Phone phone = SignedIn(null);
            // Each row gives the channel, the tab, an item on the tab's first page, and an item
            // expected to appear only after tapping 更多>>.
            foreach (string[] tab in new[]
            {
                new[] { "图片", "图片墙", "u=p3.png", "u=p4.png" }, new[] { "图片", "精选", "周末去哪儿", "本周推荐" },
                new[] { "专题", "快讯", "道路施工", "音乐节" }, new[] { "专题", "书架", "诗选", "游记" },
            })
            {
                // The channel is tapped only when the tab label is not already on screen, which is
                // the case after the previous row of the same channel.
                if (!phone.Screen().Contains("TextBlock: " + tab[1]))
                {
                    WaitFor(phone, tab[0]);
                    phone.Tap(tab[0]);
                }
                WaitFor(phone, tab[1]);
                phone.Tap(tab[1]);
                WaitFor(phone, tab[2]);
                phone.Tap("更多>>");
                string screen = WaitFor(phone, tab[3]);
                // Cut at the last page marker so that the checks below see only the current list.
                screen = screen.Substring(screen.LastIndexOf("page: "));
                Assert.False(phone.Closed, screen);
                // The first-page item must come before the newly loaded item, and the loading text
                // must be gone.
                Assert.True(screen.IndexOf(tab[2]) >= 0 && screen.IndexOf(tab[2]) < screen.IndexOf(tab[3]), screen);
                Assert.DoesNotContain("正在加载列表", screen);
                if (tab[1] == "精选")
                {
                    phone.Back();
                }
            }
        }

        [Fact]
        public void MoreChannelsListsEveryChannelMarkedSubscribedOrNot()
        {
            Phone phone = SignedIn(null);
            WaitFor(phone, "阅读");
            phone.Bar("更多频道");
            string screen = WaitFor(phone, "周边");
            // Each button is labelled with a channel ID and shows the action a tap would take: 添加
            // for a channel that is not subscribed, 删除 for one that is.
            Assert.Contains("page: /ChannleManage.xaml", screen);
            Assert.Contains("Button 106: 添加", screen);
            Assert.Contains("Button 101: 删除", screen);
        }

        [Fact]
        public void SubscribingAndUnsubscribingChangeTheServerAndTheNextHomeScreen()
        {
            Phone phone = SignedIn(null);
            WaitFor(phone, "阅读");
            phone.Bar("更多频道");
            WaitFor(phone, "周边");
            phone.Tap("106");
            // Each button flips once the server has answered; afterwards the server's own list is
            // checked directly.
            Assert.Contains("Button 106: 删除", WaitFor(phone, "Button 106: 删除"));
            phone.Tap("101");
            Assert.Contains("Button 101: 添加", WaitFor(phone, "Button 101: 添加"));
            Assert.Contains("106", Subscribed());
            Assert.DoesNotContain("101", Subscribed());

            // Counting first lets Skip keep only the navigations that Back causes: exactly one, to
            // MainPage with refresh=1.
            int navigations = phone.Navigations.Count;
            phone.Back();
            string home = WaitFor(phone, "周边");
            Assert.Contains("page: /MainPage.xaml", home);
            Assert.Equal(new[] { "/MainPage.xaml?refresh=1" }, phone.Navigations.Skip(navigations));
            Assert.DoesNotContain("新闻", home.Substring(home.LastIndexOf("page: /MainPage.xaml")));
        }

        [Fact]
        public void AFailedSubscriptionShowsTheServersReturnCode()
        {
            Phone phone = SignedIn("/ChannleManage.xaml");
            WaitFor(phone, "周边");
            // Replacing the stored token after the page has loaded makes the server reject the
            // subscribe request. Its message must then be shown while the button stays 添加.
            new IsolatedStorage().WirteIsolatedStorageSetting(new StorageKey().EncryptUserInfoKey, "unknown-token", true);
            phone.Answer(false);
            phone.Tap("106");
            string screen = WaitFor(phone, "Button 106");
            Assert.Contains("Button 106: 添加", screen);
            Assert.Contains("登录已失效，请重新登录", screen);
        }

        [Fact]
        public void ChannelRepliesWithoutAStatusOfferTheRetry()
        {
            Phone phone = SignedIn("/ChannleManage.xaml");
            WaitFor(phone, "周边");
            Replying("<Zendenex></Zendenex>", () =>
            {
                // The first answer takes the retry that the box offers and the second declines it,
                // so the failure box is expected exactly twice and the page must stay open.
                phone.Answer(true);
                phone.Answer(false);
                phone.Tap("106");
                string screen = WaitFor(phone, "loadText: 由于服务器返回数据格式错误");
                Assert.False(phone.Closed, screen);
                // Counts only the message-box lines in the history that carry the parse failure
                // text.
                Assert.Equal(2, screen.Split('\n').Count(l => l.StartsWith("message box: ") && l.Contains("数据解析失败")));
            });
        }
    }
}
