/*
 * Describes one collectible site and creates its collector. The Spider type recorded by
 * SpiderManager is instantiated with a condition and then linked back to this site.
 */
using System;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 个人房源采集的一个网站：站点标识（与 CreateManager 的站点名相同）、显示名和采集器类。
    /// </summary>
    public class SpiderWebsite
    {
        public SpiderWebsite(string key, string websiteName, Type spiderClass)
        {
            Key = key;
            WebsiteName = websiteName;
            SpiderClass = spiderClass;
        }

        public string Key;
        public string WebsiteName;
        /// <summary>Spider 的子类，有 ctor(SpiderKey)。</summary>
        public Type SpiderClass;

        /// <summary>按采集条件建立此站点的采集器。</summary>
        public Spider CreateSpider(SpiderKey key)
        {
            // Activator chooses the constructor that takes a SpiderKey. A null SpiderClass, or a
            // class without such a constructor, makes this throw, and RunOnce catches and logs
            // that.
            Spider spider = (Spider)Activator.CreateInstance(SpiderClass, key);
            spider.Website = this;
            return spider;
        }

        public override string ToString()
        {
            return WebsiteName;
        }
    }
}
