/*
 * Gathers the options for a local personal-listing query into one SearchArgs: information type,
 * listing filters and paging. Each part starts with a default: Rent, IsSimple -1 (no limit), page
 * 1 with 20 rows.
 */
namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 本地个人房源列表的查询条件（DataAccess.GetHouseInfoList）：信息类型、房源条件、分页。
    /// </summary>
    public class HouseList
    {
        /// <summary>
        /// All three parts are created with the object, so callers can set a field such as
        /// args.PagerArgs.PageIndex directly.
        /// </summary>
        public class SearchArgs
        {
            public SpiderTypeArgs SpiderTypeArgs = new SpiderTypeArgs();
            public HouseArgs HouseArgs = new HouseArgs();
            public PagerArgs PagerArgs = new PagerArgs();
        }

        public class SpiderTypeArgs
        {
            public SpiderType SpiderType = SpiderType.Rent;
        }

        public class HouseArgs
        {
            /// <summary>-1 不限；0 只要已读过详情页的；1 只要只有列表信息的。</summary>
            public int IsSimple = -1;
            /// <summary>标题或地址包含的文字，空为不限。</summary>
            public string Keyword;
            /// <summary>站点标识，空为不限。</summary>
            public string Website;
        }

        public class PagerArgs
        {
            /// <summary>页号，从 1 起。</summary>
            public int PageIndex = 1;
            public int PageSize = 20;
        }
    }
}
