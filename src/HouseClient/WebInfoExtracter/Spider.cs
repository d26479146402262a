/*
 * Base class for a per-site collector of personal listings. Crawl drives the loop and subclasses
 * supply the site-specific parts. Crawl calls NextpageInit once to get the start URL. For each
 * list page it then downloads and parses the page, asks GetInfoList for records, downloads each
 * new record's detail page and passes it to GetInfo, and finally asks GetNextPageUrl for the
 * following page. A Listpager carries the current URL, HTML, parsed document and page number
 * between these calls. All downloads of one instance pass the same _cookies container.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 一个网站的个人房源采集器。子类给出起始页（NextpageInit）、列表页的切分（GetInfoList）、
    /// 详情页的读取（GetInfo）和下一页（GetNextPageUrl）；Crawl 按页走完整个过程。
    /// </summary>
    public abstract class Spider
    {
        /// <summary>页面编码；子类在构造时改（多为 gb2312）。</summary>
        protected Encoding _encode = Encoding.UTF8;
        /// <summary>下载列表页和详情页时带的 Cookie；子类可在 NextpageInit 中换掉。</summary>
        protected CookieContainer _cookies = new CookieContainer();

        protected Spider(SpiderKey key)
        {
            Key = key;
        }

        public SpiderKey Key { get; private set; }

        public Encoding Encode
        {
            get { return _encode; }
        }

        /// <summary>采集一次最多读的列表页数。</summary>
        public int MaxPageCount = 5;

        /// <summary>站点（SpiderManager 填）。</summary>
        public SpiderWebsite Website;

        /// <summary>准备第一页：子类设 ListPageStartUrl、RootUrl 等。基类把页号置 0。</summary>
        protected virtual void NextpageInit(Listpager listpager)
        {
            // Crawl reads a page number of 0 as "first page not yet read" and sets it to 1 after
            // the first download.
            listpager.CurrPageNO = 0;
        }

        protected abstract List<RemindHouseInfo> GetInfoList(Listpager listpager);

        protected abstract RemindHouseInfo GetInfo(RemindHouseInfo info);

        /// <summary>下一页网址：页面上“下一页”链接；没有时为空串（最后一页）。</summary>
        protected virtual string GetNextPageUrl(Listpager listpager)
        {
            if (listpager.CurrPageHtmlDoc == null)
            {
                return string.Empty;
            }
            // A null from the helper becomes "", which ends Crawl's loop just like a last page.
            return Listpagers.GetNextPageUrl2(listpager.CurrPageHtmlDoc, listpager.CurrPageUrl) ?? string.Empty;
        }

        /// <summary>下载当前列表页（CurrPageUrl），带 _cookies 和 Headers 中的 Referer。</summary>
        public virtual string DownloadNextPageHtml(Listpager listpager)
        {
            // The Referer header is taken out of Headers and passed as its own argument; Download
            // then removes it from its copy of the remaining headers.
            string referer = null;
            if (listpager.Headers != null)
            {
                listpager.Headers.TryGetValue("Referer", out referer);
            }
            return Download(listpager.CurrPageUrl, referer, listpager.Headers);
        }

        /// <summary>下载一条信息的详情页。</summary>
        public virtual string DownloadInfoPageHtml(RemindHouseInfo info)
        {
            return Download(info.PageURL, null, null);
        }

        string Download(string url, string referer, Dictionary<string, string> headers)
        {
            // Each download builds a new HousePostData and HttpClient but passes the instance's
            // shared _cookies container and page encoding.
            HousePostData post = new HousePostData(_encode, new HttpClient(_cookies, _encode));
            string body = null;
            string responseUrl = null;
            Dictionary<string, string> others = null;
            if (headers != null)
            {
                // The headers are copied so that removing Referer leaves the Listpager's own
                // dictionary unchanged for later pages.
                others = new Dictionary<string, string>(headers);
                others.Remove("Referer");
            }
            post.DownloadString(url, referer, others, out body, out responseUrl, _encode);
            // A null body becomes "", so callers get a string for HtmlDocument.Create.
            return body ?? string.Empty;
        }

        /// <summary>
        /// 采集：NextpageInit 后从起始页起逐页下载、切分；对 isNew 认为新的（或 IsSimpleComplete 为 false 的）
        /// 每条下载详情页并 GetInfo，交给 found；页号先加 1（成为下一页的页号）再取下一页网址，空串或达到 MaxPageCount 时停止，
        /// 一页没有新信息时也停止（后面的更旧）。返回新采集的信息。
        /// </summary>
        public List<RemindHouseInfo> Crawl(Func<RemindHouseInfo, bool> isNew, Action<RemindHouseInfo> found)
        {
            List<RemindHouseInfo> result = new List<RemindHouseInfo>();
            Listpager listpager = new Listpager(Key);
            NextpageInit(listpager);
            // Without a start URL, nothing is downloaded and the empty list is returned.
            if (string.IsNullOrEmpty(listpager.ListPageStartUrl))
            {
                return result;
            }
            listpager.CurrPageUrl = listpager.ListPageStartUrl;
            int pageCount = 0;
            // The loop has two limits here: an empty URL, and the page count. With MaxPageCount 5,
            // at most five list pages are downloaded.
            while (!string.IsNullOrEmpty(listpager.CurrPageUrl) && pageCount < MaxPageCount)
            {
                listpager.CurrPageHtml = DownloadNextPageHtml(listpager) ?? string.Empty;
                listpager.CurrPageHtmlDoc = HtmlDocument.Create(listpager.CurrPageHtml);
                pageCount++;
                if (listpager.CurrPageNO == 0)
                {
                    // 第一页读入后页号为 1；之后每取下一页前加 1，故取下一页网址时 CurrPageNO 是下一页的页号
                    listpager.CurrPageNO = 1;
                }
                List<RemindHouseInfo> list = GetInfoList(listpager) ?? new List<RemindHouseInfo>();
                int newCount = 0;
                foreach (RemindHouseInfo row in list)
                {
                    RemindHouseInfo info = row;
                    // Null records, records without a URL, and records rejected by isNew are
                    // skipped and not counted. When isNew is null, every record with a URL counts
                    // as new.
                    if (info == null || string.IsNullOrEmpty(info.PageURL) || (isNew != null && !isNew(info)))
                    {
                        continue;
                    }
                    newCount++;
                    info.SpiderWebsite = Website;
                    if (info.ListpagerKey == null)
                    {
                        info.ListpagerKey = Key;
                    }
                    // Records already complete from the list page skip the detail step. Records
                    // whose PageHtml was already set are parsed without a new download.
                    if (!info.IsSimpleComplete)
                    {
                        try
                        {
                            if (string.IsNullOrEmpty(info.PageHtml))
                            {
                                info.PageHtml = DownloadInfoPageHtml(info);
                            }
                            // GetInfo may return null; then the original record is kept.
                            info = GetInfo(info) ?? info;
                        }
                        catch (Exception ex)
                        {
                            // A failed download or parse is logged. The record is still added
                            // below, with whatever the list page gave it.
                            RemindLogManager.Error(GetType().Name + " " + info.PageURL, ex);
                        }
                    }
                    // The page text is dropped before the record goes into the result and to
                    // found.
                    info.PageHtml = null;
                    result.Add(info);
                    if (found != null)
                    {
                        found(info);
                    }
                }
                // A page with no new records ends the crawl, since later pages hold older
                // listings.
                if (newCount == 0)
                {
                    break;
                }
                // After the first page this makes CurrPageNO 2, so a subclass's GetNextPageUrl
                // builds the URL of page 2.
                listpager.CurrPageNO++;
                string next = GetNextPageUrl(listpager);
                // A page that links to itself as "next" stops the loop instead of downloading the
                // same page until MaxPageCount.
                if (next == listpager.CurrPageUrl)
                {
                    break;
                }
                listpager.CurrPageUrl = next;
            }
            return result;
        }
    }
}
