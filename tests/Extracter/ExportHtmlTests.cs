using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using HouseClient.Tests.Globals;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.UI;
using Xunit;

namespace HouseClient.Tests.Extracter
{
    /// <summary>
    /// Export of the collected personal listings: the ones published within the time window, one tab per kind,
    /// written to one HTML page.
    /// </summary>
    [Collection("HouseGlobal")]
    public class ExportHtmlTests : IDisposable
    {
        readonly UserScope _user = new UserScope("泉州");
        readonly string _file = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N") + ".html");

        public ExportHtmlTests()
        {
            DbHelper.Initial();
        }

        public void Dispose()
        {
            File.Delete(_file);
            _user.Dispose();
        }

        static void Add(SpiderType type, string title, string tel, int daysAgo)
        {
            RemindHouseInfo info = new RemindHouseInfo(new SpiderKey("泉州", type, HouseDataSubType.House));
            info.SpiderWebsite = SpiderManager.GetWebsite("qzfce");
            info.PageURL = "http://www.example.com/" + Guid.NewGuid().ToString("N") + ".html";
            info.Title = title;
            info.Contacter = "王先生";
            info.ContacterTelNO = tel;
            info.PublishTime = DateTime.Now.AddDays(-daysAgo);
            info.IsSimpleComplete = true;
            Assert.True(DataAccess.Add(info));
        }

        [Fact]
        public void WritesTheListingsOfTheWindowToOnePage()
        {
            Add(SpiderType.Rent, "丰泽 阳光小区 两室", "13800000001", 0);
            Add(SpiderType.Rent, "鲤城 老街 一室", "13800000002", 10);
            Add(SpiderType.Sell, "晋江 金地花园 三室", "13800000003", 1);

            List<string> progress = new List<string>();
            bool? ok = null;
            ManualResetEvent done = new ManualResetEvent(false);
            ExportThread.FileSavePath = _file;
            ExportThread.WithinTime = new WithinTime { Value = 3, Unit = WithinTimeUnit.Day };
            ExportThread.ExportSpiderTypeList = new List<SpiderType> { SpiderType.Rent, SpiderType.Sell, SpiderType.ToHire, SpiderType.ToBuy };
            ExportThread.LoadDataOverHandler = dic => progress.Add("loaded " + dic.Count);
            ExportThread.ExportItemOverHandler = (type, all, over) => progress.Add(ExportThread.GetSheetNameBySpiderType(type) + " " + over + "/" + all);
            ExportThread.ExportOverHandler = b => { ok = b; done.Set(); };
            ExportThread.Start();
            Assert.True(done.WaitOne(20000));

            Assert.True(ok);
            Assert.Equal(new[] { "loaded 4", "出租房源 1/1", "出售房源 1/1" }, progress);
            string html = File.ReadAllText(_file);
            Assert.Contains("出租[1]", html);
            Assert.Contains("出售[1]", html);
            Assert.Contains("求租[0]", html);
            Assert.Contains("丰泽 阳光小区 两室", html);
            Assert.Contains("13800000001", html);
            Assert.Contains("晋江 金地花园 三室", html);
            Assert.DoesNotContain("鲤城 老街 一室", html);
            // each listing sits in its own kind's tab
            int sellTab = html.IndexOf("id=\"div_Sell\"");
            Assert.True(html.IndexOf("阳光小区") < sellTab && sellTab < html.IndexOf("金地花园"));
        }
    }
}
