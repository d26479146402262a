/*
 * Seeds rent listings for 扬州 in the database, then drives the form's private Search and Query
 * through reflection. The arguments for Search are scraped from the filter-bar HTML the form
 * renders, so the test feeds the form exactly what its page would hand it. Each test gets a
 * throw-away user and a freshly initialised database, and Dispose restores the previous user. A
 * second test shows a listing viewer, closes it, and checks that the viewer leaves the static list
 * of open viewers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HouseClient.Tests.Globals;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.UI;
using HouseClient.WebInfoExtracter.UI.Perhouse;
using Xunit;

namespace HouseClient.Tests.Extracter
{
    /// <summary>
    /// 个人房源 list: the links and selects of its filter bar, as the page hands them to the form, narrow its own query.
    /// </summary>
    [Collection("HouseGlobal")]
    public class PersonalHouseListFormTests : IDisposable
    {
        /// <summary>
        /// As a field initializer this signs the user in before the constructor body runs
        /// DbHelper.Initial, so the database setup already sees the 扬州 user.
        /// </summary>
        readonly UserScope _user = new UserScope("扬州");

        public PersonalHouseListFormTests()
        {
            DbHelper.Initial();
        }

        public void Dispose()
        {
            _user.Dispose();
        }

        /// <summary>
        /// A fresh GUID in each PageURL gives every seeded row its own address; the Assert fails
        /// the test at once if DataAccess refuses the row.
        /// </summary>
        static void Add(string title, float price, string houseType)
        {
            RemindHouseInfo info = new RemindHouseInfo(new SpiderKey("扬州", SpiderType.Rent, HouseDataSubType.House));
            info.SpiderWebsite = SpiderManager.GetWebsite("byfcw");
            info.PageURL = "http://www.byfcw.cn/rent/" + Guid.NewGuid().ToString("N") + ".html";
            info.Title = title;
            info.Price = price;
            info.HouseType = houseType;
            info.PublishTime = DateTime.Now;
            Assert.True(DataAccess.Add(info));
        }

        static object Call(PersonalHouseListForm form, string name, params string[] args)
        {
            // Picks the non-public overload whose parameter list is one string per argument, so
            // one-argument and four-argument Search calls bind to different overloads.
            return typeof(PersonalHouseListForm).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, args.Select(a => typeof(string)).ToArray(), null)
                .Invoke(form, args);
        }

        static string Page(PersonalHouseListForm form)
        {
            // Renders the private _args search state to the same HTML the page shows, so link
            // formats and option values can be read from it.
            return ((PerhouseSearchArgs)typeof(PersonalHouseListForm).GetField("_args", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).OutputHtml();
        }

        static IEnumerable<string> Titles(PersonalHouseListForm form)
        {
            // Titles are sorted so the assertions don't depend on the row order Query returns.
            return ((List<RemindHouseInfo>)Call(form, "Query")).Select(i => i.Title).OrderBy(t => t);
        }

        [Fact]
        public void CustomRentRangeAndRoomFilterNarrowTheList()
        {
            Add("阳光小区", 3000, "2室1厅1卫");
            Add("金地花园", 1200, "1室1厅1卫");
            Add("汶河小区", 4500, "3室2厅1卫");
            Add("京华城", 6000, "2室2厅2卫");
            using (PersonalHouseListForm form = new PersonalHouseListForm())
            {
                // 筛选 beside the rent boxes, with 3000 and 5000 typed into them
                string range = Regex.Match(Page(form), "id=\"my_rent_price_btn\" searchargsurlformat=\"([^\"]*)\"").Groups[1].Value;
                // Of the seeded rents 3000, 1200, 4500 and 6000, only 3000 and 4500 pass
                // 3000–5000, so the lower bound counts as inside.
                Call(form, "Search", range, "", "3000", "5000");
                Assert.Equal(new[] { "汶河小区", "阳光小区" }, Titles(form));

                // 房型 二室
                Call(form, "Search", Regex.Match(Page(form), "<option value=\"([^\"]*)\" *>二室<").Groups[1].Value);
                // The 二室 value comes from the page rendered after the rent search, and only 阳光小区
                // is left, so the room filter adds to the range rather than replacing it.
                Assert.Equal(new[] { "阳光小区" }, Titles(form));

                // a letter in a range box is refused and the list stays
                Call(form, "Search", range, "", "3千", "");
                Assert.Equal(new[] { "阳光小区" }, Titles(form));
                // The refusal shows up only as text in the private _lblInfo label; no exception
                // reaches the caller.
                Label info = (Label)typeof(PersonalHouseListForm).GetField("_lblInfo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                Assert.Equal("自定义范围请填数字", info.Text);
            }
        }

        [Fact]
        public void AViewerTheUserClosesLeavesTheViewerList()
        {
            // a listing title opens a viewer, as Link_Click does
            HouseViewForm.Show((WebSiteUrl)null, "http://www.byfcw.cn/rent/1.html", string.Empty, "阳光小区", 0, null);
            // The static private _List holds open viewers; the one just shown is taken as its last
            // entry.
            List<HouseViewForm> viewers = (List<HouseViewForm>)typeof(HouseViewForm).GetField("_List", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            HouseViewForm viewer = viewers.Last();

            viewer.Close();

            // Closing must both dispose the viewer and drop it from the static list.
            Assert.True(viewer.IsDisposed);
            Assert.DoesNotContain(viewer, viewers);
        }
    }
}
