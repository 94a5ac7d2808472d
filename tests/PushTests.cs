/*
 * Drives a simulated phone through push-notice scenarios against the shared content server,
 * checking screen text, stored settings and the server's recorded channel binding. Each test
 * starts from SignedIn, which wipes the phone store and registers a fresh account, so no test sees
 * another's settings or channel. Binding asks the server which URI it holds for the stored user,
 * and ChannelUri reads the phone's own channel. A registration counts as proved when those two
 * URIs match.
 */
using System;
using System.Linq;
using Microsoft.Phone.Notification;
using PhoneHost;
using Xunit;
using ZENDENEX.API.objects;

namespace CalraRel.Tests
{
    /// <summary>
    /// Push notices as the phone runs them, against the content server: the notification setting page,
    /// the channel's registration (on turning notices on and on each start), and starting the app from
    /// a notice's page URI.
    /// </summary>
    [Collection("server")]
    public class PushTests
    {
        private readonly ServerFixture server;
        private readonly IsolatedStorage storage = new IsolatedStorage();
        private readonly StorageKey key = new StorageKey();

        public PushTests(ServerFixture server)
        {
            this.server = server;
            // xUnit builds a new instance for each test method, so this runs before every test on
            // the one shared server.
            server.Server.HomeMode = "tiles";
        }

        /// <summary>Registers a new account on a fresh phone, which then shows the home screen.</summary>
        private static Phone SignedIn()
        {
            Phone.WipeStore();
            Phone phone = new Phone();
            phone.Launch();
            phone.Wait();
            // "p" plus the first 8 hex digits of a new Guid gives a 9-character name, so each call
            // registers an account the shared server has not seen.
            phone.Type("txtUserName", "p" + Guid.NewGuid().ToString("N").Substring(0, 8));
            phone.Type("txtPassWord", "secret1");
            phone.Tap("注册");
            // The first request of a process can start after Wait's quiet time: wait again until home shows.
            for (int i = 0; i < 5 && phone.Frame.CurrentSource.OriginalString.StartsWith("/Login"); i++)
            {
                // After at most five extra waits the phone is returned even if still on the login
                // page, and the caller's assertions then fail.
                phone.Wait();
            }
            return phone;
        }

        private string Binding()
        {
            // The stored encrypted user info identifies the user to the server, which returns null
            // while no channel is bound.
            return server.Server.PushBinding((string)storage.ReadIsolatedStorageSetting(key.EncryptUserInfoKey));
        }

        private static Uri ChannelUri()
        {
            HttpNotificationChannel channel = HttpNotificationChannel.Find("Channel1");
            // Null when no channel named "Channel1" exists. Callers that read AbsoluteUri need
            // notices turned on first.
            return channel == null ? null : channel.ChannelUri;
        }

        [Fact]
        public void TurningNoticesOnRegistersTheChannelAndOffUnbindsIt()
        {
            Phone phone = SignedIn();
            phone.Bar("通知设置");
            phone.Wait();
            Assert.Contains("ToggleSwitch notification: 推送通知已经关闭", phone.Screen());
            Assert.Null(Binding());

            phone.Tap("notification");
            phone.Wait();
            Assert.Contains("ToggleSwitch notification: 推送通知已经打开", phone.Screen());
            Assert.Equal(ChannelUri().AbsoluteUri, Binding());
            Assert.Equal(true, storage.ReadIsolatedStorageSetting(key.NotificationSetKey));

            phone.Tap("notification");
            phone.Wait();
            Assert.Contains("ToggleSwitch notification: 推送通知已经关闭", phone.Screen());
            Assert.Equal(false, storage.ReadIsolatedStorageSetting(key.NotificationSetKey));
            Assert.Null(HttpNotificationChannel.Find("Channel1"));
        }

        [Fact]
        public void EachStartRegistersAgainWhileNoticesAreOn()
        {
            Phone phone = SignedIn();
            phone.Bar("通知设置");
            phone.Tap("notification");
            phone.Wait();
            string first = Binding();

            phone.Launch();
            phone.Wait();
            // A restart with notices on opens a new channel URI and registers it, so the binding
            // changes.
            Assert.NotEqual(first, Binding());
            Assert.Equal(ChannelUri().AbsoluteUri, Binding());
            phone.Bar("通知设置");
            Assert.Contains("ToggleSwitch notification: 推送通知已经打开", phone.Screen());

            phone.Tap("notification");
            phone.Wait();
            // Once notices are off, a restart must leave this binding untouched and create no
            // channel.
            string last = Binding();
            phone.Launch();
            phone.Wait();
            Assert.Equal(last, Binding());
            Assert.Null(HttpNotificationChannel.Find("Channel1"));
        }

        [Fact]
        public void StartingFromANoticeOpensItsActionOrChannelOverTheHomeScreen()
        {
            Phone phone = SignedIn();
            phone.Launch("/MainPage.xaml?actionitem=301");
            phone.Wait();
            // Navigations holds only the latest launch: the start URI, then the page opened over
            // it.
            Assert.Equal(2, phone.Navigations.Count);
            Assert.StartsWith("/MainPage.xaml?actionitem=301", phone.Navigations[0]);
            Assert.StartsWith("/show/ShowForm.xaml", phone.Navigations[1]);

            phone.Launch("/MainPage.xaml?actionitems=101");
            phone.Wait();
            Assert.Equal(2, phone.Navigations.Count);
            Assert.StartsWith("/show/ShowList.xaml", phone.Navigations[1]);
            Assert.Contains("新闻", phone.Screen());
        }
    }
}
