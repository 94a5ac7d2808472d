// Stand-in for the product's content server, which can't be had here. A small Kestrel web server on
// 127.0.0.1 that answers whatever host a request names (runs point http_proxy at it), serving every
// address that URLList builds and HtmlShow links to. Replies are computed from seed.xml (shipped
// beside it) and from the state that calls change while it runs; see Handlers.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ContentServer
{
    public sealed partial class Server : IDisposable
    {
        private readonly WebApplication app;
        private readonly XElement seed;
        private readonly byte[] png;
        private readonly object gate = new object();

        /// <summary>The port it listens on (the real one when started on port 0).</summary>
        public int Port { get; private set; }

        /// <summary>What the home reply (ZIDList.ashx?GetAll=0&amp;ZID=0) carries besides the channels:
        /// "tiles" (nothing: the app shows channel tiles), "html" (OrgHTML linking each channel),
        /// "web" (the seed's WebModeInfo) or "html5" (WebMode 1, opening content 501's address on this server).
        /// May be changed while it runs.</summary>
        public string HomeMode { get; set; } = "tiles";

        /// <summary>Where each request is logged, one line each; null for none.</summary>
        public TextWriter Log { get; set; }

        public static void Main(string[] args)
        {
            if (args.Length == 0 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: ContentServer PORT [--home tiles|html|web|html5]");
                Environment.Exit(2);
                return;
            }
            Server server = Start(port);
            int i = Array.IndexOf(args, "--home");
            if (i > 0 && i + 1 < args.Length)
            {
                server.HomeMode = args[i + 1];
            }
            server.Log = Console.Out;
            Console.WriteLine("content server on 127.0.0.1:" + server.Port + ", home " + server.HomeMode + "; set http_proxy=http://127.0.0.1:" + server.Port);
            server.app.WaitForShutdown();
        }

        /// <summary>Starts a server on 127.0.0.1:port (0 picks a free port) with the seed beside this assembly.</summary>
        public static Server Start(int port)
        {
            return new Server(port, AppContext.BaseDirectory);
        }

        private Server(int port, string dir)
        {
            seed = XElement.Load(Path.Combine(dir, "seed.xml"));
            png = File.ReadAllBytes(Path.Combine(dir, "image.png"));
            LoadAccounts();
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = dir });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
            app = builder.Build();
            app.Run(Handle);
            app.StartAsync().GetAwaiter().GetResult();
            Port = new Uri(app.Urls.First()).Port;
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }

        private async Task Handle(HttpContext ctx)
        {
            IFormCollection form = null;
            if (ctx.Request.HasFormContentType)
            {
                try
                {
                    form = await ctx.Request.ReadFormAsync();
                }
                catch (Exception)
                {
                    // A multipart body with no part at all is still a valid submit without a file.
                }
            }
            string path = ctx.Request.Path.Value.ToLowerInvariant();
            object reply;
            lock (gate)
            {
                try
                {
                    reply = Route(path, new Req(ctx, form));
                }
                catch (Fail f)
                {
                    reply = Failed(f.Message);
                }
            }
            if (reply == null)
            {
                ctx.Response.StatusCode = 404;
                reply = Failed("未知接口 " + path);
            }
            if (Log != null)
            {
                Log.WriteLine(ctx.Request.Method + " " + ctx.Request.Host + ctx.Request.Path + ctx.Request.QueryString + " -> " + (reply is byte[] ? "image" : ((XElement)reply).Element("StatusInfo").Element("ReturnCode").Value));
            }
            if (reply is byte[] bytes)
            {
                ctx.Response.ContentType = "image/png";
                await ctx.Response.Body.WriteAsync(bytes);
            }
            else
            {
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                await ctx.Response.WriteAsync(((XElement)reply).ToString(SaveOptions.DisableFormatting));
            }
        }

        /// <summary>One request: its query (first value of a repeated key wins), form and host.</summary>
        private sealed class Req
        {
            public readonly HttpContext Ctx;
            public readonly IFormCollection Form;

            public Req(HttpContext ctx, IFormCollection form)
            {
                Ctx = ctx;
                Form = form;
            }

            public string Q(string key)
            {
                return Ctx.Request.Query[key].FirstOrDefault() ?? "";
            }

            public long L(string key)
            {
                return long.TryParse(Q(key), out long v) ? v : 0;
            }

            public int I(string key)
            {
                return (int)L(key);
            }

            public string Host
            {
                get { return Ctx.Request.Host.Value; }
            }
        }

        /// <summary>A bad request: answered with Status 0 and the message as ReturnCode.</summary>
        private sealed class Fail : Exception
        {
            public Fail(string why) : base(why)
            {
            }
        }

        private static void Need(bool ok, string why)
        {
            if (!ok)
            {
                throw new Fail(why);
            }
        }

        private static XElement Status(bool ok, string code)
        {
            return new XElement("StatusInfo", new XElement("Status", ok ? 1 : 0), new XElement("ReturnCode", code),
                new XElement("ErrorDetailCode"), new XElement("Version", 2));
        }

        private static XElement Failed(string why)
        {
            return new XElement("Zendenex", Status(false, why));
        }

        private static XElement Ok(string code, params object[] content)
        {
            return new XElement("Zendenex", Status(true, code), content);
        }

        private static XElement Page(int current, int size, int total, XElement next)
        {
            return new XElement("PageInfo", new XElement("CurrentPage", current), new XElement("PageSize", size),
                new XElement("TotalCounts", total), new XElement("TotalPages", Math.Max(1, (total + size - 1) / Math.Max(1, size))), next);
        }

        /// <summary>Seed attributes that steer the server and are not sent.</summary>
        private static readonly string[] ServerOnly = { "Default", "Parent", "PageSize", "Next", "Cata", "IsStartUp" };

        /// <summary>Seed element to reply element: each attribute becomes a child element of the same name;
        /// "~name" becomes the image address of name on the host that was asked.</summary>
        private static XElement Expand(XElement e, Req r)
        {
            XElement x = new XElement(e.Name);
            foreach (XAttribute a in e.Attributes().Where(a => !ServerOnly.Contains(a.Name.LocalName)))
            {
                x.Add(new XElement(a.Name, a.Value.StartsWith("~") ? "http://" + r.Host + "/utility/ImageShow.ashx?u=" + a.Value.Substring(1) : a.Value));
            }
            foreach (XNode n in e.Nodes())
            {
                x.Add(n is XElement c ? Expand(c, r) : n);
            }
            return x;
        }

        private static IEnumerable<XElement> ExpandAll(IEnumerable<XElement> es, Req r)
        {
            return es.Select(e => Expand(e, r)).ToList();
        }

        private static string A(XElement e, string name)
        {
            return (string)e.Attribute(name) ?? "";
        }

        private IEnumerable<XElement> Seed(string group)
        {
            return seed.Element(group).Elements();
        }

        private object Route(string path, Req r)
        {
            switch (path)
            {
                case "/passport/userlogin.ashx": return Login(r);
                case "/passport/userreg.ashx": return Register(r);
                case "/passport/userregauto.ashx": return RegisterAuto(r);
                case "/passport/userpswedit.ashx": return PasswordEdit(r);
                case "/passport/usernameedit.ashx": return NickNameEdit(r);
                case "/content/zidlist.ashx": return ChannelList(r);
                case "/content/ziditems.ashx": return ChannelItems(r);
                case "/content/zidadd.ashx": return ChannelAdd(r);
                case "/content/ziddel.ashx": return ChannelDel(r);
                case "/content/list.ashx": return List(r);
                case "/content/show.ashx": return Content(r, Seed("Contents").FirstOrDefault(c => A(c, "SourceID") == r.Q("SourceID")));
                case "/content/share2aiid.ashx": return Share(r);
                case "/content/share2actionitem.ashx": return SharedActionItem(r);
                case "/content/zactionitem.ashx": return ActionItemById(r);
                case "/action/show.ashx": return Form(r);
                case "/action/catalog.ashx": return Catalog(r);
                case "/action/result.ashx": return Result(r);
                case "/utility/htmlshow.ashx": return Content(r, Seed("Contents").FirstOrDefault(c => A(c, "URL") != "" && A(c, "URL") == r.Q("u")));
                case "/utility/imageshow.ashx": return Image(r.Q("u"));
                case "/utility/imagedown.ashx": return Image(r.Q("p"));
                case "/utility/notify.ashx": return Notify(r);
                case "/utility/netcallback.xml": return NetCallBack(r);
                case "/dz/dzuser.ashx": return DZUser(r);
                case "/apns/bind.ashx": return Bind(r);
                default: return null;
            }
        }
    }
}
