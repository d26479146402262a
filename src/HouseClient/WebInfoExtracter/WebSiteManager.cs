/*
 * Loads every website list from an XML resource embedded in the assembly, once and only when first
 * needed, and returns them filtered by list kind. The Urls property locks the singleton, so the
 * first caller parses the file and later callers share the cached list. Load builds one WebSite
 * per WebSite element and one WebSiteUrl per Url element. All lists of a site share that WebSite
 * object and its detail-page patterns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 可浏览、抓取房源的网站和它们的列表（WebSiteUrl.xml，嵌入在程序中）。
    /// </summary>
    public class WebSiteManager
    {
        private static readonly WebSiteManager _instance = new WebSiteManager();
        private List<WebSiteUrl> _urls;

        public static WebSiteManager Instance
        {
            get { return _instance; }
        }

        private WebSiteManager()
        {
        }

        /// <summary>该种类（出售/出租）的列表，按文件中的顺序</summary>
        public List<WebSiteUrl> QueryWebSiteUrl(WebSiteType type)
        {
            // Each call returns a new list, in file order, that the caller may change freely.
            List<WebSiteUrl> list = new List<WebSiteUrl>();
            foreach (WebSiteUrl url in Urls)
            {
                if (url.WebSiteType == type)
                {
                    list.Add(url);
                }
            }
            return list;
        }

        private List<WebSiteUrl> Urls
        {
            get
            {
                // The lock makes concurrent first calls parse the resource only once.
                lock (this)
                {
                    if (_urls == null)
                    {
                        using (Stream stream = typeof(WebSiteManager).Assembly.GetManifestResourceStream("HouseClient.WebInfoExtracter.WebSiteUrl.xml"))
                        {
                            // _urls is assigned only after parsing succeeds, so a load that throws
                            // leaves it null and the next access tries again.
                            _urls = Load(XDocument.Load(stream).Root);
                        }
                    }
                    return _urls;
                }
            }
        }

        private static List<WebSiteUrl> Load(XElement root)
        {
            List<WebSiteUrl> urls = new List<WebSiteUrl>();
            foreach (XElement e in root.Elements("WebSite"))
            {
                WebSite site = new WebSite { EnName = (string)e.Attribute("EnName"), Name = (string)e.Attribute("Name") };
                foreach (XElement u in e.Elements("Url"))
                {
                    // Enum.Parse throws on unknown Type text. Because of the aliases, "ZFSell" and
                    // "SellSite" give the same value.
                    WebSiteType type = (WebSiteType)Enum.Parse(typeof(WebSiteType), (string)u.Attribute("Type"));
                    foreach (XElement reg in u.Elements("InfoUrl"))
                    {
                        // Patterns are added to the shared site under this kind, so two Url
                        // elements of the same kind on one site pool their patterns.
                        site.AddInfoUrlReg(type, reg.Value);
                    }
                    urls.Add(new WebSiteUrl
                    {
                        WebSite = site,
                        WebSiteType = type,
                        Key = (string)u.Attribute("Key"),
                        ListName = (string)u.Attribute("ListName"),
                        Url = (string)u.Attribute("List"),
                        ExpType = (int?)u.Attribute("ExpType") ?? 0
                    });
                }
            }
            return urls;
        }
    }
}
