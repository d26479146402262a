/*
 * Finds a link on a navigation page. The core TryGetGoalAnchorUrl downloads the page, walks its
 * anchors in document order and returns the absolute URL of the first one the check accepts. The
 * other two methods only build the check, by city name or by exact text, and pass it to the core
 * method.
 */
using System;
using System.Text;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>在导航页上找链接：城市的分站、区域或地段的列表页。</summary>
    public static class ToolSet
    {
        /// <summary>
        /// 下载 url（编码名 encName），找文字为 city（或 city 加“市”、“站”）的链接，返回其绝对网址；找不到为空串。
        /// </summary>
        public static string GetCityLink(string url, string city, string encName)
        {
            string result;
            if (string.IsNullOrEmpty(city))
            {
                return string.Empty;
            }
            // For city "X", anchor text "X", "X市" or "X站" matches after trimming. On a miss,
            // result stays "", because the core method sets it before searching.
            TryGetGoalAnchorUrl(url, Encoding.GetEncoding(encName), delegate(HtmlElement a)
            {
                string text = a.Text.Trim();
                return text == city || text == city + "市" || text == city + "站";
            }, out result);
            return result;
        }

        /// <summary>下载 url，找文字（去掉空白后）等于 anchorText 的第一个链接。</summary>
        public static bool TryGetGoalAnchorUrl(string url, Encoding encoding, string anchorText, out string goalUrl)
        {
            string goal = (anchorText ?? string.Empty).Trim();
            return TryGetGoalAnchorUrl(url, encoding, delegate(HtmlElement a)
            {
                // An empty anchorText never matches, so anchors with blank text are not picked.
                return goal.Length > 0 && a.Text.Trim() == goal;
            }, out goalUrl);
        }

        /// <summary>下载 url，找 check 认可的第一个有 href 的链接，得其绝对网址；没有时 goalUrl 为空串。</summary>
        public static bool TryGetGoalAnchorUrl(string url, Encoding encoding, Func<HtmlElement, bool> check, out string goalUrl)
        {
            goalUrl = string.Empty;
            string html;
            // The client is created with no cookie container for each call and disposed after the
            // download.
            using (HttpClient client = new HttpClient(null, encoding))
            {
                html = client.DownloadString(url);
            }
            HtmlDocument doc = HtmlDocument.Create(html);
            foreach (HtmlElement a in doc.GetElementsByTagName("a"))
            {
                string href = a.GetAttributeString("href", string.Empty).Trim();
                // Anchors without an href, or with a javascript pseudo-link, are skipped before
                // check runs, so check only sees real links.
                if (href.Length == 0 || href.StartsWith("javascript", StringComparison.OrdinalIgnoreCase) || !check(a))
                {
                    continue;
                }
                // A relative href is resolved against the downloaded page's URL.
                goalUrl = FFHelper.GetAbsoluteUrl(href, url);
                return true;
            }
            return false;
        }
    }
}
