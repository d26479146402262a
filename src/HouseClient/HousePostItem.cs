/*
 * Describes one row of the post table. It records which local listing was posted, under which
 * account, to which site, and where it ended up. DataId is the site's own identifier for that
 * listing.
 */
using System;

namespace HouseClient
{
    /// <summary>
    /// 发布记录（[HousePostTable] 一行）：哪条房源、以哪个账号、发到哪个站点、站点上的地址与编号。
    /// </summary>
    public class HousePostItem
    {
        /// <summary>本地房源编号（HouseData.DbId）。</summary>
        public int HouseId { get; set; }

        public int UserId { get; set; }

        public string AccountName { get; set; }

        public int SiteId { get; set; }

        public string Title { get; set; }

        public string Url { get; set; }

        /// <summary>站点上的房源编号（删除、刷新时作 CurDataRefId）。</summary>
        public string DataId { get; set; }

        public DateTime PostTime { get; set; }
    }
}
