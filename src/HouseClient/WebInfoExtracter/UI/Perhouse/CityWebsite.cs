/*
 * Caches one CityWebsite per city text, built on first request from
 * WebsiteConfig.GetCityWebsiteList. Each instance keeps the sites both in WebsiteList, in
 * configuration order, and in a private dictionary keyed by WebsiteKey. GetWebsite resolves a site
 * through that cache. Entries are only ever added, so a city's list is read from the configuration
 * once per process.
 */
using HouseClient.Common.WebConfig;
using HouseClient.WebInfoExtracter.A;
using System.Collections.Generic;

namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    public class CityWebsite
    {
        private static Dictionary<string, CityWebsite> _CityWebsiteDic = new Dictionary<string, CityWebsite>();
        public static CityWebsite GetCityWebsite(string cityText)
        {
            CityWebsite result = null;

            // A lock-free lookup serves cached cities; a miss takes the lock and checks again, so
            // two threads asking for the same new city build it only once.
            if (_CityWebsiteDic.TryGetValue(cityText, out result))
            {
            }
            else
            {
                lock (_CityWebsiteDic)
                {
                    if (!_CityWebsiteDic.TryGetValue(cityText, out result))
                    {
                        result = new CityWebsite();
                        List<A.Website> list = WebsiteConfig.GetCityWebsiteList(cityText);
                        foreach (A.Website website in list)
                        {
                            // If two sites share a WebsiteKey, the dictionary keeps the later one
                            // while WebsiteList keeps both.
                            result._WebsiteDic[website.WebsiteKey] = website;
                            result.WebsiteList.Add(website);
                        }


                        _CityWebsiteDic[cityText] = result;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 根据城市和网站的键值，获得网站对象
        /// </summary>
        /// <param name="cityText"></param>
        /// <param name="websiteKey"></param>
        /// <returns></returns>
        public static A.Website GetWebsite(string cityText, string websiteKey)
        {
            A.Website website = null;

            CityWebsite cityWebsite = GetCityWebsite(cityText);
            if (cityWebsite != null)
            {
                // An unknown websiteKey leaves website null, and that null is returned.
                cityWebsite._WebsiteDic.TryGetValue(websiteKey, out website);
            }

            return website;
        }


        private Dictionary<string, A.Website> _WebsiteDic = new Dictionary<string, A.Website>();

        public List<A.Website> WebsiteList = new List<A.Website>();
    }
}
