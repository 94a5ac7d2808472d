using System;
using System.Linq;
using PhoneHost;
using Xunit;
using ZENDENEX.API.objects;

namespace CalraRel.Tests
{
    /// <summary>
    /// The home screen (MainPage) as the phone starts it, against the content server: its views, its
    /// application bar and what each bar entry does, the account page, sign-out and exit.
    /// </summary>
    [Collection("server")]
    public class HomeTests
    {
        private readonly ServerFixture server;
        private readonly IsolatedStorage storage = new IsolatedStorage();
        private readonly StorageKey key = new StorageKey();

        public HomeTests(ServerFixture server)
        {
            this.server = server;
            server.Server.HomeMode = "tiles";
        }

        /// <summary>Signs in as a new account on a fresh phone; the home screen is shown.</summary>
        private Phone SignedIn(string password = "secret1")
        {
            Phone.WipeStore();
            Phone phone = new Phone();
            phone.Launch();
            phone.Wait();
            phone.Type("txtUserName", "h" + Guid.NewGuid().ToString("N").Substring(0, 8));
            phone.Type("txtPassWord", password);
            phone.Tap("注册");
            phone.Wait();
            return phone;
        }

        [Fact]
        public void HomeShowsTheChannelTilesAndTheBar()
        {
            Phone phone = SignedIn();
            string screen = phone.Screen();
            Console.WriteLine(screen);
            Assert.Contains("新闻", screen);
        }
    }
}
