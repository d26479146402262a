/*
 * Checks the static field parsers of PerDataExtracter, one rule at a time, on text cells. Each
 * parser takes the text plus a HouseData or RemindHouseInfo by ref, returns whether it matched and
 * fills its own field, so every case starts from a fresh object and asserts both results. Expected
 * values for relative dates are worked out from DateTime.Now when the test runs.
 */
using System;
using HouseClient.WebInfoExtracter;
using Xunit;

namespace HouseClient.Tests.Crawl
{
    /// <summary>The field rules the readers and list-page cutters share.</summary>
    public class PerDataExtracterTests
    {
        [Theory]
        [InlineData("120万", false, true, 120f)]
        [InlineData("1,200,000元", false, true, 120f)]    // sale price in 元 becomes 万
        [InlineData("面议", false, false, 0f)]
        [InlineData("8500元/平米", false, false, 0f)]     // a unit price is not the price
        [InlineData("0.35万/月", true, true, 3500f)]      // rent is 元 a month
        [InlineData("100元/天", true, true, 3000f)]
        [InlineData("", true, false, 0f)]
        public void Price(string text, bool rent, bool ok, float price)
        {
            // The listing type picks the unit the case expects: a sale price ends in 万 (1,200,000
            // / 10000 = 120), a rent price in 元 a month (0.35 × 10000 = 3500, and 100 a day × 30 =
            // 3000).
            HouseData data = new HouseData { DataType = rent ? HouseDataType.Rent : HouseDataType.Sell };
            Assert.Equal(ok, PerDataExtracter.TryParsePrice(text, ref data));
            Assert.Equal(price, data.Price);
        }

        [Theory]
        [InlineData("89.5平米", true, 89.5f)]
        [InlineData("1亩", true, 666.67f)]
        [InlineData("暂无", false, 0f)]
        public void Area(string text, bool ok, float area)
        {
            HouseData data = new HouseData();
            // 1亩 is expected in square metres as 666.67, and a text with no number leaves
            // BuildArea at 0.
            Assert.Equal(ok, PerDataExtracter.TryParseBuildArea(text, ref data));
            Assert.Equal(area, data.BuildArea);
        }

        [Theory]
        [InlineData("3室2厅1卫", 1, 3, 2, 1)]
        [InlineData("三房两厅", 1, 3, 2, 0)]
        [InlineData("3-2-1", 1, 0, 0, 0)]                  // digits only: not a type-1 text …
        [InlineData("3-2-1", 2, 3, 2, 1)]                  // … but a type-2 one
        [InlineData("<b>2</b>室1厅", 2, 2, 1, 0)]
        public void HouseTypes(string text, int rule, int rooms, int halls, int toilets)
        {
            HouseData data = new HouseData();
            // Rule 1 needs room words around the numbers, while rule 2 also reads bare digit
            // groups and text with tags in it. The result must be true exactly when rooms is above
            // zero, and OfficeCount holds the hall count.
            bool ok = rule == 1 ? PerDataExtracter.TryParseHouseType1(text, ref data) : PerDataExtracter.TryParseHouseType2(text, ref data);
            Assert.Equal(rooms > 0, ok);
            Assert.Equal(new[] { rooms, halls, toilets }, new[] { data.HouseType.RoomCount, data.HouseType.OfficeCount, data.HouseType.ToiletCount });
        }

        [Theory]
        [InlineData("5/18层", true, 5, 18)]
        [InlineData("第18层(共5层)", true, 5, 18)]         // written the wrong way round
        [InlineData("地下1层/共6层", true, -1, 6)]
        [InlineData("共6层", true, 0, 6)]
        [InlineData("高层", false, 0, 0)]
        public void Floor(string text, bool ok, int floor, int floors)
        {
            HouseData data = new HouseData();
            // A basement floor comes back negative, and a total with no floor leaves ProFloor at
            // 0.
            Assert.Equal(ok, PerDataExtracter.TryParseHouseFloor(text, ref data));
            Assert.Equal(new[] { floor, floors }, new[] { data.HouseFloor.ProFloor, data.HouseFloor.FloorNum });
        }

        [Theory]
        [InlineData("2005年", 0, 2005)]
        [InlineData("5年", 5, 0)]                          // a small number is the age
        [InlineData("1850", 0, 0)]
        [InlineData("", 0, 0)]
        public void Year(string text, int age, int year)
        {
            // The age case is computed from the clock, so "5年" expects the current year minus 5 in
            // any year.
            int expected = age > 0 ? DateTime.Now.Year - age : year;
            Assert.Equal(expected, PerDataExtracter.ParseHouseYear(text));
        }

        [Fact]
        public void PublishTime()
        {
            DateTime now = DateTime.Now;
            Assert.Equal(new DateTime(2010, 11, 23, 12, 30, 0), Time("[发布:2010-11-23 12:30]"));
            Assert.Equal(new DateTime(2012, 8, 15, 15, 11, 0), Time("发布于 2012年08月15日 15:11"));
            // The given clock time lands on the day before today; the relative hour count is
            // allowed a minute either side because the parse runs after now is taken.
            Assert.Equal(now.Date.AddDays(-1).AddHours(8).AddMinutes(30), Time("昨天 08:30"));
            Assert.InRange(Time("3小时前").Value, now.AddHours(-3).AddMinutes(-1), now.AddHours(-3).AddMinutes(1));
            Assert.InRange(Time("刚刚").Value, now.AddMinutes(-1), now.AddMinutes(1));
            // a month-day later than today is last year's
            DateTime next = now.AddDays(10);
            // Only month and day are printed, so the parser must choose the year.
            Assert.Equal(new DateTime(next.Year - 1, next.Month, next.Day), Time(next.ToString("MM-dd")));
            // Only the date is compared, since a month-day text carries no time.
            Assert.Equal(now.Date, Time(now.ToString("M月d日")).Value.Date);
            Assert.Null(Time("2010-13-01"));
            Assert.Null(Time("更新"));
        }

        /// <summary>
        /// On failure it asserts PublishTime is still DateTime.MinValue and returns null; on
        /// success it asserts the preset Title is untouched.
        /// </summary>
        static DateTime? Time(string text)
        {
            RemindHouseInfo info = new RemindHouseInfo(new SpiderKey()) { Title = "t" };
            if (!PerDataExtracter.TryParseTime(text, ref info))
            {
                Assert.Equal(DateTime.MinValue, info.PublishTime);
                return null;
            }
            Assert.Equal("t", info.Title);
            return info.PublishTime;
        }
    }
}
