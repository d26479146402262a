/*
 * Drives HouseDbHelper against a new local database for each test. After a fresh UserScope, the
 * constructor calls DbHelper.Initial, HouseDbHelper.InitTalbe and HouseDbHelper.Initial(null) in
 * that order. Listing builds a record that matches the search conditions used below. Search wraps
 * the paged GetLocalHouseData for user 7. Xml serializes a HouseData so that two records can be
 * compared as one string. The tests cover the save and read round trip with a picture, search
 * WHERE clauses, paging and sort order, post history and its deletion, the cloud-mode search and
 * CheckIsPost matching.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using HouseClient.CouldAres;
using HouseClient.Tests.Globals;
using Stubs.Vendor;
using Xunit;

namespace HouseClient.Tests.Data
{
    /// <summary>
    /// The local listing database as MainForm, HouseEdit and ShowHistory use it; each test gets a
    /// fresh user (so a fresh database file under CityManager.UserPath).
    /// </summary>
    [Collection("HouseGlobal")]
    public class HouseDbHelperTests : IDisposable
    {
        readonly UserScope _user = new UserScope();

        public HouseDbHelperTests()
        {
            // MainForm's start order
            DbHelper.Initial();
            HouseDbHelper.InitTalbe();
            HouseDbHelper.Initial(null);
        }

        public void Dispose()
        {
            _user.Dispose();
        }

        /// <summary>
        /// UserId 7 is the user Search asks for. The other values satisfy the first test's WHERE:
        /// status 在售, 3 rooms, area 100 against &gt;= 90, floor 5 against &gt;= 5, a 138 phone
        /// prefix and a contact name containing 王.
        /// </summary>
        static HouseData Listing(HouseDataType type, string title, float price)
        {
            HouseData data = new HouseData();
            data.UserId = 7;
            data.DataType = type;
            data.Title = title;
            data.AreaName = "翠苑";
            data.CommName = "翠苑一区";
            data.Wymc = "翠苑物业";
            data.Address = "文三路1号";
            data.HouseAge = 2005;
            data.Status = "在售";
            data.Price = price;
            data.BuildArea = 100;
            data.HouseType.RoomCount = 3;
            data.HouseFloor.ProFloor = 5;
            data.CustomerData.Customer = "王先生";
            data.CustomerData.CustomerTel = "13800001111";
            return data;
        }

        /// <summary>
        /// XmlSerializer writes every public serialized member, so equal strings mean the record
        /// came back with the same values in all of them.
        /// </summary>
        static string Xml(HouseData data)
        {
            using (StringWriter w = new StringWriter())
            {
                new XmlSerializer(typeof(HouseData)).Serialize(w, data);
                return w.ToString();
            }
        }

        /// <summary>
        /// total is zeroed before it is passed by ref. The fixed arguments are the default database
        /// key, two false flags and user 7. An order of 1 sorts ascending and 0 sorts descending,
        /// as the paging test shows.
        /// </summary>
        static List<HouseData> Search(string where, int pageIndex, out int total, string orderField = null, int order = 0)
        {
            total = 0;
            return HouseDbHelper.GetLocalHouseData(DBKey.Default, false, false, 7, where, pageIndex, ref total, 0, orderField, order);
        }

        // What the editor saves comes back whole (its new picture copied into the listing's
        // picture folder), and MainForm's search WHERE finds it on its own tab only.
        [Fact]
        public void SavedListingsComeBackWholeAndMainFormSearchFindsThem()
        {
            HouseData sale = Listing(HouseDataType.Sell, "翠苑三室", 150);
            string picture = Path.Combine(HouseCommon.CityManager.UserPath, "pick.jpg");
            // An 8 by 8 JPEG in the user folder is the picture the listing points at before it is
            // saved.
            using (Bitmap bmp = new Bitmap(8, 8))
            {
                bmp.Save(picture, ImageFormat.Jpeg);
            }
            sale.Images.Add(new HouseImage { LocalImage = picture, Title = "客厅", ImageType = HouseImageEnum.厅 });
            HouseData rent = Listing(HouseDataType.Rent, "翠苑出租", 3000);
            HouseDbHelper.SaveHouseData(sale);
            HouseDbHelper.SaveHouseData(rent);

            // Saving gives each listing its own positive DbId.
            Assert.True(sale.DbId > 0 && rent.DbId > 0 && sale.DbId != rent.DbId);
            HouseData back = HouseDbHelper.GetHouseData(sale.DbId);
            Assert.Equal(Xml(sale), Xml(back));
            string stored = back.Images.Single().LocalImage;
            // The picture is expected to be copied under ImagePath\DbId, with a second file beside
            // it whose name adds ImageExtName.
            Assert.StartsWith(Path.Combine(DBKey.Default.ImagePath, sale.DbId.ToString()), stored);
            Assert.True(File.Exists(stored) && File.Exists(stored + StringResource.ImageExtName));

            // as MainForm.btnSearch_Click builds it
            string where = " DataType = 0  AND RootType=0  AND HouseStatus='在售' AND " +
                "(AreaName LIKE '%翠苑%' OR [ShortPy] LIKE '%翠苑%' OR [Py] LIKE '%翠苑%' OR UserDefineCode LIKE '%翠苑%' OR Title LIKE '%翠苑%' OR CommName LIKE '%翠苑%' )" +
                " AND  RoomCount = 3 AND  BuildArea >= 90 AND  Price <= 200 AND  ProFloor >= 5 AND HasPosted=0" +
                " AND  Id IN (select HouseId from CustomerInfo where 1=1  AND CustomerTel like '138%' AND Customer like '%王%')";
            int total;
            List<HouseData> found = Search(where, 1, out total);
            Assert.Equal(1, total);
            Assert.Equal(sale.DbId, found.Single().DbId);
            // The rent shows up only under DataType = 1.
            Assert.Equal(rent.DbId, Search(" DataType = 1  AND RootType=0 ", 1, out total).Single().DbId);
            // No row matches, because the only sale costs 150.
            Assert.Empty(Search(" DataType = 0  AND  Price <= 100", 1, out total));
            // the area box also matches the area's pinyin initials, as the editor's auto-complete does
            Assert.Single(Search(" DataType = 0  AND (AreaName LIKE '%cy%' OR [ShortPy] LIKE '%cy%' OR [Py] LIKE '%cy%' )", 1, out total));
            // Both listings share one area name, so the list holds a single entry with its full
            // and initial pinyin.
            HouseAreaInfo area = HouseDbHelper.GetAreaNameList().Single();
            Assert.Equal(new[] { "翠苑", "cuiyuan", "cy" }, new[] { area.AreaName, area.Py, area.ShortPy });
        }

        [Fact]
        public void PagesFollowPageSizeAndGridOrder()
        {
            // The listings are saved out of price order, so the pages must come from the sort and
            // not from insertion order.
            foreach (float price in new float[] { 300, 100, 200 })
            {
                HouseDbHelper.SaveHouseData(Listing(HouseDataType.Sell, "p" + price, price));
            }
            int old = HouseDbHelper.PageSize;
            // PageSize is static, so its old value is restored in finally for the other tests.
            HouseDbHelper.PageSize = 2;
            try
            {
                int total;
                // At 2 per page in ascending order, page 1 holds 100 and 200 and page 2 holds 300.
                // total counts all 3 matches, not just the page. Descending order starts at 300.
                Assert.Equal(new float[] { 100, 200 }, Search(" DataType = 0 ", 1, out total, "Price", 1).Select(d => d.Price));
                Assert.Equal(3, total);
                Assert.Equal(new float[] { 300 }, Search(" DataType = 0 ", 2, out total, "Price", 1).Select(d => d.Price));
                Assert.Equal(300, Search(" DataType = 0 ", 1, out total, "Price", 0).First().Price);
                // export of all listings: no paging
                Assert.Equal(3, HouseDbHelper.GetLocalHouseData(false, true, 0, string.Empty, 0, out total).Count);
            }
            finally
            {
                HouseDbHelper.PageSize = old;
            }
        }

        // A post is recorded, ShowHistory's own query reads it back, BeginPost's check sees it
        // and the listing counts as posted; deleting the listing takes its history with it.
        [Fact]
        public void PostHistoryIsReadBackAsShowHistoryDoesAndGoesWithTheListing()
        {
            HouseData sale = Listing(HouseDataType.Sell, "翠苑三室", 150);
            HouseDbHelper.SaveHouseData(sale);
            // The post time is 5 ms after the listing's last save, so the listing has not changed
            // since the post.
            DateTime postTime = sale.UpdateTime.AddMilliseconds(5);
            HouseDbHelper.SavePostItem(new HousePostItem { HouseId = sale.DbId, UserId = 7, SiteId = 12, Title = sale.Title,
                Url = "http://example.invalid/1.html", AccountName = "agent1", DataId = "s-991", PostTime = postTime });

            DataSet set = DbHelper.ExecuteQueryDataSet("SELECT [SiteId],[PostTime],[Title],[Url],[AccountName] FROM [HousePostTable] WHERE [HouseId]=" + sale.DbId.ToString());
            DataRow dr = set.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(12, Convert.ToInt32(dr[0]));
            // PostTime must come back equal, milliseconds included.
            Assert.Equal(postTime, Convert.ToDateTime(dr[1]));
            Assert.Equal(new object[] { sale.Title, "http://example.invalid/1.html", "agent1" }, new[] { dr[2], dr[3], dr[4] });
            Assert.True(HouseDbHelper.GetHouseData(sale.DbId).HasPosted);
            // the site's own id, which deleting and refreshing the post need
            Assert.Equal("s-991", HouseDbHelper.GetPostItem(sale.DbId, 12, "agent1").DataId);
            // Another site id finds no post item.
            Assert.Null(HouseDbHelper.GetPostItem(sale.DbId, 13, "agent1"));
            int total;
            Assert.Single(Search(" DataType = 0  AND HasPosted=1", 1, out total));

            bool timeOut;
            Assert.True(HouseDbHelper.CheckIsPost(sale.DbId, 12, sale.Title, "agent1", out timeOut));
            Assert.False(timeOut);
            // Saving again 20 ms later puts the listing's update after the post time, so
            // CheckIsPost still finds the post but now reports timeOut.
            System.Threading.Thread.Sleep(20);
            HouseDbHelper.SaveHouseData(sale);
            Assert.True(HouseDbHelper.CheckIsPost(sale.DbId, 12, sale.Title, "agent1", out timeOut));
            Assert.True(timeOut);

            // Deleting removes the listing and its post rows. Because it was the only listing,
            // every CustomerInfo row goes too.
            HouseDbHelper.Delete(sale.DbId);
            Assert.Null(HouseDbHelper.GetHouseData(sale.DbId));
            Assert.Empty(DbHelper.ExecuteQueryDataSet("SELECT [SiteId] FROM [HousePostTable] WHERE [HouseId]=" + sale.DbId.ToString()).Tables[0].Rows);
            Assert.Empty(DbHelper.ExecuteQueryDataSet("SELECT [HouseId] FROM [CustomerInfo]").Tables[0].Rows);
        }

        // In cloud mode MainForm's search goes to the server for the tab and type in its WHERE;
        // the page comes back through CouldHelper.Handler (MainForm.NetSeachHandler).
        [Fact]
        public void CloudModeSearchAsksTheServerForThatTabAndType()
        {
            // Logging in with this account, whose SaveModel is "Cloud", is expected to send the
            // later Search to the server.
            VendorConfig config = new VendorConfig();
            config.Account = new VendorUser { UserId = 7, UserName = "agent", Password = "pw", City = "北京", SaveModel = "Cloud" };
            // ServerHost is static; its old value is kept here and restored in finally.
            string host = StringResource.ServerHost;
            using (VendorServer server = new VendorServer(config, 0))
            {
                try
                {
                    StringResource.ServerHost = server.BaseUrl;
                    HouseData rent = Listing(HouseDataType.Rent, "云端出租", 3000);
                    // DbId 31 identifies the server's record in the page that comes back.
                    rent.DbId = 31;
                    server.Houses.Add(rent);
                    Assert.Equal(200, LoginHelper.Login("agent", "pw").Code);
                    HouseListPage page = null;
                    ManualResetEvent done = new ManualResetEvent(false);
                    // The reply arrives on the handler, not as Search's return value, so the test
                    // waits on an event for up to 10 seconds.
                    CouldHelper.Handler = (ok, obj) => { page = obj as HouseListPage; done.Set(); };

                    int total;
                    Search(" DataType = 1  AND RootType=0 ", 1, out total);

                    Assert.True(done.WaitOne(10000));
                    Assert.Equal(HouseDataType.Rent, page.Req.Type);
                    Assert.Equal(31, page.List.Single().DbId);
                }
                finally
                {
                    // The static handler is cleared so that no later test gets this callback.
                    CouldHelper.Handler = null;
                    StringResource.ServerHost = host;
                }
            }
        }

        // Another site, account or title is not "already posted".
        [Theory]
        [InlineData(13, "agent1", "翠苑三室")]
        [InlineData(12, "agent2", "翠苑三室")]
        [InlineData(12, "agent1", "翠苑三室 新标题")]
        public void CheckIsPostMatchesSiteAccountAndTitle(int siteId, string account, string title)
        {
            HouseData sale = Listing(HouseDataType.Sell, "翠苑三室", 150);
            HouseDbHelper.SaveHouseData(sale);
            // The recorded post is for site 12, account agent1 and the listing's title, and each
            // case changes just one of the three.
            HouseDbHelper.SavePostItem(new HousePostItem { HouseId = sale.DbId, SiteId = 12, Title = sale.Title, Url = "u", AccountName = "agent1", PostTime = DateTime.Now });
            bool timeOut;
            Assert.False(HouseDbHelper.CheckIsPost(sale.DbId, siteId, title, account, out timeOut));
        }
    }
}
