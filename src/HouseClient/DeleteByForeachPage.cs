/*
 * Pages through a site's listing by putting page numbers 1 to MaxPage into the URL format,
 * downloading each page through the helper, and passing its HTML to a callback. The loop stops
 * when the callback reports a match, when a download fails, or when a page comes back empty.
 */
using System;

namespace HouseClient
{
    /// <summary>
    /// 逐页读取站点的房源管理列表（urlFormat 中 {0} 为页码，从 1 起），每页交给回调；
    /// 回调返回 true 表示已找到并处理，停止翻页。
    /// </summary>
    public static class DeleteByForeachPage
    {
        /// <summary>最多翻的页数。</summary>
        public const int MaxPage = 50;

        /// <summary>
        /// 下载出错时以 (异常, null) 调用回调后停止；页面为空或与上一页相同（已过末页）时停止。
        /// 返回回调是否报告找到。
        /// </summary>
        public static bool Do(HousePostData helper, string urlFormat, Func<Exception, string, bool> pageHandler)
        {
            string lastHtml = null;
            for (int page = 1; page <= MaxPage; page++)
            {
                string html = null;
                try
                {
                    html = helper.DownloadString(string.Format(urlFormat, page));
                }
                catch (Exception ex)
                {
                    // The callback gets the error first, so it can report the failure, and then
                    // the method returns false.
                    pageHandler(ex, null);
                    return false;
                }
                // A page identical to the previous one means the numbers have run past the last
                // page, so the loop stops rather than handing the same HTML over again.
                if (string.IsNullOrEmpty(html) || html == lastHtml)
                {
                    return false;
                }
                if (pageHandler(null, html))
                {
                    return true;
                }
                lastHtml = html;
            }
            return false;
        }
    }
}
