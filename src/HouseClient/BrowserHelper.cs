using System;
using System.Diagnostics;

namespace HouseClient
{
    /// <summary>
    /// 用系统的浏览器打开网页
    /// </summary>
    public static class BrowserHelper
    {
        /// <summary>
        /// 打开网址；地址为空或打不开时记日志，返回 false
        /// </summary>
        public static bool SafeOpenURL(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            try
            {
                Process.Start(url);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.Error("BrowserHelper.SafeOpenURL " + url, ex);
                return false;
            }
        }
    }
}
