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

        private static Phone Content501()
        {
            Phone phone = ChannelTests.SignedIn("/ChannleManage.xaml");
            phone.Tap("阅读");
            phone.Wait();
            return phone;
        }

        private static string Last(Phone phone)
        {
            return phone.Navigations.Last();
        }

        private string Requests(Action act)
        {
            StringWriter log = new StringWriter();
            server.Server.Log = TextWriter.Synchronized(log);
            act();
            server.Server.Log = null;
            return log.ToString();
        }

        [Fact]
        public void ContentShowsItsTextImagesAndLinksAndEachLinkDoesItsJob()
        {
            Phone phone = Content501();
            Assert.StartsWith("/show/ShowContent.xaml", Last(phone));
            string screen = phone.Screen();
            Assert.Contains("这是一段正文。", screen);
            Assert.Contains("(image http://api.example/utility/ImageShow.ashx?u=p1.png)", screen);
            Assert.Contains("[1 下一章]", screen);
            Assert.Contains("bar: [短信分享] [刷新] [收藏] [看图]", screen);

            phone.Link("下一章");
            phone.Wait();
            screen = phone.Screen();
            Assert.Contains("原样显示的网页。", screen);
            Assert.Contains("[返回]", screen);
            phone.Bar("返回");
            phone.Wait();
            screen = phone.Screen();
            Assert.True(screen.Contains("这是一段正文。"), screen);

            phone.Link("相关文章");
            phone.Wait();
            Assert.Contains("示例内容服务。", phone.Screen());
            phone.Bar("返回");
            phone.Wait();

            phone.Link("收藏本文");
            phone.Wait();
            Assert.Contains("收藏成功", phone.Screen());

            phone.Link("推荐：关于");
            phone.Wait();
            Assert.StartsWith("/show/ShowContent.xaml", Last(phone));
            Assert.Contains("示例内容服务。", phone.Screen());
            phone.Back();
            phone.Wait();

            phone.Link("图片频道");
            phone.Wait();
            Assert.Contains("/show/ZIDShow.xaml", Last(phone));
        }

        [Fact]
        public void FontSizeAndRefreshFetchTheContentAgain()
        {
            Phone phone = Content501();
            string requests = Requests(() =>
            {
                phone.Bar("大字体");
                phone.Wait();
            });
            Assert.Contains("/content/Show.ashx", requests);
            Controls.Show show = (Controls.Show)((Grid)phone.Page.FindName("Main")).Children[0];
            Assert.Contains("font-size:28", show.WebHtml);

            requests = Requests(() =>
            {
                phone.Bar("刷新");
                phone.Wait();
            });
            Assert.Contains("/content/Show.ashx", requests);
            Assert.Contains("这是一段正文。", phone.Screen());
        }

        [Fact]
        public void SmsShareHandsThePhoneTheTitleAndTheShareUrl()
        {
            Phone phone = Content501();
            phone.Bar("短信分享");
            phone.Wait();
            Assert.Matches(@"opened: SmsComposeTask: .*欢迎使用.*http://s1\.share\.example/\?AIID=\d+", phone.Screen());
        }

        [Fact]
        public void OriginalPageOpensFromAWebLinkWithBackForwardAndRefresh()
        {
            Phone phone = Content501();
            phone.Link("外部网页");
            phone.Wait();
            Assert.StartsWith("/show/OriginalShow.xaml", Last(phone));
            Assert.Contains("(web page http://www.example.com/)", phone.Screen());

            WebBrowser browser = (WebBrowser)phone.Page.FindName("wbOriginal");
            browser.Dispatcher.BeginInvoke(() => browser.Navigate(new Uri("http://www.example.com/second")));
            phone.Wait();
            phone.Bar("后退");
            phone.Wait();
            Assert.Contains("(web page http://www.example.com/)", phone.Screen());
            phone.Bar("向前");
            phone.Wait();
            Assert.Contains("(web page http://www.example.com/second)", phone.Screen());
            phone.Bar("刷新");
            phone.Wait();
            Assert.Contains("(web page http://www.example.com/second)", phone.Screen());
        }

        [Fact]
        public void PicturesOpenFromImageLinksAndPictureActions()
        {
            Phone phone = Content501();
            phone.Answer(true);
            phone.Link("(image http://api.example/utility/ImageShow.ashx?u=p2.png)");
            phone.Wait();
            Assert.True(Last(phone).StartsWith("/show/ShowImage.xaml?url=p2.png"), Last(phone));
            Assert.Contains("ImageShow.ashx?u=p2.png", phone.Screen());
            phone.Back();
            phone.Wait();

            phone.Answer(false);
            phone.Link("(image http://api.example/utility/ImageShow.ashx?u=p3.png)");
            phone.Wait();
            Assert.Contains("ImageShow.ashx?u=p3.png", phone.Screen());
            phone.Back();
            phone.Wait();

            phone.Bar("看图");
            phone.Wait();
            Assert.Contains("ImageShow.ashx?u=p1.png", phone.Screen());
        }

        [Fact]
        public void DownloadLinkHandsTheDecodedAddressToThePhonesBrowser()
        {
            Phone phone = Content501();
            phone.Answer(true);
            phone.Link("音乐文件");
            phone.Wait();
            Assert.Contains("opened: WebBrowserTask: http://media.example/music.mp3", phone.Screen());
        }
    }
}
