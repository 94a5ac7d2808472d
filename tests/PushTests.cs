using System;
using System.Linq;
using Microsoft.Phone.Notification;
using PhoneHost;
using Xunit;
using Xunit.Abstractions;
using ZENDENEX.API.objects;

namespace CalraRel.Tests
{
    [Collection("server")]
    public class PushTests
    {
        private readonly ServerFixture server;
        private readonly ITestOutputHelper output;
        private readonly IsolatedStorage storage = new IsolatedStorage();
        private readonly StorageKey key = new StorageKey();

        public PushTests(ServerFixture server, ITestOutputHelper output)
        {
            this.server = server;
            this.output = output;
        }

        [Fact]
        public void Scratch()
        {
            Phone.WipeStore();
            Phone phone = new Phone();
            phone.Launch();
            phone.Wait();
            phone.Type("txtUserName", "demo");
            phone.Type("txtPassWord", "demo123");
            phone.Tap("登录");
            phone.Wait();
            output.WriteLine(string.Join("\n", phone.Navigations) + phone.Screen());
            string token = (string)storage.ReadIsolatedStorageSetting(key.EncryptUserInfoKey);
            phone.Launch("/Notification.xaml");
            phone.Wait();
            output.WriteLine(phone.Screen());
            phone.Tap("notification");
            phone.Wait();
            output.WriteLine(phone.Screen());
            output.WriteLine("binding " + server.Server.PushBinding(token) + " channel " + HttpNotificationChannel.Find("Channel1")?.ChannelUri);
            output.WriteLine("isopen " + storage.ReadIsolatedStorageSetting(key.NotificationSetKey));
            phone.Tap("notification");
            phone.Wait();
            output.WriteLine(phone.Screen());
            output.WriteLine("isopen " + storage.ReadIsolatedStorageSetting(key.NotificationSetKey) + " channel " + HttpNotificationChannel.Find("Channel1"));
        }
    }
}
