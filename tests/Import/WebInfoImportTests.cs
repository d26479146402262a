using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using HouseClient.Tests.Globals;
using HouseClient.WebInfoImport;
using HouseClient.WebInfoImport.Website;
using Website = HouseClient.WebInfoExtracter.Website;
using Stubs;
using Xunit;

namespace HouseClient.Tests.Import
{
    /// <summary>
    /// 导入网络房源 with the focusagent importer against the website stand-in: the account logs in, its rent
    /// list (two pages) and sale list fill the rows, and one chosen listing is read into a HouseData with its
    /// photo and handed to the save hook. The site's poster is absent from the repo (CreateManager gives
    /// null), so a small test poster logs in through HousePostBase.
    /// </summary>
    [Collection("HouseGlobal")]
    public class WebInfoImportTests : IDisposable
    {
        const string Host = "vip.esf.focus.cn";
        readonly string _root = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"));
        readonly UserScope _user = new UserScope("北京");
        readonly SiteStandIn _site;

        public WebInfoImportTests()
        {
            Page("login/do", "<p>登录成功</p>");
            File.WriteAllText(Path.Combine(_root, Host, "login/do.headers"), "Set-Cookie: focus_sid=s77; path=/");
            Page("rent/list/index.html", List(Row("1001", "阳光花园三房", "89平米 3000元/月"), Row("1002", "金地花园一房", "45平米 1800元/月"))
                + "<a href=\"http://vip.esf.focus.cn/rent/list/p2/\">下一页</a>");
            Page("rent/list/p2/index.html", List(Row("1003", "运河人家两房", "70平米 2500元/月")));
            Page("sale/list/index.html", List(Row("2001", "城东小区两房", "68平米 95万")));
            Page("house/1001.html", "<html><head><meta name=\"keywords\" content=\"阳光花园三房南北通透\" /></head><body>"
                + "<div class=\"l\"><ul><li>总价：120万</li><li>面积：89平米</li><li>小区：阳光花园</li></ul></div>"
                + "<div class=\"house_pic_box\"><img src=\"http://img.focus.cn/p/1001.jpg\" alt=\"客厅\" /></div><div class=\"r\"></div></body></html>",
                "bj.esf.focus.cn");
            _site = new SiteStandIn(_root);
            _site.Start();
            HttpClient.ProxyAddress = _site.ProxyAddress;
        }

        public void Dispose()
        {
            WebInfoImportBase.DownloadImgAndSaveDBHandler = null;
            WebInfoImportBase.DownloadImgAndSaveDBHandlerControl = null;
            HttpClient.ProxyAddress = null;
            _site.Dispose();
            _user.Dispose();
            Directory.Delete(_root, true);
        }

        void Page(string path, string html, string host = Host)
        {
            string file = Path.Combine(_root, host, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, html, Encoding.UTF8);
        }

        static string List(params string[] rows)
        {
            return "<html><body><table class=\"table01\"><tr><th>房源</th></tr>" + string.Concat(rows) + "</table>";
        }

        static string Row(string id, string title, string info)
        {
            return "<tr><td class=\"basic\"><a href=\"http://bj.esf.focus.cn/house/" + id + ".html\">" + title + "</a> " + info + "</td></tr>";
        }

        /// <summary>Logs in by posting the account to the site's login page.</summary>
        class StandInPost : HousePostBase
        {
            protected override void LoginProc()
            {
                HousePostWebPage page = new HousePostWebPage();
                page.AddField(new Openlab.Utils.Html.TextField("user", CurrentSiteUser.UserName));
                page.AddField(new Openlab.Utils.Html.TextField("pwd", CurrentSiteUser.Password));
                string html = null;
                PostHelper.PostForm("http://vip.esf.focus.cn/login/do", page, ref html);
                LoginCallback(html != null && html.Contains("登录成功"), html);
            }

            protected override void PostHouseData()
            {
            }
        }

        class FocusWithPoster : FocusImport
        {
            public FocusWithPoster(HousePostBase post) : base("focusagent")
            {
                _housePost = post;
            }
        }

        [Fact]
        public void Focus_LogsIn_ListsTwoRentPagesAndSales_ImportsChosenListingWithPhoto()
        {
            FocusWithPoster import = new FocusWithPoster(new StandInPost());
            import.CurrentSiteUser = new SiteUserInfo { SiteName = "focusagent", UserName = "agent1", Password = "pw1" };
            bool? loggedIn = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                import.HousePost.Login("agent1", "pw1", (ok, msg) => { loggedIn = ok; done.Set(); });
                Assert.True(done.WaitOne(30000));
            }
            Assert.True(loggedIn);
            Assert.Equal("pw1", _site.Requests.Single(r => r.Url.EndsWith("/login/do")).Field("pwd"));

            int shown = 0, over = 0;
            import.GetNewViewDataHandler = item => shown++;
            import.LoadViewDataOverHandler = () => over++;
            import.LoadViewList();
            Assert.Equal(1, over);
            Assert.Equal(4, shown);
            Assert.Equal(new[] { "1001", "1002", "1003" }, import.ImportData.RentList.Select(i => Path.GetFileNameWithoutExtension(i.ViewData.Url)));
            Assert.Equal("89平米 3000元/月", import.ImportData.RentList[0].ViewData.SimpleInfo.Trim());
            Assert.Equal("2001", Path.GetFileNameWithoutExtension(import.ImportData.SellList.Single().ViewData.Url));
            // The list pages were read with the logged-in session.
            Assert.Contains("focus_sid=s77", _site.Requests.Single(r => r.Url.EndsWith("/rent/list/p2/")).Headers["Cookie"]);

            HouseData saved = null;
            ImportDataItem begun = null;
            bool? ended = null;
            int finished = 0;
            using (Control ui = new Control())
            {
                ui.CreateControl();
                WebInfoImportBase.DownloadImgAndSaveDBHandlerControl = ui;
                WebInfoImportBase.DownloadImgAndSaveDBHandler = (data, key, callback) =>
                {
                    Assert.Equal("focusagent", key);
                    saved = data;
                    callback(data);
                };
                import.ImportItemDataBeginHandler = item => begun = item;
                import.ImportItemDataEndHandler = (ok, item) => ended = ok;
                import.ImportOverHandler = () => finished++;
                Assert.Null(import.ImportData.CurrImportItem);
                import.ImportData.SelectList = import.ImportData.RentList.Take(1).ToList();
                import.Import();
            }
            Assert.Equal(1, finished);
            Assert.True(ended);
            Assert.Same(import.ImportData.SelectList[0], begun);
            Assert.NotNull(saved);
            Assert.Same(saved, begun.HouseData);
            Assert.Equal("阳光花园三房南北通透", saved.Title);
            Assert.Equal(120f, saved.Price);
            Assert.Equal(89f, saved.BuildArea);
            Assert.Equal("http://bj.esf.focus.cn/house/1001.html", saved.CurrentUrl);
            Assert.Equal("http://img.focus.cn/p/1001.jpg", saved.Images.Single().Image);
        }

        /// <summary>The 58/赶集/Q房 readers take the back office's detail page by its labels, in either layout.</summary>
        [Theory]
        [InlineData("<ul><li>租金：3000元/月</li><li>面积：89平米</li><li>户型：3室2厅1卫</li><li>小区：阳光花园</li></ul>")]
        [InlineData("<dl><dt>租金</dt><dd>3000元/月</dd><dt>面积</dt><dd>89平米</dd><dt>户型</dt><dd>3室2厅1卫</dd><dt>小区</dt><dd>阳光花园</dd></dl>")]
        public void Reader_TakesLabelledFieldsAndPhotos(string fields)
        {
            Website.TC58SpiderForBrowser data = new Website.TC58SpiderForBrowser();
            data.SetData("http://fang.vip.58.com/x/1.html", "<html><body><h1 class=\"t\">阳光花园三房 </h1>" + fields
                + "<div class=\"desc-box\">采光好</div><div class=\"pic-list\"><img src=\"http://pic.58.com/1.jpg\" /></div></body></html>");
            Assert.Equal("阳光花园三房", data.Title);
            Assert.Equal(HouseDataType.Rent, data.DataType);
            Assert.Equal(3000f, data.Price);
            Assert.Equal(89f, data.BuildArea);
            Assert.Equal(3, data.HouseType.RoomCount);
            Assert.Equal("阳光花园", data.AreaName);
            Assert.Equal("采光好", data.Content);
            Assert.Equal("http://pic.58.com/1.jpg", data.Images.Single().Image);
        }
    }
}
