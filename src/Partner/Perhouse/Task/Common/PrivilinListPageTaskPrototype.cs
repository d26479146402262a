/*
 * Maps a city, house sub-type and info type to a first list-page URL in a static dictionary;
 * adding the same combination again replaces the earlier URL.
 */
using System.Collections.Generic;
using HouseClient;
using HouseClient.WebInfoExtracter;

namespace Partner.Perhouse.Task.Common
{
    /// <summary>
    /// privilin 各城市列表第一页的网址表（城市、房源子类型、信息类型 → 网址）。表由站点资料填入，开始时为空。
    /// </summary>
    public static class PrivilinListPageTaskPrototype
    {
        static readonly Dictionary<string, string> _urls = new Dictionary<string, string>();

        public static void Add(string city, HouseDataSubType subType, SpiderType type, string url)
        {
            _urls[city + "|" + subType + "|" + type] = url;
        }

        /// <summary>表中有这一组合时 url 为其第一页网址，返回 true；没有时 url 不变。</summary>
        public static bool TryGetPageNOOneUrl(string city, HouseDataSubType subType, SpiderType type, ref string url)
        {
            string value;
            // A miss leaves the caller's url as it was, so it can carry a default in.
            if (!_urls.TryGetValue(city + "|" + subType + "|" + type, out value))
            {
                return false;
            }
            url = value;
            return true;
        }
    }
}
