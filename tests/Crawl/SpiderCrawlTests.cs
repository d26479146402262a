/*
 * Runs the personal-listing crawl end to end against pages served from a temporary folder. The
 * constructor writes list and detail pages under that folder by host and path, starts SiteStandIn
 * on it and sets it as HttpClient's proxy. It then sets the shared static ExtracterConfig
 * switches. Tests run SpiderManager.Instance.RunOnce or one site's Spider, then check the stored
 * rows and the requests the server logged. The xunit collection keeps these tests from running
 * alongside others that change the same static settings. Dispose undoes the proxy and removes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using HouseClient.Tests.Globals;
using HouseClient.WebInfoExtracter;
using Stubs;
using Xunit;

namespace HouseClient.Tests.Crawl
{
    /// <summary>
    /// 个人房源提醒 as SpiderManager runs it: the user's chosen site (byfcw) is crawled from the website
    /// stand-in, two list pages and each new row's detail page, into the local store.
    /// </summary>
    [Collection("HouseGlobal")]
    public class SpiderCrawlTests : IDisposable
    {
        /// <summary>
        /// byfcw pages are written as gb2312 bytes; Page switches to UTF-8 for the xiaomayi host.
        /// </summary>
        static readonly Encoding Gb = Encoding.GetEncoding("gb2312");
        /// <summary>
        /// Each test instance gets its own folder, so runs do not share files.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), "crawl-" + Guid.NewGuid().ToString("N"));
        readonly UserScope _user = new UserScope("扬州");
        readonly SiteStandIn _server;

        public SpiderCrawlTests()
        {
            DbHelper.Initial();
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            // With the 3-day WithinTime set below, a 20-day-old row is outside the window and
            // today's rows are inside it.
            string old = DateTime.Now.AddDays(-20).ToString("yyyy-MM-dd");
            // Page 1 links to page 2 through a 下一页 anchor, which the crawl is expected to follow.
            Page("rentsearch.php", ListPage(Row("城区", "阳光小区", "rent/1.html", today), Row("开发区", "金地花园", "rent/2.html", today))
                + "<a href='/rentsearch_2.php'>下一页</a>");
            Page("rentsearch_2.php", ListPage(Row("城区", "运河人家", "rent/3.html", today), Row("城区", "老小区", "rent/4.html", old)));
            Page("rent/1.html", Detail("800元/月", "王先生", "13800000001"));
            Page("rent/2.html", Detail("1200元/月", "李女士", "13800000002"));
            Page("rent/3.html", Detail("面议", "赵先生", "13800000003"));
            Page("rent/4.html", Detail("500元/月", "钱先生", "13800000004"));
            // The server starts only after every page file exists.
            _server = new SiteStandIn(_root);
            _server.Start();
            // Routing HttpClient through the server is what lets the tests inspect
            // _server.Requests.
            HttpClient.ProxyAddress = _server.ProxyAddress;

            ExtracterConfig.PerhouseVersionType = PerhouseVersionTypeEnum.客户端;
            ExtracterConfig.EnableRemindPersonalHouse = true;
            ExtracterConfig.UserRemindSites = new List<string> { "byfcw" };
            ExtracterConfig.ExtracterByType = ExtracterByTypeEnum.区域;
            ExtracterConfig.WymcAndCommDic = new Dictionary<string, List<string>>();
            ExtracterConfig.WithinTime = new WithinTime { Value = 3, Unit = WithinTimeUnit.Day };
        }

        /// <summary>
        /// The proxy is cleared so later tests in the collection do not reach a disposed server,
        /// and the folder is deleted only after the server is disposed.
        /// </summary>
        public void Dispose()
        {
            _server.Dispose();
            HttpClient.ProxyAddress = null;
            _user.Dispose();
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Writes one page at root/host/path, creating the folders first.
        /// </summary>
        void Page(string path, string html, string host = "www.byfcw.cn")
        {
            string file = Path.Combine(_root, host, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, (host == "xinxi.xiaomayi.net" ? Encoding.UTF8 : Gb).GetBytes(html));
        }

        static string ListPage(params string[] rows)
        {
            return "<html><body><div id='mainn'><ul class='head'><li>区域</li></ul>" + string.Concat(rows) + "</div>";
        }

        /// <summary>
        /// One list row holds area, community and a date cell that links to the detail page. The
        /// stored title is expected to be area and community joined by a space.
        /// </summary>
        static string Row(string area, string comm, string href, string date)
        {
            return "<ul class='ul0'><li class='lidd0'><a href='#'>" + area + "</a></li><li class='lizx0'><a href='#'>" + comm
                + "</a></li><li class='lirq0'><a href='" + href + "'>" + date + "</a></li></ul>";
        }

        /// <summary>
        /// A detail page with rent, area, address and contact sections, each opened by a header
        /// list item.
        /// </summary>
        static string Detail(string price, string contacter, string tel)
        {
            return "<html><body><ul><li>出租房源详情</li></ul><ul>租金：" + price + "</ul><ul>面积：60平米</ul><ul>地段：文昌路1号</ul>"
                + "<ul><li>交易联系方式</li></ul><ul>联系人：" + contacter + " 手机号码：" + tel + "</ul><ul><li>在线留言咨询</li></ul></body></html>";
        }

        [Fact]
        public void CrawlsBothListPagesAndTheirDetailPagesIntoTheStoreOnce()
        {
            Assert.True(SpiderManager.IsPersonalHouseSrcRemind());
            // The expected 3 is both rows of page 1 plus the fresh row of page 2; the old row is
            // left out.
            Assert.Equal(3, SpiderManager.Instance.RunOnce(null));

            HouseList.SearchArgs args = new HouseList.SearchArgs();
            args.SpiderTypeArgs.SpiderType = SpiderType.Rent;
            // Sorting by PageURL lines the rows up with the expected arrays below: rent/1, 2, 3.
            List<RemindHouseInfo> rows = DataAccess.GetHouseInfoList(args).OrderBy(r => r.PageURL).ToList();

            // the 20-day-old row on page 2 is outside 3 days and its detail page is never fetched
            Assert.Equal(new[] { "http://www.byfcw.cn/rent/1.html", "http://www.byfcw.cn/rent/2.html", "http://www.byfcw.cn/rent/3.html" },
                rows.Select(r => r.PageURL));
            Assert.DoesNotContain(_server.Requests, r => r.Url.Contains("rent/4.html"));
            Assert.Equal(new[] { "城区 阳光小区", "开发区 金地花园", "城区 运河人家" }, rows.Select(r => r.Title));
            Assert.All(rows, r => Assert.Equal(DateTime.Today, r.PublishTime.Date));
            // The 面议 price leaves 0.
            Assert.Equal(new[] { 800f, 1200f, 0f }, rows.Select(r => r.Price));
            Assert.Equal(new[] { "王先生", "李女士", "赵先生" }, rows.Select(r => r.Contacter));
            Assert.Equal(new[] { "13800000001", "13800000002", "13800000003" }, rows.Select(r => r.ContacterTelNO));
            Assert.All(rows, r => Assert.Equal("byfcw", r.SpiderWebsite.Key));

            // a second round finds nothing new and stops on the first page
            int requests = _server.Requests.Count;
            Assert.Equal(0, SpiderManager.Instance.RunOnce(null));
            Assert.DoesNotContain(_server.Requests.Skip(requests), r => r.Url.Contains("rentsearch_2") || r.Url.Contains("/rent/"));
        }
    
        [Fact]
        public void PageNumberIsTheNextPagesWhenItsUrlIsAsked()
        {
            // xiaomayi builds each list URL from CurrPageNO alone
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            for (int page = 1; page <= 3; page++)
            {
                // Pages 1 and 2 get one row each, dated now in the span title. Page 3 is an empty
                // table, expected to end the crawl.
                string row = page < 3 ? "<tr><td><a href='/t/" + page + ".html'>个人出租 " + page + "</a></td><td><span title='" + now + "'>新</span></td></tr>" : "";
                Page("zufang/" + page + "_0_0_0_0_1_1/index.html", "<table id='threadlist'>" + row + "</table>", "xinxi.xiaomayi.net");
            }
            Spider spider = SpiderManager.GetWebsite("xiaomayi").CreateSpider(new SpiderKey("扬州", SpiderType.Rent, HouseDataSubType.House));

            List<RemindHouseInfo> rows = spider.Crawl(null, null);

            // The stored URLs use the www host although the pages were written under the xinxi
            // host.
            Assert.Equal(new[] { "http://www.xiaomayi.net/t/1.html", "http://www.xiaomayi.net/t/2.html" }, rows.Select(r => r.PageURL));
        }

        [Fact]
        public void EveryRowOfAFdc0594OrNdfcListPageIsStored()
        {
            // fdc0594 prints the date last, as "发布：M月d日"; ndfc's list table opens with a header row of th cells
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            Func<int, string> fdcRow = n => "<div class='details'><a href='/rent/" + n + ".html'>城东 两室" + n + "</a><span>房东：王先生</span><span>地址：东门路"
                + n + "号</span><span>装修：一般装修</span><span>发布：" + DateTime.Now.ToString("M月d日") + "</span></div>";
            // ndfc links are relative, so '1.html' on cz/index.php is expected to resolve to
            // cz/1.html on that host.
            Func<int, string> ndfcRow = n => "<tr><td>" + n + "</td><td><a href='" + n + ".html'>城西 三室" + n + "</a></td><td>三室</td><td>90</td><td>1000</td><td>城西</td><td>李女士</td><td>[" + today + "]</td></tr>";
            Page("rent/index.php", "<html><body><div class='listing'>" + fdcRow(1) + fdcRow(2) + "</div></body></html>", "www.fdc0594.com");
            Page("cz/index.php", "<html><body><table bgcolor='#f4f4f4'><tr><th>编号</th><th>标题</th><th>发布时间</th></tr>" + ndfcRow(1) + ndfcRow(2) + "</table></body></html>", "www.ndfc.cn");
            // Replaces the constructor's site list, so only these two sites run.
            ExtracterConfig.UserRemindSites = new List<string> { "fdc0594", "ndfc" };

            // The expected 4 is two rows from each site; the th header row is not counted.
            Assert.Equal(4, SpiderManager.Instance.RunOnce(null));

            HouseList.SearchArgs args = new HouseList.SearchArgs();
            args.SpiderTypeArgs.SpiderType = SpiderType.Rent;
            List<RemindHouseInfo> rows = DataAccess.GetHouseInfoList(args).OrderBy(r => r.PageURL).ToList();
            Assert.Equal(new[] { "http://www.fdc0594.com/rent/1.html", "http://www.fdc0594.com/rent/2.html", "http://www.ndfc.cn/cz/1.html", "http://www.ndfc.cn/cz/2.html" },
                rows.Select(r => r.PageURL));
            Assert.Equal(new[] { "城东 两室1", "城东 两室2", "城西 三室1", "城西 三室2" }, rows.Select(r => r.Title));
        }

        [Fact]
        public void Wf777RentRunStartsFromTheRentList()
        {
            // wf777 lists sales under chid=2 and rentals under chid=3
            Page("search.php", "<html><body></body></html>", "www.wf777.com");
            Spider spider = SpiderManager.GetWebsite("wf777").CreateSpider(new SpiderKey("扬州", SpiderType.Rent, HouseDataSubType.House));

            spider.Crawl(null, null);

            // Only the first request is checked: chid=3 selects the rent list.
            Assert.Equal("http://www.wf777.com/search.php?chid=3&caid=3&mchid=1", _server.Requests.First().Url);
        }
    }
}
