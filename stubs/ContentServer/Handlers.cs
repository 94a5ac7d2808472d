// Stand-in for the product's content server: the replies, one method per address, and the state
// that the calls change while it runs (accounts, login tokens, subscriptions, push bindings, shares,
// ad callbacks). A reply is computed from seed.xml and the request; a bad request throws Fail.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;

namespace ContentServer
{
    public sealed partial class Server
    {
        private sealed class Account
        {
            public string UserName, PassWord, NickName, Email = "", Mobile = "";
            public List<int> Zids;
        }

        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();
        private readonly Dictionary<string, string> pushBindings = new Dictionary<string, string>();
        private readonly List<string> shares = new List<string>();
        private readonly List<string> callBacks = new List<string>();
        private int autoNumber = 10000;

        /// <summary>The push channel URI bound with this login token (Bind.ashx), or null.</summary>
        public string PushBinding(string loginStr)
        {
            lock (gate)
            {
                return pushBindings.TryGetValue(loginStr, out string uri) ? uri : null;
            }
        }

        /// <summary>The U values of the ad callbacks received (NetCallBack.xml).</summary>
        public IList<string> CallBacks
        {
            get { lock (gate) { return callBacks.ToList(); } }
        }

        private void LoadAccounts()
        {
            foreach (XElement a in Seed("Accounts"))
            {
                NewAccount(A(a, "UserName"), A(a, "PassWord"), A(a, "NickName")).Zids = A(a, "ZIDs").Split(',').Select(int.Parse).ToList();
            }
        }

        private Account NewAccount(string name, string password, string nickName)
        {
            Account a = new Account { UserName = name, PassWord = password, NickName = nickName == "" ? name : nickName, Zids = DefaultZids() };
            accounts[name] = a;
            return a;
        }

        private List<int> DefaultZids()
        {
            return Seed("Channels").Where(c => A(c, "Default") == "true").Select(Zid).ToList();
        }

        private string Token(Account a)
        {
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = a;
            return token;
        }

        /// <summary>The account of the request's EncryptUserInfo; a missing or unknown token is anonymous,
        /// or a bad request where an account is needed.</summary>
        private Account Who(Req r, bool need)
        {
            string token = r.Q("EncryptUserInfo");
            if (tokens.TryGetValue(token, out Account a))
            {
                return a;
            }
            Need(!need, token == "" ? "请先登录" : "登录已失效，请重新登录");
            return null;
        }

        #region passport
        private XElement Login(Req r)
        {
            Need(accounts.TryGetValue(r.Q("UserName"), out Account a), "用户不存在");
            Need(a.PassWord == r.Q("PassWord"), "密码错误");
            return Ok("登录成功", new XElement("LoginStr", Token(a)), new XElement("UserName", a.UserName), new XElement("NickName", a.NickName));
        }

        private XElement Register(Req r)
        {
            string name = r.Q("UserName"), password = r.Q("PassWord");
            Need(name != "", "请输入用户名");
            Need(!accounts.ContainsKey(name), "用户名已存在");
            Need(password.Length >= 6, "密码至少6位");
            Account a = NewAccount(name, password, r.Q("NickName"));
            return Ok("注册成功", new XElement("LoginStr", Token(a)), new XElement("UserName", a.UserName));
        }

        private XElement RegisterAuto(Req r)
        {
            string name;
            do
            {
                name = "wp" + ++autoNumber;
            }
            while (accounts.ContainsKey(name));
            Account a = NewAccount(name, Random.Shared.Next(100000, 1000000).ToString(), "");
            return Ok("注册成功", new XElement("UserName", a.UserName), new XElement("PassWord", a.PassWord), new XElement("LoginStr", Token(a)));
        }

        private XElement PasswordEdit(Req r)
        {
            Account a = Who(r, true);
            Need(r.Q("OldPassWord") == a.PassWord, "原密码错误");
            Need(r.Q("NewPassWord").Length >= 6, "新密码至少6位");
            a.PassWord = r.Q("NewPassWord");
            a.Email = r.Q("Email") == "" ? a.Email : r.Q("Email");
            a.Mobile = r.Q("Mobile") == "" ? a.Mobile : r.Q("Mobile");
            return Ok("密码修改成功");
        }

        private XElement NickNameEdit(Req r)
        {
            Account a = Who(r, true);
            string nick = r.Q("NickName");
            Need(nick != "" && nick.Length <= 20, "昵称须为1到20个字");
            a.NickName = nick;
            return Ok("昵称修改成功", new XElement("NickName", nick));
        }

        private XElement DZUser(Req r)
        {
            Account a = Who(r, true);
            return Ok("成功", new XElement("UserName", a.UserName), new XElement("NickName", a.NickName));
        }
        #endregion

        #region channels
        private static int Zid(XElement channel)
        {
            return int.Parse(A(channel, "ZID"));
        }

        private XElement Channel(int zid)
        {
            return Seed("Channels").FirstOrDefault(c => Zid(c) == zid);
        }

        private List<int> Subs(Account a)
        {
            return a == null ? DefaultZids() : a.Zids;
        }

        /// <summary>ZIDList.ashx: all channels (GetAll=1) or the subscribed ones (the default ones when
        /// anonymous), children of ZID; the home call (GetAll=0, ZID=0) also carries the Home fields.</summary>
        private XElement ChannelList(Req r)
        {
            List<int> subs = Subs(Who(r, false));
            int zid = r.I("ZID");
            bool all = r.I("GetAll") == 1;
            Need(zid == 0 || Channel(zid) != null, "栏目不存在");
            IEnumerable<XElement> channels = all ? Seed("Channels") : subs.Select(Channel).Where(c => c != null);
            List<XElement> items = channels.Where(c => (int?)c.Attribute("Parent") == (zid == 0 ? (int?)null : zid)).Select(c =>
            {
                XElement x = Expand(c, r);
                x.Add(new XElement("IsSelected", subs.Contains(Zid(c)) ? "true" : "false"));
                return x;
            }).ToList();
            XElement reply = Ok("成功", Page(1, items.Count, items.Count, null), items);
            if (!all && zid == 0)
            {
                XElement home = Expand(seed.Element("Home"), r);
                if (HomeMode == "html5")
                {
                    home.Element("WebModeInfo").SetElementValue("WebMode", 1);
                    home.Element("WebModeInfo").SetElementValue("URI", "http://" + r.Host + "/content/Show.ashx?SourceID=501");
                }
                else if (HomeMode != "web")
                {
                    home.Element("WebModeInfo").Remove();
                }
                if (HomeMode == "html")
                {
                    home.Add(new XElement("OrgHTML", "<html><body>" + string.Concat(items.Select(i => "<p><a href=\"about:actionitems:" + i.Element("ZID").Value
                        + "\"><img src=\"" + i.Element("ZIMG").Value.Replace("{0}", "96x96") + "\"/>" + WebUtility.HtmlEncode(i.Element("ZName").Value) + "</a></p>")) + "</body></html>"));
                }
                reply.Add(home.Elements());
            }
            return reply;
        }

        private XElement ChannelItems(Req r)
        {
            XElement c = Channel(r.I("ZID"));
            Need(c != null, "栏目不存在");
            XElement x = Expand(c, r);
            return Ok("成功", x.Elements().Where(e => e.Name != "ActionItem"), new XElement("IsSelected", Subs(Who(r, false)).Contains(Zid(c)) ? 1 : 0),
                new XElement("ActionItems", x.Elements("ActionItem")));
        }

        private XElement ChannelAdd(Req r)
        {
            Account a = Who(r, true);
            int zid = r.I("ZID");
            Need(Channel(zid) != null, "栏目不存在");
            Need(!a.Zids.Contains(zid), "已订阅该栏目");
            int before = a.Zids.IndexOf(r.I("BeforeZID")), after = a.Zids.IndexOf(r.I("AfterZID"));
            a.Zids.Insert(before >= 0 ? before : after >= 0 ? after + 1 : a.Zids.Count, zid);
            return Ok("订阅成功");
        }

        private XElement ChannelDel(Req r)
        {
            Account a = Who(r, true);
            Need(Channel(r.I("ZID")) != null, "栏目不存在");
            Need(a.Zids.Remove(r.I("ZID")), "未订阅该栏目");
            return Ok("已取消订阅");
        }
        #endregion

        #region lists, contents, action items
        /// <summary>List.ashx: the seed list of ActionID (rows of category Cata when given), or 400, the
        /// account's subscriptions; one page of CurrentPage.</summary>
        private XElement List(Req r)
        {
            if (r.L("ActionID") == 400)
            {
                return Follows(r);
            }
            XElement list = Seed("Lists").FirstOrDefault(l => A(l, "ActionID") == r.L("ActionID").ToString());
            Need(list != null, "列表不存在");
            string cata = r.Q("Cata");
            List<XElement> rows = list.Elements("CItem").Where(c => cata == "" || A(c, "Cata") == cata).Select(c => Expand(c, r)).ToList();
            Need(cata == "" || rows.Count > 0, "分类不存在");
            return ListPage(r, A(list, "Title"), A(list, "Comment"), int.Parse(A(list, "PageSize")), rows,
                cata == "" ? ExpandAll(list.Elements("LItem"), r) : null, ExpandAll(list.Elements("ActionItem"), r));
        }

        private XElement Follows(Req r)
        {
            List<XElement> rows = Who(r, true).Zids.Select(Channel).Where(c => c != null).Select(c =>
            {
                XElement x = Expand(c, r), open = x.Element("ActionItem");
                open.Add(new XElement("DefaultAction", "true"));
                return new XElement("CItem", new XElement("ID", Zid(c)), new XElement("Title", A(c, "ZName")), new XElement("Summary", A(c, "ZComment")),
                    new XElement("IMG", x.Element("ZIMG").Value.Replace("{0}", "96x96")), new XElement("ZID", Zid(c)), new XElement("ZName", A(c, "ZName")), open,
                    new XElement("ActionItem", new XElement("ActionID", 402), new XElement("ActionType", 4), new XElement("ActionName", "取消订阅"),
                        new XElement("ZID", Zid(c)), new XElement("SourceID", Zid(c))));
            }).ToList();
            return ListPage(r, "我的订阅", "", 10, rows, null, null);
        }

        private XElement ListPage(Req r, string title, string comment, int size, List<XElement> rows, IEnumerable<XElement> lItems, IEnumerable<XElement> actions)
        {
            int page = Math.Max(1, r.I("CurrentPage")), pages = Math.Max(1, (rows.Count + size - 1) / size);
            Need(page <= pages, "已经是最后一页");
            string cata = r.Q("Cata") == "" ? "" : "&Cata=" + r.Q("Cata");
            XElement next = page == pages ? null : new XElement("NextActionItem", new XElement("ActionID", r.L("ActionID")), new XElement("ActionType", 1),
                new XElement("ActionName", "下一页"), new XElement("ZID", r.I("ZID")), new XElement("SourceID", r.Q("SourceID")),
                new XElement("UIControl", r.I("UIControl")), new XElement("ActionParam", cata + "&CurrentPage=" + (page + 1)));
            return Ok("成功", Page(page, size, rows.Count, next), new XElement("Title", title), new XElement("HasBack", cata == "" ? "false" : "true"),
                new XElement("BackParam", ""), new XElement("Comment", comment), new XElement("ActionItems", actions),
                new XElement("CItems", rows.Skip((page - 1) * size).Take(size)), new XElement("LItems", lItems));
        }

        /// <summary>Show.ashx (by SourceID) and HtmlShow.ashx (by URL): one content, with the next page
        /// as NextActionItem when the seed names one.</summary>
        private XElement Content(Req r, XElement c)
        {
            Need(c != null, "内容不存在");
            XElement status = Status(true, "成功");
            if (A(c, "IsStartUp") == "1")
            {
                status.Add(new XElement("IsStartUp", 1));
            }
            XElement next = A(c, "Next") == "" ? null : new XElement("NextActionItem", new XElement("ActionID", r.L("actionID")), new XElement("ActionType", 2),
                new XElement("ActionName", "下一页"), new XElement("ZID", r.I("ZID")), new XElement("SourceID", A(c, "Next")));
            return new XElement("Zendenex", status, Page(1, 1, 1, next), Expand(c, r).Elements());
        }

        private XElement ActionItemById(Req r)
        {
            XElement a = seed.Descendants("ActionItem").FirstOrDefault(e => A(e, "ActionID") == r.Q("ID"));
            Need(a != null, "动作不存在");
            return Ok("成功", Expand(a, r));
        }

        private XElement Share(Req r)
        {
            Need(r.Q("ActionItem") != "", "缺少分享内容");
            shares.Add(r.Q("ActionItem"));
            return Ok("成功", new XElement("AIID", shares.Count), new XElement("URL", "http://s1.zendenex.cn/?AIID=" + shares.Count));
        }

        private XElement SharedActionItem(Req r)
        {
            int aiid = r.I("AIID");
            Need(aiid >= 1 && aiid <= shares.Count, "分享不存在");
            return Ok("成功", new XElement("SID", aiid), new XElement("ActionItem", shares[aiid - 1]));
        }
        #endregion

        #region forms and actions
        private XElement FormOf(long actionID)
        {
            return Seed("Forms").FirstOrDefault(f => A(f, "ActionID") == actionID.ToString());
        }

        private XElement Form(Req r)
        {
            XElement form = FormOf(r.L("ActionID"));
            Need(form != null, "表单不存在");
            return Ok("成功", Expand(form, r).Elements());
        }

        private XElement Catalog(Req r)
        {
            XElement c = Seed("Catalogs").FirstOrDefault(e => A(e, "CataLogID") == r.Q("CataLogID") && A(e, "CataValue") == r.Q("CataValue"));
            Need(c != null, "分类不存在");
            return Ok("成功", new XElement("Items", ExpandAll(c.Elements(), r)));
        }

        /// <summary>Result.ashx: 402 drops the subscription SourceID; a form's ActionID submits that form
        /// (fields in the query, a file as multipart POST); otherwise the seed's result of ActionID.</summary>
        private XElement Result(Req r)
        {
            long id = r.L("ActionID");
            if (id == 402)
            {
                Account a = Who(r, true);
                Need(int.TryParse(r.Q("SourceID"), out int zid) && a.Zids.Remove(zid), "未订阅该栏目");
                return Ok("已取消订阅");
            }
            XElement form = FormOf(id);
            if (form != null)
            {
                foreach (XElement f in form.Element("Items").Elements())
                {
                    string value = r.Q(A(f, "ID")), name = A(f, "Description").TrimEnd('*'), reg = A(f, "TextReg");
                    int max = int.TryParse(A(f, "TextMaxLength"), out int m) ? m : 0;
                    if (A(f, "TYPE") == "textbox" || A(f, "TYPE") == "password" || A(f, "TYPE") == "textarea")
                    {
                        Need(value != "" || A(f, "TextAllowEmpty") == "1", name + "不能为空");
                        Need(max == 0 || value.Length <= max, name + "不能超过" + max + "字");
                        Need(value == "" || reg == "" || Regex.IsMatch(value, reg), A(f, "TextRegHint"));
                    }
                }
                IFormFile file = r.Form == null ? null : r.Form.Files.FirstOrDefault();
                return Ok(file == null ? "提交成功" : "提交成功，附件" + file.Length + "字节");
            }
            XElement result = Seed("Results").FirstOrDefault(e => A(e, "ActionID") == id.ToString());
            Need(result != null, "未知操作");
            return Ok(A(result, "ReturnCode"), new XElement("ActionItems", ExpandAll(result.Elements("ActionItem"), r)));
        }
        #endregion

        #region utility
        private object Image(string address)
        {
            Need(address != "", "缺少图片地址");
            return png;
        }

        /// <summary>Notify.ashx: the notices after LastID, newest first; NewLastID is the newest ID.</summary>
        private XElement Notify(Req r)
        {
            int last = r.I("LastID");
            List<XElement> notices = Seed("Notices").OrderByDescending(n => int.Parse(A(n, "NotifyID"))).ToList();
            List<XElement> after = notices.Where(n => int.Parse(A(n, "NotifyID")) > last).Select(n => Expand(n, r)).ToList();
            int newest = notices.Select(n => int.Parse(A(n, "NotifyID"))).DefaultIfEmpty(0).Max();
            return Ok("成功", new XElement("NewLastID", Math.Max(last, newest)), Page(1, Math.Max(1, after.Count), after.Count, null), new XElement("Items", after));
        }

        private XElement NetCallBack(Req r)
        {
            Need(r.Q("U") != "", "缺少回调地址");
            callBacks.Add(r.Q("U"));
            return Ok("已记录");
        }

        /// <summary>Bind.ashx: binds the push channel URI (TOKEN) to the login token.</summary>
        private XElement Bind(Req r)
        {
            Who(r, true);
            Need(Uri.TryCreate(r.Q("TOKEN"), UriKind.Absolute, out Uri uri) && (uri.Scheme == "http" || uri.Scheme == "https"), "推送通道地址无效");
            pushBindings[r.Q("EncryptUserInfo")] = r.Q("TOKEN");
            return Ok("绑定成功");
        }
        #endregion
    }
}
