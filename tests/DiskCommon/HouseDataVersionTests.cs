/*
 * Pins down HouseDataVersion's pipe-separated text form. ToString writes it, Create parses it
 * back, and Create returns null for lines it cannot use.
 */
using System;
using DiskCommon;
using Xunit;

namespace HouseClient.Tests.DiskCommon
{
    public class HouseDataVersionTests
    {
        [Fact]
        public void StringFormRoundTripsThroughCreate()
        {
            var v = new HouseDataVersion
            {
                HouseId = 12,
                Action = HouseVersionAction.Delete,
                CDate = new DateTime(2015, 3, 1, 10, 0, 0),
                VDate = new DateTime(2015, 3, 2, 8, 30, 0)
            };
            // The fields are HouseId, CDate, Action as its number (Delete is 1), then VDate, with
            // dates written as yyyy-MM-dd HH:mm:ss.
            Assert.Equal("12|2015-03-01 10:00:00|1|2015-03-02 08:30:00", v.ToString());
            var back = HouseDataVersion.Create(v.ToString());
            Assert.Equal(12, back.HouseId);
            Assert.Equal(HouseVersionAction.Delete, back.Action);
            Assert.Equal(v.CDate, back.CDate);
            Assert.Equal(v.VDate, back.VDate);
        }

        /// <summary>
        /// Each of these makes Create return null: a null line, only three fields, a zero HouseId,
        /// or an unparsable date.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("12|2015-03-01 10:00:00|1")]
        [InlineData("0|2015-03-01 10:00:00|1|2015-03-02 08:30:00")]
        [InlineData("12|not a date|1|2015-03-02 08:30:00")]
        public void CreateRefusesBadLines(string line)
        {
            Assert.Null(HouseDataVersion.Create(line));
        }

        [Fact]
        public void BadActionFallsBackToUpdate()
        {
            // An action field that is not a number does not reject the line; it becomes Update.
            Assert.Equal(HouseVersionAction.Update, HouseDataVersion.Create("5|2015-03-01 10:00:00|x|2015-03-02 08:30:00").Action);
        }
    }
}
