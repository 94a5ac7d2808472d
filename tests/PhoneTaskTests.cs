using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using CalraRel.Controls.UIControl;
using Microsoft.Phone.Controls;
using PhoneHost;
using StbImageWriteSharp;
using Xunit;
using ZENDENEX.MODEL.Basic;
using ZXing;
using ZXing.Common;

namespace CalraRel.Tests
{
    /// <summary>
    /// Phone tasks, the QR scan, the map and the ad callback: a channel's tile tapped on the home screen, then
    /// its tabs, each running its action as ZIDShow does.
    /// </summary>
    [Collection("server")]
    public class PhoneTaskTests
    {
        private readonly ServerFixture server;

        public PhoneTaskTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>A new account signed in, on the home screen with its channel tiles.</summary>
        private static Phone Home()
        {
            Phone phone = ChannelTests.SignedIn(null);
            ChannelTests.WaitFor(phone, "联系");
            return phone;
        }

        /// <summary>Taps what shows text (a tile, a tab's header), then waits until the screen shows seen; returns the screens seen.</summary>
        private static string Tap(Phone phone, string text, string seen)
        {
            phone.Tap(text);
            return ChannelTests.WaitFor(phone, seen);
        }

        /// <summary>Taps the QR tab (or the home bar's button), then runs the UI thread for seconds (the QR page's timer never lets it go idle); returns the screen.</summary>
        private static string Scan(Phone phone, double seconds, bool fromBar = false)
        {
            phone.Screen();
            if (fromBar)
            {
                phone.Bar("扫一扫");
            }
            else
            {
                phone.Tap("扫一扫");
            }
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds && !phone.Closed)
            {
                Dispatcher.UI.RunPending(TimeSpan.FromMilliseconds(50));
                phone.Settle();
            }
            return phone.Screen();
        }

        private static string Png(string text)
        {
            int size = 300;
            byte[] pixels = Enumerable.Repeat((byte)255, size * size * 4).ToArray();
            if (text != null)
            {
                BarcodeWriterPixelData writer = new BarcodeWriterPixelData
                {
                    Format = BarcodeFormat.QR_CODE,
                    Options = new EncodingOptions { Width = size, Height = size, Margin = 2 }
                };
                pixels = writer.Write(text).Pixels;
            }
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            using (FileStream stream = File.Create(path))
            {
                new ImageWriter().WritePng(pixels, size, size, ColorComponents.RedGreenBlueAlpha, stream);
            }
            return path;
        }

        [Fact]
        public void CallActionDialsTheNumber()
        {
            // The channel's first tab (客服电话) runs when its tabs load.
            Assert.Contains("opened: PhoneCallTask: 4008001234", Tap(Home(), "联系", "PhoneCallTask"));
        }

        [Fact]
        public void SmsAndWebActionsOpenTheBrowserAfterDecodingTheSource()
        {
            Phone phone = Home();
            Tap(phone, "联系", "PhoneCallTask");
            Assert.Contains("opened: WebBrowserTask: http://www.example.com/sms", Tap(phone, "短信", "WebBrowserTask"));
            Assert.Contains("opened: WebBrowserTask: http://www.example.com/", Tap(phone, "官网", "WebBrowserTask"));
            // No seed action carries a Base64 web source, so the decoding fallback runs on a hand-made one from the tab page.
            string base64 = Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes("http://www.example.com/b64")));
            Dispatcher.UI.BeginInvoke(() => PageNavigation.PageNavigate(phone.Page, new ActionItem { ActionType = 102, SourceID = base64 }, "/show/ZIDShow.xaml?selectIndex=0"));
            Assert.Contains("opened: WebBrowserTask: http://www.example.com/b64", ChannelTests.WaitFor(phone, "b64"));
        }

        [Fact]
        public void MediaActionPlaysTheDecodedMediaUri()
        {
            Phone phone = Home();
            Tap(phone, "媒体", "page: /show/OriginalShow.xaml");
            // Back while the original page still loads a link.
            ((WebBrowser)phone.Page.FindName("wbOriginal")).Navigate(new Uri("http://www.example.com/next"));
            phone.Back();
            Assert.False(phone.Closed);
            Assert.Contains("opened: MediaPlayerLauncher: http://media.example/video.mp4", Tap(phone, "视频", "MediaPlayerLauncher"));
        }

        [Fact]
        public void QrScanOfAUrlAsksThenOpensTheBrowserAndABlankImageFindsNothing()
        {
            Phone phone = Home();
            Tap(phone, "联系", "扫一扫");
            phone.File(Png("http://www.example.com/qr"));
            phone.Answer(true);
            string screen = Scan(phone, 1.5);
            Assert.StartsWith("page: /show/QRCode.xaml", screen);
            Assert.Contains("您是否要打开http://www.example.com/qr链接? [OK|Cancel] -> OK", screen);
            Assert.Contains("opened: WebBrowserTask: http://www.example.com/qr", screen);
            // The code still in view is not asked about again.
            Assert.Single(Regex.Matches(screen, "您是否要打开"));
            phone.Back();
            // Nor does the shutter key reach the camera of the page left.
            Dispatcher.UI.BeginInvoke(() => WindowsPhone.Device.PressShutterKeyHalfway());
            phone.Settle();
            Assert.False(phone.Closed);

            // Another tab first: tapping the selected tab again does not run it.
            Tap(phone, "官网", "WebBrowserTask");
            phone.File(Png(null));
            screen = Scan(phone, 1.5);
            Assert.StartsWith("page: /show/QRCode.xaml", screen);
            Assert.DoesNotContain("message box", screen);
            Assert.DoesNotContain("opened:", screen);
            phone.Back();
            phone.File(null);
            Assert.False(phone.Closed);
            Assert.NotEqual("/show/QRCode.xaml", phone.Frame.CurrentSource.OriginalString.Split('?')[0]);
        }

        [Fact]
        public void QrScanOfAShareLinkFromTheServerOpensTheSharedItem()
        {
            Phone phone = Home();
            Tap(phone, "阅读", "这是一段正文。");
            phone.Bar("短信分享");
            string link = Regex.Match(ChannelTests.WaitFor(phone, "SmsComposeTask"), @"http://s1\.\S+/\?AIID=\d+").Value;
            phone.Back();
            ChannelTests.WaitFor(phone, "联系");

            phone.File(Png(link));
            phone.Answer(true);
            string screen = Scan(phone, 1.5, true) + ChannelTests.WaitFor(phone, "这是一段正文。");
            Assert.Contains("您是否要打开" + link + "链接? [OK|Cancel] -> OK", screen);
            Assert.Contains("page: /show/ShowContent.xaml", screen);
            Assert.DoesNotContain("opened:", screen);
        }

        [Fact]
        public void MapShowsTheActionsPlaceOrTheListsRowsAsPinsWithDetailsOnTapUntilBack()
        {
            Phone phone = Home();
            Tap(phone, "媒体", "page: /show/OriginalShow.xaml");
            phone.Back();
            string screen = Tap(phone, "天安门", "Pushpin");
            Assert.Contains("Pushpin: 天安门", screen);
            Assert.Contains("Map zendenexMap: center 39.9087, 116.3975", screen);

            phone = Home();
            phone.Bar("更多频道");
            ChannelTests.WaitFor(phone, "周边");
            Tap(phone, "106", "Button 106: 删除");
            phone.Back();
            ChannelTests.WaitFor(phone, "周边");
            screen = Tap(phone, "周边", "Pushpin: 花店");
            Assert.StartsWith("/show/Map.xaml", phone.Frame.CurrentSource.OriginalString);
            Assert.Contains("Pushpin: 书店", screen);
            Assert.Contains("Pushpin: 花店", screen);
            phone.Tap("咖啡馆");
            screen = phone.Screen();
            Assert.Contains("地址：王府井大街8号", screen);
            Assert.DoesNotContain("Pushpin", screen);
            phone.Back();
            screen = phone.Screen();
            Assert.DoesNotContain("地址：", screen);
            Assert.Contains("Pushpin: 咖啡馆", screen);
        }

        [Fact]
        public void AdCallbackReachesTheServerForAShoppingUrlOnly()
        {
            Phone phone = Home();
            int before = server.Server.CallBacks.Count;
            Tap(phone, "媒体", "(web page http://www.example.com/)");
            Assert.Equal(before, server.Server.CallBacks.Count);
            // The seed links no shopping page, so the original page's browser goes to one as a link in it would.
            WebBrowser browser = (WebBrowser)phone.Page.FindName("wbOriginal");
            browser.Dispatcher.BeginInvoke(() => browser.Navigate(new Uri("http://a.m.taobao.com/i123.htm")));
            phone.Wait();
            Assert.Equal(before + 1, server.Server.CallBacks.Count);
        }
    }
}
