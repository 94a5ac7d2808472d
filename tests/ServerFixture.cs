using System;
using System.Net;
using Xunit;

namespace CalraRel.Tests
{
    /// <summary>
    /// Starts the replacement content server (stubs/ContentServer) once, on a free loopback port, and
    /// points WebRequest.DefaultWebProxy at it, so the library's and the app's requests to
    /// http://api.example reach it. Stopped when the collection ends.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public ServerFixture()
        {
            Server = ContentServer.Server.Start(0);
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Server.Port);
        }

        public ContentServer.Server Server { get; private set; }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>
    /// The test classes that need the server: mark them [Collection("server")] and take a
    /// ServerFixture in the constructor. They run one after another, sharing one server.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
