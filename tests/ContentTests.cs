/*
 * Drives the whole app through the PhoneHost Phone. Content501 signs in on the channel management
 * page through ChannelTests.SignedIn, taps the 阅读 channel and waits until the body text of content
 * 501 is on screen, then hands that render back. Tests then follow links, bar entries and prompts.
 * They check the text render from WaitFor or Screen together with the frame's navigation history.
 * Requests attaches a log to the content server only while an action runs, so a test can see which
 * server handlers that action called.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using PhoneHost;
using Xunit;

namespace CalraRel.Tests
{
    /// <summary>
    /// Content through the app as the phone starts it: channel 104 (阅读) opens content 501, whose links,
    /// bar and menu are followed; the original web page and the picture page.
    /// </summary>
    [Collection("server")]
    public class ContentTests
    {
        private readonly ServerFixture server;

        public ContentTests(ServerFixture server)
        {
            this.server = server;
        }

        private static Phone Content501(out string screen)
        {
            Phone phone = ChannelTests.SignedIn("/ChannleManage.xaml");
            ChannelTests.WaitFor(phone, "阅读");
            phone.Tap("阅读");
            // WaitFor returns the render once the text appears, so callers can assert on screen
            // without waiting again.
            screen = ChannelTests.WaitFor(phone, "这是一段正文。");
            return phone;
        }

        private string Requests(Action act)
        {
            StringWriter log = new StringWriter();
            // Wrapped with TextWriter.Synchronized so that concurrent writes into the log are
            // serialized. The log is detached right after the action so that later requests do not
            // land in it.
            server.Server.Log = TextWriter.Synchronized(log);
            act();
            server.Server.Log = null;
            return log.ToString();
        }

        [Fact]
        public void ContentShowsItsTextImagesAndLinksAndEachLinkDoesItsJob()
        {
            string screen;
            Phone phone = Content501(out screen);
            Assert.StartsWith("/show/ShowContent.xaml", phone.Navigations.Last());
            // Pictures are rendered through the ImageShow.ashx handler on the stored API head,
            // with the picture name passed in u.
            Assert.Contains("(image http://api.example/utility/ImageShow.ashx?u=p1.png)", screen);
            Assert.Contains("[1 下一章]", screen);
            Assert.Contains("bar: [短信分享] [刷新] [收藏] [看图]", screen);

            // 下一章 leads to a page shown as the server sent it, whose bar offers 返回. Tapping 返回
            // brings content 501 back.
            phone.Link("下一章");
            Assert.Contains("[返回]", ChannelTests.WaitFor(phone, "原样显示的网页。"));
            phone.Bar("返回");
            Assert.Contains("这是一段正文。", ChannelTests.WaitFor(phone, "这是一段正文。"));

            phone.Link("相关文章");
            Assert.Contains("示例内容服务。", ChannelTests.WaitFor(phone, "示例内容服务。"));
            phone.Bar("返回");
            ChannelTests.WaitFor(phone, "这是一段正文。");

            phone.Link("收藏本文");
            Assert.Contains("收藏成功", ChannelTests.WaitFor(phone, "收藏成功"));

            phone.Link("推荐：关于");
            Assert.Contains("示例内容服务。", ChannelTests.WaitFor(phone, "示例内容服务。"));
            // Two ShowContent entries in the history show that the recommended link navigated to a
            // new content page rather than reloading the current one.
            Assert.Equal(2, phone.Navigations.Count(n => n.StartsWith("/show/ShowContent.xaml")));
            phone.Back();
            phone.Wait();

            phone.Link("图片频道");
            ChannelTests.WaitFor(phone, "page: /show/ZIDShow.xaml");
            Assert.Contains("/show/ZIDShow.xaml", phone.Navigations.Last());
        }

        [Fact]
        public void FontSizeAndRefreshFetchTheContentAgain()
        {
            string screen;
            Phone phone = Content501(out screen);
            string requests = Requests(() =>
            {
                phone.Bar("大字体");
                ChannelTests.WaitFor(phone, "这是一段正文。");
            });
            // A new Show.ashx request shows that 大字体 fetched the content again. The Main grid's
            // first child is the Show control, and its HTML now uses font size 28.
            Assert.Contains("/content/Show.ashx", requests);
            Controls.Show show = (Controls.Show)((Grid)phone.Page.FindName("Main")).Children[0];
            Assert.Contains("font-size:28", show.WebHtml);

            requests = Requests(() =>
            {
                phone.Bar("刷新");
                ChannelTests.WaitFor(phone, "这是一段正文。");
            });
            Assert.Contains("/content/Show.ashx", requests);
        }

        [Fact]
        public void SmsShareHandsThePhoneTheTitleAndTheShareUrl()
        {
            string screen;
            Phone phone = Content501(out screen);
            phone.Bar("短信分享");
            // The message holds the title and a share address carrying a numeric AIID from the
            // server.
            Assert.Matches(@"opened: SmsComposeTask: .*欢迎使用.*http://s1\.\S+/\?AIID=\d+", ChannelTests.WaitFor(phone, "SmsComposeTask"));

            // A URL that leaves no room for the title is sent whole, without the title.
            string url = "http://s1.zendenex.cn/?AIID=1&u=" + new string('a', 140);
            // Called directly with a URL longer than 140 characters. The opened task shows only
            // the 与您分享： prefix followed by the URL.
            Controls.UIControl.Function.ContentShareBySms(new ZENDENEX.MODEL.SmsShareInfo { Title = "欢迎使用", URL = url });
            Assert.Contains("opened: SmsComposeTask: (与您分享：)" + url, phone.Screen());
        }

        [Fact]
        public void OriginalPageOpensFromAWebLinkWithBackForwardAndRefresh()
        {
            string screen;
            Phone phone = Content501(out screen);
            phone.Link("外部网页");
            Assert.Contains("page: /show/OriginalShow.xaml", ChannelTests.WaitFor(phone, "(web page http://www.example.com/)"));

            WebBrowser browser = (WebBrowser)phone.Page.FindName("wbOriginal");
            // Navigate is queued on the browser's dispatcher so that it runs on the UI thread. The
            // second page gives 后退 and 向前 something to move between.
            browser.Dispatcher.BeginInvoke(() => browser.Navigate(new Uri("http://www.example.com/second")));
            ChannelTests.WaitFor(phone, "(web page http://www.example.com/second)");
            phone.Bar("后退");
            Assert.Contains("(web page http://www.example.com/)", ChannelTests.WaitFor(phone, "(web page http://www.example.com/)"));
            phone.Bar("向前");
            Assert.Contains("(web page http://www.example.com/second)", ChannelTests.WaitFor(phone, "(web page http://www.example.com/second)"));
        }

        [Fact]
        public void PicturesOpenFromImageLinksAndPictureActions()
        {
            string screen;
            Phone phone = Content501(out screen);
            // Answer presets the reply to the next confirmation. With yes, the image page opens
            // with url=p2.png in its query. With no, the image page still opens, and only its path
            // is checked.
            phone.Answer(true);
            phone.Link("(image http://api.example/utility/ImageShow.ashx?u=p2.png)");
            Assert.Contains("page: /show/ShowImage.xaml?url=p2.png", ChannelTests.WaitFor(phone, "ImageShow.ashx?u=p2.png"));
            phone.Back();
            phone.Wait();

            phone.Answer(false);
            phone.Link("(image http://api.example/utility/ImageShow.ashx?u=p3.png)");
            Assert.Contains("page: /show/ShowImage.xaml", ChannelTests.WaitFor(phone, "ImageShow.ashx?u=p3.png"));
            phone.Back();
            phone.Wait();

            phone.Bar("看图");
            Assert.Contains("page: /show/ShowImage.xaml", ChannelTests.WaitFor(phone, "ImageShow.ashx?u=p1.png"));
        }

        [Fact]
        public void DownloadLinkHandsTheDecodedAddressToThePhonesBrowser()
        {
            string screen;
            Phone phone = Content501(out screen);
            phone.Answer(true);
            phone.Link("音乐文件");
            // The download link's address reaches the phone's browser task in plain, decoded form.
            Assert.Contains("opened: WebBrowserTask: http://media.example/music.mp3", ChannelTests.WaitFor(phone, "WebBrowserTask"));
        }
    }
}
