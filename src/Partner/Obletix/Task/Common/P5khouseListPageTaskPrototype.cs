/*
 * Keeps an in-memory list of first list-page URLs keyed by city, area, sub-type and info type,
 * answers lookups by that combination, and maps any page URL back to an area by its folder.
 * Entries are searched in the order they were added and duplicates are kept, so the earliest match
 * wins in both lookups.
 */
using System;
using System.Collections.Generic;
using HouseClient;
using HouseClient.WebInfoExtracter;

namespace Partner.Obletix.Task.Common
{
    /// <summary>
    /// 5khouse 各城市、区域列表第一页的网址表（城市、区域、房源子类型、信息类型 → 网址）。表由站点资料填入，开始时为空。
    /// </summary>
    public static class P5khouseListPageTaskPrototype
    {
        class Task
        {
            public string Key;
            public string CityArea;
            public string Url;
        }

        static readonly List<Task> _tasks = new List<Task>();

        static string MakeKey(string city, string cityArea, HouseDataSubType subType, SpiderType type)
        {
            // The parts are joined with '|', and the enum values appear as their names.
            return city + "|" + cityArea + "|" + subType + "|" + type;
        }

        public static void Add(string city, string cityArea, HouseDataSubType subType, SpiderType type, string url)
        {
            _tasks.Add(new Task { Key = MakeKey(city, cityArea, subType, type), CityArea = cityArea, Url = url });
        }

        /// <summary>表中有这一组合时 url 为其第一页网址，返回 true；没有时 url 不变。</summary>
        public static bool TryGetPageNOOneUrl(string city, string cityArea, HouseDataSubType subType, SpiderType type, ref string url)
        {
            string key = MakeKey(city, cityArea, subType, type);
            foreach (Task t in _tasks)
            {
                if (t.Key == key)
                {
                    url = t.Url;
                    return true;
                }
            }
            return false;
        }

        /// <summary>页面所属的区域：网址以表中某一第一页网址的目录开头时为该项的区域，否则为空串。</summary>
        public static string GetWymc(string pageUrl)
        {
            if (string.IsNullOrEmpty(pageUrl))
            {
                return string.Empty;
            }
            foreach (Task t in _tasks)
            {
                string dir = t.Url.Substring(0, t.Url.LastIndexOf('/') + 1);
                if (dir.Length > 0 && pageUrl.StartsWith(dir, StringComparison.OrdinalIgnoreCase))
                {
                    return t.CityArea;
                }
            }
            return string.Empty;
        }
    }
}
