using System.Collections.Generic;
using HouseClient.WebInfoExtracter;
using HouseCommon;

namespace HouseClient.Common.WebConfig
{
    /// <summary>
    /// 个人房源的来源网站设置。
    /// </summary>
    public static class WebsiteConfig
    {
        /// <summary>在这个城市可用的、能采集个人房源的网站，按站点标识排序</summary>
        public static List<WebInfoExtracter.A.Website> GetCityWebsiteList(string city)
        {
            List<WebInfoExtracter.A.Website> list = new List<WebInfoExtracter.A.Website>();
            foreach (SpiderWebsite site in SpiderManager.Websites.Values)
            {
                if (HouseAreaManager.CheckSite(site.Key, city))
                {
                    list.Add(new WebInfoExtracter.A.Website { WebsiteKey = site.Key, WebsiteName = site.WebsiteName });
                }
            }
            list.Sort((a, b) => string.CompareOrdinal(a.WebsiteKey, b.WebsiteKey));
            return list;
        }
    }
}
