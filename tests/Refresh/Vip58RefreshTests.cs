using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HouseClient.Tests.Globals;
using Stubs;
using Xunit;

namespace HouseClient.Tests.Refresh
{
    /// <summary>
    /// The advance refresh's lister (behind the site's EnabledPost gate and the login): the account's
    /// published listings on the 58 VIP pages in Sites/, read page by page into the form's tabs.
    /// </summary>
    [Collection("HouseGlobal")]
    public class Vip58RefreshTests : IDisposable
    {
        private readonly UserScope _user = new UserScope();
        private readonly SiteStandIn _site;

        public Vip58RefreshTests()
        {
            _site = new SiteStandIn(Path.Combine(SourceDir(), "Sites"));
            _site.Start();
            HttpClient.ProxyAddress = _site.ProxyAddress;
        }

        private static string SourceDir([System.Runtime.CompilerServices.CallerFilePath] string file = "")
        {
            return Path.GetDirectoryName(file);
        }

        public void Dispose()
        {
            HttpClient.ProxyAddress = null;
            _site.Dispose();
            _user.Dispose();
        }

        [Fact]
        public void GetList_ReadsTwoPagesOfTheFirstTab_WithRefreshIds()
        {
            // The form hands the refresher the logged-in poster; any poster carries the session.
            Vip58Refresh refresh = new Vip58Refresh { PostBase = new FangwyPost() };
            var batches = new List<Tuple<int, List<HouseData>>>();
            refresh.UpdateHandler = (tab, list) => batches.Add(Tuple.Create(tab, list));

            refresh.GetList();

            List<HouseData> sell = batches.Where(b => b.Item1 == 0).SelectMany(b => b.Item2).ToList();
            Assert.Equal(2, batches.Count(b => b.Item1 == 0));
            Assert.Equal(new[] { "阳光花园三房南北通透", "翠苑二房近地铁", "金地一房精装" }, sell.Select(h => h.Title));
            Assert.Equal(new[] { "26001", "26002", "26003" }, sell.Select(h => h.RefreshId));
            Assert.Equal("http://bj.58.com/ershoufang/26003x.shtml", sell[2].CurrentUrl);
            Assert.All(sell, h => Assert.Equal(HouseDataType.Sell, h.DataType));
            Assert.Equal(2, refresh.MaxPage);
            // The other four tabs are reported, empty (the stand-in has no such pages).
            Assert.Equal(new[] { 1, 2, 3, 4 }, batches.Where(b => b.Item1 > 0).Select(b => b.Item1));
            Assert.All(batches.Where(b => b.Item1 > 0), b => Assert.Empty(b.Item2));
        }

        [Fact]
        public void Stop_EndsTheListing_BeforeAnotherPageIsFetched()
        {
            Vip58Refresh refresh = new Vip58Refresh { PostBase = new FangwyPost() };
            int batches = 0;
            refresh.UpdateHandler = (tab, list) => { batches++; refresh.Stop(); };

            refresh.GetList();

            Assert.Equal(1, batches);
            Assert.Single(_site.Requests);
        }
    }
}
