// Stand-in for the vendor's server (StringResource.ServerHost): sign-in, the site list with the user's site
// accounts, cloud listings, follow-ups, shares, templates, schools, customer info, site icons and the update
// check. A loopback HTTP server answering the calls the program makes (protobuf over HTTP), keeping what is
// sent in memory and returning it. Sign-in accepts only the configured account and answers it UNPAID:
// membership ends before today, every site has EnabledPost false and no ServiceEndTime; nothing configures
// otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using HouseClient;
using HouseClient.CouldAres;
using HouseClientHelper;
using HouseClientHelper.Common;
using HouseCommon;
using Partner.Common;

namespace Stubs.Vendor
{
    public class VendorServer : IDisposable
    {
        private readonly VendorConfig _config;

        public VendorConfig Config
        {
            get { return _config; }
        }
        private readonly TcpListener _listener;
        private readonly object _lock = new object();
        private int _nextId = 1;

        // 收到并保存的数据
        public readonly List<HouseData> Houses = new List<HouseData>();
        public readonly List<HouseFollowUp> FollowUps = new List<HouseFollowUp>();
        public readonly List<HouseShare> Shares = new List<HouseShare>();
        public readonly List<TemplateItem> Templates = new List<TemplateItem>();
        public readonly List<SchoolInfo> Schools = new List<SchoolInfo>();
        public readonly List<string> CustomerInfos = new List<string>();

        /// <summary>
        /// port 为 0 时由系统分配
        /// </summary>
        public VendorServer(VendorConfig config, int port)
        {
            _config = config;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Thread t = new Thread(Accept);
            t.IsBackground = true;
            t.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// ServerHost 应设成的地址（以 / 结尾）
        /// </summary>
        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        #region HTTP

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream ns = client.GetStream())
            {
                try
                {
                    string head = ReadHead(ns);
                    string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
                    string[] first = lines[0].Split(' ');
                    string target = first[1];
                    int length = 0;
                    foreach (string line in lines)
                    {
                        int i = line.IndexOf(':');
                        if (i <= 0) continue;
                        string name = line.Substring(0, i).Trim().ToLowerInvariant();
                        string value = line.Substring(i + 1).Trim();
                        if (name == "content-length") length = int.Parse(value);
                        if (name == "expect" && value.ToLowerInvariant() == "100-continue")
                        {
                            byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                            ns.Write(cont, 0, cont.Length);
                        }
                    }
                    byte[] body = new byte[length];
                    int read = 0;
                    while (read < length)
                    {
                        int n = ns.Read(body, read, length - read);
                        if (n <= 0) break;
                        read += n;
                    }

                    int q = target.IndexOf('?');
                    string path = q >= 0 ? target.Substring(0, q) : target;
                    while (path.Contains("//")) path = path.Replace("//", "/");
                    Dictionary<string, string> query = ParseQuery(q >= 0 ? target.Substring(q + 1) : string.Empty);

                    string contentType = "application/x-protobuf";
                    byte[] answer = Handle(path.ToLowerInvariant(), query, body, ref contentType);
                    Write(ns, answer == null ? 404 : 200, contentType, answer ?? Encoding.UTF8.GetBytes("not found"));
                }
                catch (Exception ex)
                {
                    try { Write(ns, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message)); } catch { }
                }
            }
        }

        private static string ReadHead(Stream s)
        {
            List<byte> buf = new List<byte>();
            while (true)
            {
                int b = s.ReadByte();
                if (b < 0) break;
                buf.Add((byte)b);
                int n = buf.Count;
                if (n >= 4 && buf[n - 4] == 13 && buf[n - 3] == 10 && buf[n - 2] == 13 && buf[n - 1] == 10) break;
            }
            return Encoding.ASCII.GetString(buf.ToArray());
        }

        private static void Write(Stream s, int status, string contentType, byte[] body)
        {
            string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\nContent-Type: " + contentType
                + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            byte[] h = Encoding.ASCII.GetBytes(head);
            s.Write(h, 0, h.Length);
            s.Write(body, 0, body.Length);
        }

        private static Dictionary<string, string> ParseQuery(string q)
        {
            Dictionary<string, string> d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in q.Split('&'))
            {
                if (pair.Length == 0) continue;
                int i = pair.IndexOf('=');
                d[i < 0 ? pair : pair.Substring(0, i)] = i < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(i + 1));
            }
            return d;
        }

        private static T Read<T>(byte[] body)
        {
            return ProtoBufSerializer.Deserialize<T>(new MemoryStream(body));
        }

        private static byte[] Proto<T>(T t)
        {
            using (MemoryStream ms = ProtoBufSerializer.Serialize<T>(t))
            {
                return ms.ToArray();
            }
        }

        #endregion

        private byte[] Handle(string path, Dictionary<string, string> query, byte[] body, ref string contentType)
        {
            string a;
            if (!query.TryGetValue("a", out a) && !query.TryGetValue("action", out a)) a = string.Empty;
            int uid;
            string uidText;
            int.TryParse(query.TryGetValue("uid", out uidText) ? uidText : "0", out uid);

            lock (_lock)
            {
                switch (path)
                {
                    case "/handler/login.ashx":
                        return Proto(Login(Read<LoginArgs>(body)));
                    case "/handler/postwebsite.ashx":
                        if (a == "saveuser" || a == "deluser")
                        {
                            return Proto(SiteUser(a, query, body));
                        }
                        return Proto(SiteList());
                    case "/handler/templatemanager.ashx":
                        return Template(a, body, uid);
                    case "/handler/schoolmanager.ashx":
                        return School(a, body);
                    case "/handler/housefollowup.ashx":
                        return FollowUp(a, body);
                    case "/handler/houseshare.ashx":
                        return Share(a, body);
                    case "/handler/housedata.ashx":
                        return House(a, body, uid);
                    case "/handler/upgrade.ashx":
                        contentType = "text/xml";
                        return Encoding.UTF8.GetBytes(string.Format(
                            "<?xml version=\"1.0\" encoding=\"utf-8\"?><UpdateConfig LastVersion=\"{0}\" FriendlyName=\"\" DownloadUrl=\"\" MustUpdate=\"false\" NeedRestart=\"false\" Detail=\"\" FileSize=\"0\" MD5=\"\" UpdaterDownloadUrl=\"\" ExceptionPath=\"\" UpdaterVersion=\"0\" />",
                            _config.LastVersion));
                    case "/jqapp/customerinfo.aspx":
                        CustomerInfos.Add(Encoding.UTF8.GetString(body));
                        contentType = "text/plain";
                        return Encoding.UTF8.GetBytes("0");
                }
                if (path.EndsWith(".png") || path.EndsWith(".gif") || path.EndsWith(".jpg"))
                {
                    // 网站图标：一个 1x1 的透明 PNG
                    contentType = "image/png";
                    return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
                }
                return null;
            }
        }

        private LoginResult Login(LoginArgs args)
        {
            VendorUser u = _config.Account;
            LoginResult r = new LoginResult();
            if (args == null || args.UserName != u.UserName || args.Password != u.Password)
            {
                r.Code = 300;
                r.Message = "用户名或密码错误";
                return r;
            }
            DateTime now = DateTime.Now;
            r.Code = 200;
            r.UserId = u.UserId;
            r.ServerId = u.UserId;
            r.DisplayName = u.DisplayName;
            r.City = u.City;
            r.CityArea = u.CityArea;
            r.MobileNO = u.MobileNO;
            r.SaveModel = string.IsNullOrEmpty(u.SaveModel) ? HouseSaveMode.Local : (HouseSaveMode)Enum.Parse(typeof(HouseSaveMode), u.SaveModel, true);
            // 未付费：会员期从昨天注册起 0 天，没有宽限
            r.RegisterTime = now.Date.AddDays(-1);
            r.Et = "d";
            r.En = 0;
            r.VipUserExpires = 0;
            r.SrvDateTime = now;
            r.SystemNotify = new List<string>(_config.Notices);
            r.NotifyCode = _config.NotifyCode;
            int shared = Shares.Count(s => s.ToUserId == u.UserId && s.ToDate > now);
            r.ShareInfo = shared > 0 ? string.Format("有 {0} 条房源共享给您", shared) : string.Empty;
            return r;
        }

        private List<PostWebSite> SiteList()
        {
            List<PostWebSite> list = new List<PostWebSite>();
            foreach (VendorSite s in _config.Sites)
            {
                PostWebSite ws = new PostWebSite();
                ws.SiteId = s.SiteId;
                ws.SiteName = s.SiteName;
                ws.SiteKeyName = s.SiteKeyName;
                ws.SitePic = s.SitePic;
                ws.PostSiteCode = s.PostSiteCode;
                ws.Price = s.Price;
                ws.Free = s.Free;
                ws.RegUrl = s.RegUrl;
                ws.Users = new List<PostWebSiteUser>(s.Accounts);
                // 从未续费：不能发布，没有服务期
                ws.EnabledPost = false;
                ws.ServiceEndTime = DateTime.MinValue;
                list.Add(ws);
            }
            return list;
        }

        private DateTime _siteUserDay;
        private int _siteUserChanges;

        /// <summary>
        /// 网站账号的保存（a=saveuser&amp;siteid=，报文为账号）和删除（a=deluser，报文为账号编号）：成功回 200；
        /// 每天最多改 6 次，超过回 300；没有该网站或账号回 404。
        /// </summary>
        private int SiteUser(string action, Dictionary<string, string> query, byte[] body)
        {
            if (_siteUserDay != DateTime.Today)
            {
                _siteUserDay = DateTime.Today;
                _siteUserChanges = 0;
            }
            if (_siteUserChanges >= 6)
            {
                return 300;
            }
            if (action == "deluser")
            {
                int id = Read<int>(body);
                VendorSite owner = _config.Sites.Find(s => s.Accounts.Exists(u => u.Id == id));
                if (owner == null) return 404;
                owner.Accounts.RemoveAll(u => u.Id == id);
            }
            else
            {
                string siteText;
                int siteId;
                int.TryParse(query.TryGetValue("siteid", out siteText) ? siteText : "0", out siteId);
                VendorSite site = _config.Sites.Find(s => s.SiteId == siteId);
                PostWebSiteUser user = Read<PostWebSiteUser>(body);
                if (site == null || user == null) return 404;
                if (user.Id <= 0) user.Id = _nextId++;
                else site.Accounts.RemoveAll(u => u.Id == user.Id);
                site.Accounts.Add(user);
            }
            _siteUserChanges++;
            return 200;
        }

        private byte[] Template(string action, byte[] body, int uid)
        {
            switch (action)
            {
                case "1":
                    {
                        TemplateItemQueryArgs args = Read<TemplateItemQueryArgs>(body);
                        TemplateItemList ret = new TemplateItemList();
                        List<TemplateItem> list = Templates.Where(t => t.UserId == args.UserId && t.UpdateTime >= args.Vers).OrderBy(t => t.UpdateTime).ToList();
                        ret.List = list.Count > 0 ? list : null;
                        return Proto(ret);
                    }
                case "2":
                    {
                        int id = Read<int>(body);
                        TemplateItemRet ret = new TemplateItemRet();
                        ret.Id = id;
                        ret.Ret = Templates.Find(t => t.Id == id);
                        return Proto(ret);
                    }
                case "3":
                    {
                        TemplateItem item = Read<TemplateItem>(body);
                        if (item.UserId == 0) item.UserId = uid;
                        if (item.Id <= 0) item.Id = _nextId++;
                        else Templates.RemoveAll(t => t.Id == item.Id);
                        Templates.Add(item);
                        return Proto(item.Id);
                    }
            }
            return null;
        }

        private byte[] School(string action, byte[] body)
        {
            switch (action)
            {
                case "u":
                    {
                        SchoolInfo sc = Read<SchoolInfo>(body);
                        // 同城同类同名的另一所学校已存在时回 0
                        if (Schools.Exists(s => s.Id != sc.Id && s.City == sc.City && s.SType == sc.SType && s.Name == sc.Name))
                        {
                            return Proto(0);
                        }
                        if (sc.Id <= 0) sc.Id = _nextId++;
                        Schools.RemoveAll(s => s.Id == sc.Id);
                        Schools.Add(sc);
                        return Proto(sc.Id);
                    }
                case "g":
                    {
                        SchoolQuery q = Read<SchoolQuery>(body);
                        List<SchoolInfo> list = Schools.Where(s => s.City == q.City && s.UpdateTime > q.UpdateTime).ToList();
                        SchoolResult r = new SchoolResult();
                        r.List = list.Count > 0 ? list : null;
                        r.Ver = Schools.Where(s => s.City == q.City).Select(s => s.UpdateTime).DefaultIfEmpty(q.UpdateTime).Max();
                        return Proto(r);
                    }
                case "d":
                    {
                        SchoolInfo d = Read<SchoolInfo>(body);
                        return Proto(Schools.RemoveAll(s => s.Id == d.Id && s.City == d.City));
                    }
            }
            return null;
        }

        private byte[] FollowUp(string action, byte[] body)
        {
            switch (action)
            {
                case "add":
                    {
                        HouseFollowUpAddArgs args = Read<HouseFollowUpAddArgs>(body);
                        HouseFollowUpAddResult r = new HouseFollowUpAddResult();
                        if (args.HouseFollowUp != null)
                        {
                            FollowUps.Add(args.HouseFollowUp);
                            r.Code = 200;
                        }
                        return Proto(r);
                    }
                case "list":
                    {
                        HouseFollowUpSearchArgs args = Read<HouseFollowUpSearchArgs>(body);
                        List<HouseFollowUp> all = FollowUps.Where(f => f.HouseId == args.HouseId && f.UserId == args.UserId).OrderByDescending(f => f.Time).ToList();
                        int size = args.PageSize > 0 ? args.PageSize : 20;
                        int index = Math.Max(args.PageIndex, 1);
                        HouseFollowUpSearchResult r = new HouseFollowUpSearchResult();
                        r.DataCount = all.Count;
                        r.PageCount = (all.Count + size - 1) / size;
                        List<HouseFollowUp> page = all.Skip((index - 1) * size).Take(size).ToList();
                        r.List = page.Count > 0 ? page : null;
                        return Proto(r);
                    }
            }
            return null;
        }

        private byte[] Share(string action, byte[] body)
        {
            switch (action)
            {
                case "check":
                    {
                        string mobile = Read<string>(body);
                        HouseShareAddResult r = new HouseShareAddResult();
                        VendorUser u = _config.Users.Find(x => x.MobileNO == mobile);
                        if (u == null)
                        {
                            r.Code = 300;
                        }
                        else
                        {
                            r.Code = 200;
                            r.Mesage = u.DisplayName;
                            r.UserId = u.UserId;
                        }
                        return Proto(r);
                    }
                case "add":
                    {
                        HouseShareAddArgs args = Read<HouseShareAddArgs>(body);
                        if (args.List != null) Shares.AddRange(args.List);
                        HouseShareAddResult r = new HouseShareAddResult();
                        r.Code = 200;
                        return Proto(r);
                    }
            }
            return null;
        }

        private byte[] House(string action, byte[] body, int uid)
        {
            switch (action)
            {
                case "save":
                    {
                        HouseData d = Read<HouseData>(body);
                        if (d.DbId <= 0) d.DbId = _nextId++;
                        Houses.RemoveAll(h => h.DbId == d.DbId);
                        Houses.Add(d);
                        HouseSaveResponse r = new HouseSaveResponse();
                        r.Id = d.DbId;
                        return Proto(r);
                    }
                case "list":
                    {
                        List<int> ids = Read<List<int>>(body) ?? new List<int>();
                        return Proto(Houses.Where(h => ids.Contains(h.DbId)).ToList());
                    }
                case "del":
                    {
                        List<int> ids = Read<List<int>>(body) ?? new List<int>();
                        return Proto(Houses.RemoveAll(h => ids.Contains(h.DbId)));
                    }
                case "status":
                    {
                        HouseStatusArgs args = Read<HouseStatusArgs>(body);
                        HouseData d = Houses.Find(h => h.DbId == args.HouseId);
                        if (d == null) return Proto(0);
                        d.Status = args.Stauts;
                        return Proto(1);
                    }
                case "search":
                    {
                        HouseListReq req = Read<HouseListReq>(body);
                        List<HouseData> all = Houses.Where(h => h.DataType == req.Type && h.SubType == req.SubType).ToList();
                        int size = req.PageSize > 0 ? req.PageSize : 20;
                        HouseListPage page = new HouseListPage();
                        page.Req = req;
                        page.RecoredCount = all.Count;
                        page.List = all.Skip((Math.Max(req.PageIndex, 1) - 1) * size).Take(size).ToList();
                        return Proto(page);
                    }
            }
            return null;
        }
    }
}
