/*
 * Works out the next list-page URL in one of two ways. The first raises a page-number query
 * parameter already in the URL. The second follows the first link whose text contains “下一页”. Both
 * return an empty string when there is nothing to work from.
 */
using System;
using System.Text.RegularExpressions;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 列表页翻页：算出下一页的网址。
    /// </summary>
    public static class Listpagers
    {
        /// <summary>
        /// 把网址中页码参数 pageParam（不分大小写）的值加上 step；网址中没有该参数时算作第 1 页，
        /// 加上 pageParam=1+step。
        /// </summary>
        public static string GetNextPageUrl(string url, string pageParam, int step)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }
            // Group 1 keeps the '?' or '&', the name and '='. Group 2 is the digits, which may be
            // empty. The name is escaped so characters such as '.' match literally.
            var re = new Regex(@"([?&]" + Regex.Escape(pageParam) + @"=)(\d*)", RegexOptions.IgnoreCase);
            Match m = re.Match(url);
            if (m.Success)
            {
                // For example, "list?P=3" with pageParam "p" and step 1 gives "list?P=4", and
                // "list?p=" counts as page 1 and gives "list?p=2". Only the first match is
                // changed.
                int page = m.Groups[2].Value.Length == 0 ? 1 : int.Parse(m.Groups[2].Value);
                return url.Substring(0, m.Groups[2].Index) + (page + step) + url.Substring(m.Groups[2].Index + m.Groups[2].Length);
            }
            // For example, "list.aspx?a=1" with step 1 becomes "list.aspx?a=1&p=2".
            return url + (url.Contains("?") ? "&" : "?") + pageParam + "=" + (1 + step);
        }

        /// <summary>页面中文字含“下一页”的链接的绝对地址；没有或不能跳转时为空串。</summary>
        public static string GetNextPageUrl2(HtmlDocument doc, string url)
        {
            if (doc == null)
            {
                return string.Empty;
            }
            foreach (HtmlElement a in doc.GetElementsByTagName("a"))
            {
                string href = a.GetAttributeString("href", string.Empty).Trim();
                // Empty, "#" and javascript hrefs are skipped, and the first qualifying link in
                // document order wins.
                if (a.Text.Contains("下一页") && href.Length > 0 && href != "#"
                    && !href.StartsWith("javascript", StringComparison.OrdinalIgnoreCase))
                {
                    return FFHelper.GetAbsoluteUrl(href, url);
                }
            }
            return string.Empty;
        }
    }
}
