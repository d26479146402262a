/*
 * Crawls the site's rental and sale search results one list page at a time and sends each
 * listing's detail page through the shared detail extractor. NextpageInit sets the root and start
 * URLs for the spider type, and GetNextPageUrl steps the page query parameter. GetInfoList turns
 * the current page into RemindHouseInfo entries carrying URL, title and time. GetInfo later fills
 * a fresh HouseData for one entry through HihifangSpiderForBrowser.GetData and copies the result
 * back into it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class HihifangSpider : Spider 
    {
        public HihifangSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // The encoding is kept in the inherited _encode field, and GetInfo reuses it when it
            // builds the detail-page context.
            _encode = Encoding.GetEncoding("gb2312");
        }

        #region ISpider 成员

        protected override void NextpageInit(Listpager listpager)
        {
            // The base initialisation runs first, so the root and start URLs assigned here are the
            // last ones written. A spider type other than rent or sale leaves ListPageStartUrl as
            // the base left it.
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.hihifang.com/";

            switch (listpager.Key.SpiderType)
            {
                case SpiderType.RentData:
                    listpager.ListPageStartUrl = "http://www.hihifang.com/search.php?chid=2&caid=4&mchid=1";
                    break;
                case SpiderType.SellData:
                    listpager.ListPageStartUrl = "http://www.hihifang.com/search.php?chid=3&caid=3&mchid=1";
                    break;
            }
        }

        protected override String GetNextPageUrl(Listpager listpager)
        {
            // The next URL is derived only from the current URL, using the "page" parameter name
            // and 1; the page HTML is not consulted.
            string nextPageUrl = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "page", 1);
            return nextPageUrl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.RentData:
                    return GetRentResults(listpager);
                case SpiderType.SellData:
                    return GetSellResults(listpager);
                default:
                    throw new Exception(string.Format("Unsupport type {0}"
                        , listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> recFHIs = new List<RemindHouseInfo>();

            HtmlElement divMainEsfy = null;
            // If the div with class esfy is absent, the method returns an empty list. Inside it,
            // only divs whose class is esfylist count as listings.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc
                , TryGetHEByTagEnum.CssClassEquals_i, ("div"), "esfy", ref divMainEsfy))
            {
                foreach (HtmlElement he in divMainEsfy.GetElementsByTagName("div"))
                {
                    if (!FFHelper.EqualsString(he.CssClass, "esfylist"))
                    {
                        continue;
                    }
                    HtmlElement titleHE = null;
                    // The first anchor of a listing supplies both the detail link, made absolute
                    // against RootUrl, and the title attribute.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(he, "a", ref titleHE))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        info.PageURL = FFHelper.GetAbsoluteUrl(titleHE.GetAttributeString("href", string.Empty).Trim()
                            , listpager.RootUrl);
                        info.Title = titleHE.GetAttributeString("title", string.Empty);
                        string time = string.Empty;
                        // The time text follows the (个人) marker. A listing without that marker is
                        // dated one day before now from DateTime.ToString instead of being
                        // dropped. In both branches the entry is kept only if TryParseTime accepts
                        // the text.
                        if (FFHelper.TrySubString1(he.HTML, ("(个人)"), ("更新"), out time))
                        {
                            if (PerDataExtracter.TryParseTime(time, ref info))
                            {
                                recFHIs.Add(info);
                            }
                        }
                        else
                        {
                            DateTime tempTime = DateTime.Now;
                            tempTime = tempTime.AddDays(-1);
                            time = tempTime.ToString();
                            if (PerDataExtracter.TryParseTime(time, ref info))
                            {
                                recFHIs.Add(info);
                            }
                        }
                    }
                }
            }

            return recFHIs;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale result pages use the same list markup, so the rental parser is reused
            // unchanged.
            return GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The context is built from the list entry with the spider's encoding. The site's
            // detail extractor fills a new HouseData, and Adapter then copies it into the same
            // info object that is returned.
            CollectContext context = new CollectContext(info, this._encode);

            HouseData data = new HouseData();
            HihifangSpiderForBrowser.GetData(context, data);

            RemindHouseInfo.Adapter(data, ref info);

            return info;
        }
        #endregion
    }

}
