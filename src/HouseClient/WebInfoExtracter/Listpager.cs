/*
 * Keeps the paging state for one SpiderKey's list pages: the start URL, the base for relative
 * links, the current page's URL, number, HTML and parsed document, and extra request headers.
 */
using System.Collections.Generic;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 列表页翻页的状态：起始页、当前页（网址、页号、HTML）、站点根网址和请求头。
    /// </summary>
    public class Listpager
    {
        /// <summary>
        /// Only Key is set here. The other fields stay null or 0 until they are filled.
        /// </summary>
        public Listpager(SpiderKey key)
        {
            Key = key;
        }

        public SpiderKey Key;
        /// <summary>第一页的网址；为空表示此站点不支持该类型。</summary>
        public string ListPageStartUrl;
        /// <summary>相对链接的基准网址。</summary>
        public string RootUrl;
        public string CurrPageUrl;
        /// <summary>当前页号，第一页下载前为 0，取下一页网址前已加 1。</summary>
        public int CurrPageNO;
        public string CurrPageHtml;
        public HtmlDocument CurrPageHtmlDoc;
        /// <summary>下载列表页时附加的请求头（如 Referer）。</summary>
        public Dictionary<string, string> Headers;
    }
}
