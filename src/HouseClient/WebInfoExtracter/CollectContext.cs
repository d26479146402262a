/*
 * Gathers what a detail-page template needs to read one listing: the URL, the raw HTML, a parsed
 * Openlab HtmlDocument, the encoding, and whether the page came from the built-in browser. Every
 * constructor except the parameterless one sets PageUrl and IsBrowser its own way and then calls
 * SetHtml, so Html is not null and HtmlDocument is parsed from it. A page can come from a live
 * WebBrowser, from the WinForms control inside an IDddWebBrowser, from a RemindHouseInfo, which is
 * downloaded only when no HTML is cached, or from HTML the caller already has.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using HtmlDocument = Openlab.Utils.Html.HtmlDocument;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 读一张房源详情页所需的东西：网址、HTML、解析后的文档、编码，以及页面是否来自内置浏览器
    /// （IsBrowser 为 true 时模板才读只在浏览器中可靠的字段，如图片、描述）。
    /// </summary>
    public class CollectContext
    {
        public string PageUrl;
        public string Html;
        public HtmlDocument HtmlDocument;
        public bool IsBrowser;
        public Encoding Encoding;

        public CollectContext()
        {
        }

        /// <summary>取浏览器当前页面；browser 为空或取不到页面时 Html 为空串。</summary>
        public CollectContext(WebBrowser browser, Encoding encoding)
        {
            IsBrowser = true;
            Encoding = encoding;
            string html = string.Empty;
            if (browser != null)
            {
                try
                {
                    // PageUrl is set before DocumentText is read, so if reading the text throws,
                    // the URL is kept and Html ends up empty.
                    PageUrl = browser.Url == null ? null : browser.Url.ToString();
                    html = browser.DocumentText ?? string.Empty;
                }
                catch (Exception ex)
                {
                    RemindLogManager.Error("读取浏览器页面失败", ex);
                }
            }
            SetHtml(html);
        }

        /// <summary>取内置浏览器（IDddWebBrowser）里面的 WinForms 浏览器的当前页面。</summary>
        public CollectContext(IDddWebBrowser browser, Encoding encoding)
            : this(browser == null ? null : browser.Kernel as WebBrowser, encoding)
        {
        }

        /// <summary>
        /// 取采集到的一条信息的详情页：用 info.PageHtml（采集循环已下载）；为空时按 encoding 下载 info.PageURL。
        /// </summary>
        public CollectContext(RemindHouseInfo info, Encoding encoding)
        {
            IsBrowser = false;
            Encoding = encoding;
            PageUrl = info.PageURL;
            string html = info.PageHtml;
            // A download happens only when the collection loop left no HTML. The result is stored
            // back in info.PageHtml so later contexts for the same info reuse it. A null encoding
            // falls back to UTF-8 for the download only; the Encoding field stays null. Exceptions
            // from DownloadString are not caught here.
            if (string.IsNullOrEmpty(html) && !string.IsNullOrEmpty(info.PageURL))
            {
                using (HttpClient client = new HttpClient(null, encoding ?? Encoding.UTF8))
                {
                    html = client.DownloadString(info.PageURL);
                }
                info.PageHtml = html;
            }
            SetHtml(html);
        }

        /// <summary>由已取得的页面 HTML 和网址建立（非浏览器）。</summary>
        public CollectContext(string url, string html, Encoding encoding)
        {
            IsBrowser = false;
            Encoding = encoding;
            PageUrl = url;
            SetHtml(html);
        }

        void SetHtml(string html)
        {
            Html = html ?? string.Empty;
            HtmlDocument = HtmlDocument.Create(Html);
        }

        // 下面三个与 FFHelper 的同名方法相同（模板里把 FFHelper. 写成了 context.）

        public bool TrySubString1(string source, string start, string end, out string result)
        {
            return FFHelper.TrySubString1(source, start, end, out result);
        }

        public List<string> Split(string source, string start, string end)
        {
            return FFHelper.Split(source, start, end);
        }

        public List<string> SplitByHtmlElement(string html, string tagName)
        {
            return FFHelper.SplitByHtmlElement(html, tagName);
        }
    }
}
