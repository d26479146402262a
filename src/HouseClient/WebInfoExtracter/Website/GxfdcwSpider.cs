using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
    public class GxfdcwSpider : Spider
    {
        public GxfdcwSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // The encoding set here is the one GetInfo passes to CollectContext for detail pages.
            this._encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);

            listpager.RootUrl = "http://www.gxfdcw.com/";
            // Other SpiderType values get no start URL here and are rejected by GetInfoList.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.租房:
                    listpager.ListPageStartUrl = "http://www.gxfdcw.com/search.php?chid=2&caid=4&mchid=1";
                    break;
                case SpiderType.二手房出售:
                    listpager.ListPageStartUrl = "http://www.gxfdcw.com/search.php?chid=3&caid=3&mchid=1";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager Listpager)
        {
            // The next URL is built from the current page URL and its "page" parameter, not from
            // an anchor in the page.
            string url = Listpagers.GetNextPageUrl(Listpager.CurrPageUrl, "page", 1);
            return url;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.租房: return GetRentResults(listpager);
                case SpiderType.二手房出售: return GetSellResults(listpager);
                default:
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        /// <summary>
        /// Rows are div elements with class esfylist inside the container div matched by esfy on
        /// its name, class or id. When no container is found, the list is empty.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>(175);

            HtmlElement listElem = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Tag_Name_Class_idLike, "div", "esfy", out listElem) == true)
            {
                foreach (HtmlElement elem in listElem.GetElementsByTagName("div"))
                {
                    if (FFHelper.EqualsString(elem.CssClass, "esfylist") == false)
                    {
                        continue;
                    }
                    HtmlElement aElem = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(elem, "a", out aElem))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        // The URL is the first anchor's href made absolute against RootUrl. The
                        // title comes from that anchor's title attribute rather than its text.
                        info.PageURL  = FFHelper.GetAbsoluteUrl(aElem.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                        info.Title = aElem.GetAttributeString("title", string.Empty);

                        HtmlElement infoElem = null;
                        if (OpenlabHtmlHelper.TryGetHtmlElement(elem, TryGetHEByTagEnum.Tag_Class, "div", "info", out infoElem))
                        {
                            string time = string.Empty;
                            // The posting time is the text following "<span>" in the info div. The
                            // entry is added only if that text is found and TryParseTime accepts
                            // it.
                            if (FFHelper.TrySubString3(infoElem.HTML, "<span>", "", out time))
                            {
                                if (PerDataExtracter.TryParseTime(time, ref info))
                                {
                                    results.Add(info);
                                }
                            }
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Sale rows are parsed with the same rules as rentals.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = GetRentResults(listpager);
            return results;
        }

        /// <summary>
        /// Fills a fresh HouseData from the detail page decoded with the gb2312 encoding, then
        /// copies it onto info by ref and returns it.
        /// </summary>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, this._encode);
            HouseData data = new HouseData();
            GxfdcwSpiderForBrowser.GetData(context, data);

            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }
}
