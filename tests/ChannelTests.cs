using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using PhoneHost;
using Xunit;
using ZENDENEX.API.objects;

namespace CalraRel.Tests
{
    /// <summary>
    /// Channels through the app as the phone starts it: opening a channel, its tabs, all channels and
    /// subscribing.
    /// </summary>
    [Collection("server")]
    public class ChannelTests
    {
        public ChannelTests(ServerFixture server)
        {
        }

        /// <summary>A new account (the server's quick registration), signed in, the app started at startUri.</summary>
        internal static Phone SignedIn(string startUri)
        {
            Phone.WipeStore();
            string token = XDocument.Parse(new WebClient().DownloadString("http://api.example/passport/UserRegAuto.ashx"))
                .Descendants("LoginStr").First().Value;
            new IsolatedStorage().WirteIsolatedStorageSetting(new StorageKey().EncryptUserInfoKey, token, true);
            Phone phone = new Phone();
            phone.Launch(startUri);
            phone.Wait();
            return phone;
        }
    }
}
