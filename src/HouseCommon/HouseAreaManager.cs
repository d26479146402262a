/*
 * Answers location questions for the program by forwarding to CityManager, and decides whether a
 * site may be used in a given city from its site entry.
 */
namespace HouseCommon
{
    /// <summary>
    /// 网站所在地区
    /// </summary>
    public static class HouseAreaManager
    {
        /// <summary>
        /// 程序所在目录
        /// </summary>
        public static string GetCurrentPath
        {
            get { return CityManager.CurrentPath; }
        }

        /// <summary>
        /// 网站在这个城市是否可用（Site.txt 中没有限定城市的网站在所有城市可用）
        /// </summary>
        public static bool CheckSite(string siteKey, string city)
        {
            // A missing entry or an empty second field means the site is unrestricted.
            string[] site = CityManager.GetSite(siteKey);
            if (site == null || site[1].Length == 0)
            {
                return true;
            }
            // The city must equal one of the split entries exactly, because Array.IndexOf compares
            // with Equals and so does not ignore case or trim.
            return System.Array.IndexOf(CityManager.Split(site[1]), city) >= 0;
        }
    }
}
