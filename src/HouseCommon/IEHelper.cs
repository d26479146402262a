/*
 * Opens a URL in a browser process and reports success as a boolean instead of throwing.
 */
using System;
using System.Diagnostics;
using HouseClient;

namespace HouseCommon
{
    /// <summary>
    /// 用浏览器打开网址
    /// </summary>
    public static class IEHelper
    {
        /// <summary>
        /// 打开网址；useIE 为 true 时用 IE 打开，否则用默认浏览器。打不开时返回 false
        /// </summary>
        public static bool OpenUrl(string url, bool useIE = false)
        {
            try
            {
                if (useIE)
                {
                    // This starts Internet Explorer by executable name with the URL as its
                    // argument.
                    Process.Start("iexplore.exe", url);
                }
                else
                {
                    // Passing only the URL lets the shell choose the registered handler, which is
                    // normally the default browser.
                    Process.Start(url);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from starting the process is logged with the URL and turned into
                // false, so callers only need to check the result.
                LogManager.Error("IEHelper.OpenUrl", ex, url);
                return false;
            }
        }
    }
}
