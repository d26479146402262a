/*
 * Crawls rental and sale listings from a site's search pages, chosen by chid and caid parameters.
 * NextpageInit sets the root URL and a start URL, and GetNextPageUrl moves on through the page
 * parameter. GetInfoList reads the listing divs inside the div with id esfy. GetInfo fills each
 * entry through XyfcwSpiderForBrowser.GetData.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;
using HouseClient;

#endregion

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    ///     新元房产网信息爬虫
    /// 
    /// rent：http://www.xyfcw.com/search.php?chid=2&caid=4&mchid=1&page=1
    /// sell：http://www.xyfcw.com/search.php?chid=3&caid=3&mchid=1&page=1
    /// </summary>
    public class XyfcwSpider : Spider
    {
        #region ctor
        public XyfcwSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // _encode is the encoding GetInfo hands to CollectContext.
            _encode = System.Text.Encoding.GetEncoding("gb2312");
        }
        #endregion

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.xyfcw.com/";
            // Other spider types keep the start URL set by the base class.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    listpager.ListPageStartUrl = "http://www.xyfcw.com/search.php?chid=2&caid=4&mchid=1";
                    break;
                case SpiderType.出售:
                    listpager.ListPageStartUrl = "http://www.xyfcw.com/search.php?chid=3&caid=3&mchid=1";
                    break;


            }

        }
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
            case SpiderType.出租:
                return GetRentResults(listpager);
            case SpiderType.出售:
                return GetSellResults(listpager);
            default:
                // Unsupported spider types throw.
                throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            var list = new List<RemindHouseInfo>();
            //head
            HtmlElement element = null;
            // The container is looked up by id esfy; without it an empty list is returned.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ID, "div", "esfy", out element))
            {
                //body
                foreach (var trItem in element.GetElementsByTagName("div"))
                {
                    if (!FFHelper.EqualsString(trItem.CssClass, "esfylist"))
                        continue;
                    HtmlElement link = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(trItem, "a", out link))
                    {
                        var info = new RemindHouseInfo(listpager.Key);
                        // The href is resolved against the current page URL, not RootUrl.
                        info.PageURL = FFHelper.GetAbsoluteUrl(link.GetAttributeString("href", string.Empty).Trim(), listpager.CurrPageUrl);
                        // The title comes from the anchor's title attribute, not its text.
                        info.Title = link.GetAttributeString("title", string.Empty);
                        string subHtml = string.Empty;
                        // The update time is the text between "(个人)" and "更新".
                        if (FFHelper.TrySubString1(trItem.HTML, "(个人)", "更新", out subHtml))
                        {
                            if (PerDataExtracter.TryParseTime(subHtml, ref info))
                                list.Add(info);
                        }
                        else
                        {
                            // When that marker pair is missing, the entry gets a time one day
                            // before now. That time is formatted by DateTime.ToString in the
                            // current culture and must still pass TryParseTime for the entry to be
                            // kept.
                            DateTime tmpDate = DateTime.Now;
                            tmpDate = tmpDate.AddDays(-1);
                            subHtml = tmpDate.ToString();
                            if (PerDataExtracter.TryParseTime(subHtml, ref info))
                                list.Add(info);
                        }
                    }
                }
            }
            return list;
        }
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale pages share the rental layout, so the rental parser is reused.
            var list=GetRentResults(listpager);
            return list;
        }
        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The next URL comes from the current one through the page parameter; the start URL
            // has no page value of its own.
            string url = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "page", 1);
            return url;
        }
        
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            
            // Fills a fresh HouseData through the site extractor and copies it into info with
            // Adapter.
            var c = new CollectContext(info, this._encode);
            var data = new HouseData();
            XyfcwSpiderForBrowser.GetData(c,data);
            RemindHouseInfo.Adapter(data,ref info);
            return info ;
        }
    }
}
