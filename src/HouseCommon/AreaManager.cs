/*
 * Singleton that answers whether a site is available in the signed-in user's city. It looks up the
 * city's pinyin through CityManager and hands the availability test to HouseAreaManager.
 */
using HouseClient;

namespace HouseCommon
{
    /// <summary>
    /// 当前用户所在城市的网站
    /// </summary>
    public class AreaManager
    {
        private static readonly AreaManager _instance = new AreaManager();

        public static AreaManager Instance
        {
            get { return _instance; }
        }

        private AreaManager()
        {
        }

        /// <summary>
        /// 网站在当前用户的城市是否可用
        /// </summary>
        public bool CheckSite(string siteKey)
        {
            string py;
            // Overload for callers that need only the yes or no answer; the pinyin is discarded.
            return CheckSite(siteKey, out py);
        }

        /// <summary>
        /// 网站在当前用户的城市是否可用；py 为城市拼音（网站网址中的城市）
        /// </summary>
        public bool CheckSite(string siteKey, out string py)
        {
            // With nobody signed in the city is null, so py comes back empty and the check runs
            // with a null city.
            string city = HouseGlobal.CurrentUser == null ? null : HouseGlobal.CurrentUser.City;
            CityManager.Instance.GetPinYin(city, out py);
            return HouseAreaManager.CheckSite(siteKey, city);
        }
    }
}
