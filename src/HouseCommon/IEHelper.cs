using System;
using HouseClient;

namespace HouseCommon
{
    /// <summary>
    /// 在外部浏览器中打开网址。
    /// </summary>
    public static class IEHelper
    {
        public static void OpenUrl(string url)
        {
            OpenUrl(url, false);
        }

        /// <summary>
        /// 打开网址，返回是否打开了。useIE 要求用 Internet Explorer；这里没有 IE，都用系统默认的浏览器。
        /// </summary>
        public static bool OpenUrl(string url, bool useIE)
        {
            try
            {
                HouseGlobal.OpenUrl(url);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.Error("IEHelper.OpenUrl " + url, ex);
                return false;
            }
        }
    }
}
