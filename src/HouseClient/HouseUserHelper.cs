/*
 * Prepares the current user's folders after login and loads the optional default listing image
 * into a static field for posting code to use.
 */
using System.IO;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// 当前用户：用户目录和默认房源图片
    /// </summary>
    public static class HouseUserHelper
    {
        /// <summary>
        /// 默认房源图片：房源没有图片时发布用；用户目录下没有 DefaultImage.jpg 时为 null
        /// </summary>
        public static HouseImage DefaultImage;

        /// <summary>
        /// 登录后初始化：建用户目录（日志、图片），读默认房源图片
        /// </summary>
        public static void Initial()
        {
            string userPath = CityManager.UserPath;
            Directory.CreateDirectory(Path.Combine(userPath, "log"));
            Directory.CreateDirectory(DBKey.Default.ImagePath);

            string file = Path.Combine(userPath, "DefaultImage.jpg");
            // The image is reset to null when the file is missing, so re-initializing for another
            // user does not keep the previous user's image.
            DefaultImage = File.Exists(file) ? new HouseImage { LocalImage = file, Title = "默认图片" } : null;
        }
    }
}
