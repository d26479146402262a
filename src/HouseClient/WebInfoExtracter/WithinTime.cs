/*
 * Holds a look-back window, three days unless changed, and turns it into a cutoff measured from
 * the server clock HouseGlobal.SrvDateTime.
 */
using System;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>时间范围的单位。</summary>
    public enum WithinTimeUnit
    {
        Day,
        Hour
    }

    /// <summary>
    /// “发布时间在多久以内”：Value 个 Unit。只采集、导出这之后发布的个人房源。
    /// </summary>
    public class WithinTime
    {
        public int Value = 3;
        public WithinTimeUnit Unit = WithinTimeUnit.Day;

        /// <summary>起点：现在减去 Value 天（或小时）。</summary>
        public DateTime GetDateTime()
        {
            DateTime now = HouseGlobal.SrvDateTime;
            // Example: Value 3 with Hour gives server time minus three hours. Any unit other than
            // Hour is treated as days.
            return Unit == WithinTimeUnit.Hour ? now.AddHours(-Value) : now.AddDays(-Value);
        }
    }
}
