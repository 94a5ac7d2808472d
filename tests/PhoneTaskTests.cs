using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Threading;
using CalraRel.Controls.UIControl;
using PhoneHost;
using StbImageWriteSharp;
using Xunit;
using ZENDENEX.API.objects;
using ZENDENEX.MODEL.Basic;
using ZXing;
using ZXing.Common;

namespace CalraRel.Tests
{
    /// <summary>
    /// Phone tasks, the QR scan, the map and the ad callback: a channel's actions as the server lists them,
    /// run by the app's PageNavigation on the phone.
    /// </summary>
    [Collection("server")]
    public class PhoneTaskTests
    {
        private readonly ServerFixture server;

        public PhoneTaskTests(ServerFixture server)
        {
            this.server = server;
        }

        private static Phone Launch()
        {
            Phone.WipeStore();
            Phone phone = new Phone();
            phone.Launch();
            phone.Wait();
            return phone;
        }

        /// <summary>The channel's action items, as ZIDItems.ashx lists them.</summary>
        private static Collection<ActionItem> Actions(int zid)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return LoadXML.ReturnItemInfo(client.DownloadString(URLList.ActionItemsByZID(zid, 0))).ationItems;
            }
        }

        /// <summary>Runs the action as a ZIDShow tab does, then the UI thread until idle (or for seconds: the QR
        /// page's timer never lets it go idle); returns the screen.</summary>
        private static string Run(Phone phone, ActionItem action, double seconds = 0)
        {
            phone.Screen();
            Dispatcher.UI.BeginInvoke(() => PageNavigation.PageNavigate(phone.Page, action, "/show/ZIDShow.xaml?selectIndex=0"));
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds && !phone.Closed)
            {
                Dispatcher.UI.RunPending(TimeSpan.FromMilliseconds(50));
                phone.Settle();
            }
            if (seconds == 0)
            {
                phone.Wait();
            }
            return phone.Screen();
        }

        private static string Run(Phone phone, int zid, int actionType, double seconds = 0)
        {
            return Run(phone, Actions(zid).First(a => a.ActionType == actionType), seconds);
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
            Assert.Contains("opened: PhoneCallTask: 4008001234", Run(Launch(), 108, 100));
        }

        [Fact]
        public void SmsAndWebActionsOpenTheBrowserAfterDecodingTheSource()
        {
            Phone phone = Launch();
            Assert.Contains("opened: WebBrowserTask: http://www.example.com/sms", Run(phone, 108, 101));
            Assert.Contains("opened: WebBrowserTask: http://www.example.com/", Run(phone, 108, 102));
            string base64 = Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes("http://www.example.com/b64")));
            Assert.Contains("opened: WebBrowserTask: http://www.example.com/b64", Run(phone, new ActionItem { ActionType = 102, SourceID = base64 }));
        }

        [Fact]
        public void MediaActionPlaysTheDecodedMediaUri()
        {
            Assert.Contains("opened: MediaPlayerLauncher: http://media.example/video.mp4", Run(Launch(), 107, 13));
        }

        [Fact]
        public void QrScanOfAUrlAsksThenOpensTheBrowserAndABlankImageFindsNothing()
        {
            Phone phone = Launch();
            phone.File(Png("http://www.example.com/qr"));
            phone.Answer(true);
            string screen = Run(phone, 108, 103, 1.5);
            Assert.StartsWith("page: /show/QRCode.xaml", screen);
            Assert.Contains("您是否要打开http://www.example.com/qr链接? [OK|Cancel] -> OK", screen);
            Assert.Contains("opened: WebBrowserTask: http://www.example.com/qr", screen);
            phone.Back();

            phone.File(Png(null));
            screen = Run(phone, 108, 103, 1.5);
            Assert.StartsWith("page: /show/QRCode.xaml", screen);
            Assert.DoesNotContain("message box", screen);
            Assert.DoesNotContain("opened:", screen);
            phone.Back();
            phone.File(null);
            Assert.False(phone.Closed);
            Assert.NotEqual("/show/QRCode.xaml", phone.Frame.CurrentSource.OriginalString.Split('?')[0]);
        }

        [Fact]
        public void MapShowsTheActionsPlaceOrTheListsRowsAsPinsWithDetailsOnTapUntilBack()
        {
            Phone phone = Launch();
            string screen = Run(phone, 107, 16);
            Assert.Contains("Pushpin: 天安门", screen);
            Assert.Contains("Map zendenexMap: center 39.9087, 116.3975", screen);

            screen = Run(phone, 106, 1);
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
            Phone phone = Launch();
            int before = server.Server.CallBacks.Count;
            Dispatcher.UI.BeginInvoke(() => Function.CheckTabbaoUrl("http://www.example.com/i1.htm"));
            Dispatcher.UI.BeginInvoke(() => Function.CheckTabbaoUrl("http://a.m.taobao.com/i123.htm"));
            phone.Wait();
            Assert.Equal(before + 1, server.Server.CallBacks.Count);
        }
    }
}
