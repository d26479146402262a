using System.IO;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// 本地房源库（当前用户）
    /// </summary>
    public class DBKey
    {
        private static readonly DBKey _default = new DBKey();

        /// <summary>
        /// 当前用户的房源库
        /// </summary>
        public static DBKey Default
        {
            get { return _default; }
        }

        /// <summary>
        /// 房源图片目录（用户目录下 images）
        /// </summary>
        public string ImagePath
        {
            get { return Path.Combine(CityManager.UserPath, "images"); }
        }
    }
}
