using System;
using System.Linq;
using HouseCommon;
using Xunit;

namespace HouseClient.Tests.Globals
{
    [Collection("HouseGlobal")]
    public class CityManagerTests
    {
        // Posting's refresh dialog lists only sites whose poster can refresh (SelectPostSite.FilterWebSite).
        [Theory]
        [InlineData("soufang", false)]   // PostSoufang has no RefreshHouseData
        [InlineData("ld0738cc", false)]
        [InlineData("gdmm", true)]       // GdmmPost refreshes
        [InlineData("some-new-site", true)]
        public void CheckSiteRefreshFollowsTheSiteData(string siteKey, bool canRefresh)
        {
            using (new UserScope())
            {
                Assert.Equal(canRefresh, CityManager.Instance.CheckSiteRefresh(siteKey));
            }
        }

        // The listing editor offers the city's areas, then the communities entered before in an area
        // (HouseEdit: GetAreaList, CheckSubArea on save, GetCommonList on area change); they are the user's own.
        [Fact]
        public void CommunitiesEnteredAreKeptForThatUserOnly()
        {
            string[] areas;
            using (new UserScope("上海"))
            {
                CityManager.Instance.CheckSubArea("浦东", "世纪花园");
                CityManager.Instance.CheckSubArea("浦东", "世纪花园");
                CityManager.Instance.CheckSubArea("新区X", "");
                using (new UserScope("上海"))
                {
                    Assert.Empty(CityManager.Instance.GetCommonList("浦东"));
                }
                Assert.Equal(new[] { "世纪花园" }, CityManager.Instance.GetCommonList("浦东"));
                areas = CityManager.Instance.GetAreaList();
            }
            Assert.Contains("徐汇", areas);
            Assert.Equal(1, areas.Count(a => a == "浦东"));
            Assert.Equal("新区X", areas.Last());
        }

        // Collection list urls and sina's subdomain take the city's pinyin; an unknown city gives none.
        [Theory]
        [InlineData("北京", true, "beijing")]
        [InlineData("无此城", false, "")]
        public void GetPinYinLooksUpTheCity(string city, bool found, string pinyin)
        {
            using (new UserScope())
            {
                string py;
                Assert.Equal(found, CityManager.Instance.GetPinYin(city, out py));
                Assert.Equal(pinyin, py);
            }
        }
    }
}
