/*
 * Keeps two static tables filled by Add: each city's site domain, and the first list-page URL for
 * a city, sub-type and info type. Every Add also overwrites the city's domain, so the last one
 * added for a city wins.
 */
using System.Collections.Generic;
using HouseClient;
using HouseClient.WebInfoExtracter;

namespace Partner.Perhouse.Task.Common
{
    /// <summary>
    /// zp365 各城市的分站网址和列表第一页网址表。表由站点资料填入，开始时为空。
    /// </summary>
    public static class Zp365ListPageTaskPrototype
    {
        static readonly Dictionary<string, string> _domains = new Dictionary<string, string>();
        static readonly Dictionary<string, string> _urls = new Dictionary<string, string>();

        public static void Add(string city, string domain, HouseDataSubType subType, SpiderType type, string url)
        {
            _domains[city] = domain;
            _urls[city + "|" + subType + "|" + type] = url;
        }

        /// <summary>城市分站网址；没有时为空串。</summary>
        public static string GetDomain(string city)
        {
            string domain;
            // A null city is checked first because a dictionary lookup with a null key throws;
            // both null and unknown cities give an empty string.
            return city != null && _domains.TryGetValue(city, out domain) ? domain : string.Empty;
        }

        /// <summary>表中有这一组合时 url 为其第一页网址，返回 true；没有时 url 不变。</summary>
        public static bool TryGetPageNOOneUrl(string city, HouseDataSubType subType, SpiderType type, ref string url)
        {
            string value;
            if (!_urls.TryGetValue(city + "|" + subType + "|" + type, out value))
            {
                return false;
            }
            url = value;
            return true;
        }
    }
}
