using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using HouseClient.Tests.Globals;
using HouseClient.WebInfoImport;
using HouseClient.WebInfoImport.Website;
using Website = HouseClient.WebInfoExtracter.Website;
using HouseClient.CouldAres;
using Stubs;
using Stubs.Vendor;
using Xunit;

namespace HouseClient.Tests.Import
{
    /// <summary>
    /// 导入网络房源 (focusagent) against the website stand-in and the vendor stand-in. The site's poster is
    /// absent from the repo; in place of its stand-in, a small test poster logs in through HousePostBase.
    /// </summary>
    [Collection("HouseGlobal")]
    public class WebInfoImportTests : IDisposable
    {
        const string Host = "vip.esf.focus.cn";
        readonly string _root = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"));
        readonly UserScope _user = new UserScope("北京");
        readonly SiteStandIn _site;
        readonly string _serverHost = StringResource.ServerHost;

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
        }

        public void Dispose()
        {
            WebInfoImportBase.DownloadImgAndSaveDBHandler = null;
            WebInfoImportBase.DownloadImgAndSaveDBHandlerControl = null;
            HttpClient.ProxyAddress = null;
            StringResource.ServerHost = _serverHost;
            PostWebSiteManager.Instance.ClearCachePostList();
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

        static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null)
                {
                    return f.GetValue(o);
                }
            }
            throw new MissingFieldException(name);
        }

        static void Pump(Func<bool> done)
        {
            for (int i = 0; i < 3000 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        /// <summary>
        /// Signs in against the vendor's stand-in with the bound focusagent account, runs the form's 确定 (its
        /// LoadImport and Start) with the stand-in poster put in, waits until the grids are loaded and hands
        /// the form on.
        /// </summary>
        void LoadFocusImport(Action<WebInfoImportForm, WebInfoImportBase, Label> loaded)
        {
            VendorConfig config = new VendorConfig();
            config.Account = new VendorUser { UserId = 5, UserName = "agent", Password = "pw", City = "北京" };
            config.Sites.Add(new VendorSite { SiteId = 31, SiteKeyName = "focusagent", SiteName = "焦点", Price = 100 });
            config.Sites[0].Accounts.Add(new PostWebSiteUser { Id = 11, UserName = "agent1", Password = "pw1" });
            using (VendorServer vendor = new VendorServer(config, 0))
            using (WebInfoImportForm form = new WebInfoImportForm())
            {
                StringResource.ServerHost = vendor.BaseUrl;
                Assert.Equal(200, LoginHelper.Login("agent", "pw").Code);
                PostWebSiteManager.Instance.Refresh();
                HttpClient.ProxyAddress = _site.ProxyAddress;
                IntPtr handle = form.Handle;
                form.DefaultWebsiteKey = "focusagent";
                form.Run();

                Invoke(form, "LoadImport");
                WebInfoImportBase import = (WebInfoImportBase)Field(form, "_import");
                typeof(WebInfoImportBase).GetField("_housePost", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(import, new StandInPost());
                Invoke(form, "Start");
                Label msg = (Label)Field(form, "Lab_Msg");
                Pump(() => msg.Text.StartsWith("加载完成"));
                loaded(form, import, msg);
            }
        }

        /// <summary>
        /// The form as the agent uses it: site and bound account from the vendor's site list, 确定 (its
        /// LoadImport and Start), the grids filled page by page, then the chosen listing imported and handed
        /// to the save hook on the form's thread. Only the poster is put in by hand (the site's is absent),
        /// and 导入's confirmation box is skipped (Import is run as its button runs it).
        /// </summary>
        [Fact]
        public void Form_LogsIn_FillsGridsFromTwoRentPages_ImportsChosenListingWithPhoto()
        {
            LoadFocusImport((form, import, msg) =>
            {
                Assert.IsType<FocusImport>(import);
                Assert.Equal("pw1", _site.Requests.Single(r => r.Url.EndsWith("/login/do")).Field("pwd"));
                // The list pages were read with the logged-in session.
                Assert.Contains("focus_sid=s77", _site.Requests.Single(r => r.Url.EndsWith("/rent/list/p2/")).Headers["Cookie"]);
                DataGridView rent = (DataGridView)Field(form, "dgv_Rent");
                DataGridView sell = (DataGridView)Field(form, "dgv_Sell");
                Assert.Equal(new[] { "89平米 3000元/月", "45平米 1800元/月", "70平米 2500元/月" },
                    rent.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["dgv_Rent_Col_Info"].Value.ToString().Trim()));
                Assert.Equal("68平米 95万", sell.Rows[0].Cells["dgv_Sell_Col_Info"].Value.ToString().Trim());
                Assert.Equal(1, sell.Rows.Count);

                HouseData saved = null;
                WebInfoImportBase.DownloadImgAndSaveDBHandlerControl = form;
                WebInfoImportBase.DownloadImgAndSaveDBHandler = (data, key, callback) =>
                {
                    Assert.Equal("focusagent", key);
                    saved = data;
                    callback(data);
                };
                Assert.Null(import.ImportData.CurrImportItem);
                import.ImportData.SelectList = import.ImportData.RentList.Take(1).ToList();
                new Thread(import.Import) { IsBackground = true }.Start();
                Pump(() => msg.Text.StartsWith("导入完成"));

                Assert.NotNull(saved);
                Assert.Same(saved, import.ImportData.SelectList[0].HouseData);
                Assert.Equal("阳光花园三房南北通透", saved.Title);
                Assert.Equal(120f, saved.Price);
                Assert.Equal(89f, saved.BuildArea);
                Assert.Equal("http://bj.esf.focus.cn/house/1001.html", saved.CurrentUrl);
                Assert.Equal("http://img.focus.cn/p/1001.jpg", saved.Images.Single().Image);
                Assert.Equal(new object[] { 31, "agent1", saved.CurrentUrl }, new object[] { saved.PostItem.SiteId, saved.PostItem.AccountName, saved.PostItem.Url });
            });
        }

        /// <summary>
        /// A "下一页" whose href is only a query ("?page=2") can't be fetched as it stands: the rent list keeps
        /// the page read, the sale list is read, and the loading finishes.
        /// </summary>
        [Fact]
        public void Form_NextPageLinkOfOnlyAQuery_EndsTheRentListAndFinishesLoading()
        {
            Page("rent/list/index.html", List(Row("1001", "阳光花园三房", "89平米 3000元/月"), Row("1002", "金地花园一房", "45平米 1800元/月"))
                + "<a href=\"?page=2\">下一页</a>");
            LoadFocusImport((form, import, msg) =>
            {
                Assert.StartsWith("加载完成( 出租:2 出售:1 )", msg.Text);
                Assert.Equal("68平米 95万", ((DataGridView)Field(form, "dgv_Sell")).Rows[0].Cells["dgv_Sell_Col_Info"].Value.ToString().Trim());
            });
        }

        static void Invoke(object o, string method)
        {
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, null);
        }

        /// <summary>The 58/赶集/Q房 readers take the back office's detail page by its labels, in either layout.</summary>
        [Theory]
        [InlineData("<ul><li>租金：3000元/月</li><li>面积：89平米</li><li>户型：3室2厅1卫</li><li>小区：阳光花园</li></ul>")]
        [InlineData("<dl><dt>租金</dt><dd>3000元/月</dd><dt>面积</dt><dd>89平米</dd><dt>户型</dt><dd>3室2厅1卫</dd><dt>小区</dt><dd>阳光花园</dd></dl>")]
        public void Reader_TakesLabelledFieldsAndPhotos(string fields)
        {
            Website.TC58SpiderForBrowser data = new Website.TC58SpiderForBrowser();
            data.SetData("http://fang.vip.58.com/x/1.html", "<html><body><h1 class=\"t\">阳光花园小区三房 </h1>" + fields
                + "<div class=\"desc-box\">采光好</div><div class=\"pic-list\"><img src=\"http://pic.58.com/1.jpg\" /></div></body></html>");
            Assert.Equal("阳光花园小区三房", data.Title);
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
