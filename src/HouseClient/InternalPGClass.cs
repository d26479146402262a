using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace HouseClient
{
    /// <summary>
    /// 下载一个发布网站图标的回调对象：下载到的图标存到该网站的 SiteImagePath 并设为 SiteImage。
    /// </summary>
    public class InternalPGClass
    {
        public PostWebSite curSite;

        public void LoadedPhoto(Image photo)
        {
            if (photo == null || curSite == null)
            {
                return;
            }
            try
            {
                string path = curSite.SiteImagePath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                photo.Save(path, ImageFormat.Png);
                curSite.SiteImage = photo;
                curSite.IsDownload = true;
            }
            catch (Exception ex)
            {
                LogManager.Error("InternalPGClass.LoadedPhoto", ex);
            }
        }
    }
}
