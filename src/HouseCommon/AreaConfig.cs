/*
 * Lists a city's district names from the embedded city table and returns null for a city that is
 * not in it.
 */
namespace HouseCommon
{
    /// <summary>
    /// 城市的区域配置（City.txt）
    /// </summary>
    public static class AreaConfig
    {
        /// <summary>
        /// 城市的区域；城市没有配置时返回 null
        /// </summary>
        public static string[] GetAreaList(string city)
        {
            CityItem item = CityManager.GetCity(city);
            if (item == null)
            {
                return null;
            }
            // One entry per district in file order; a city row with no districts gives an empty
            // array.
            string[] list = new string[item.ChildList.Count];
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = item.ChildList[i].Text;
            }
            return list;
        }
    }
}
