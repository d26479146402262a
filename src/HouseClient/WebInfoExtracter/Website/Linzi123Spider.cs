/*
 * Crawls a local forum's rental and sale listings through a query-string search. NextpageInit sets
 * the root URL and a start URL for each type, and GetNextPageUrl moves on through the page
 * parameter. GetInfoList turns the div with class indexlist into RemindHouseInfo entries, keeping
 * only those with a parsable posting time. GetInfo later fills each entry through
 * Linzi123SpiderForBrowser.GetData.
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
    ///     临淄论坛信息爬虫
    /// 
    /// http://www.linzi123.net/fcxx.asp?jiage1
    /// </summary>
    public class Linzi123Spider : Spider
    {
        #region ctor
        public Linzi123Spider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // _encode is the encoding used by GetInfo's CollectContext.
            _encode = System.Text.Encoding.GetEncoding("gb2312");
        }
        #endregion

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // RootUrl is the base for resolving relative listing links in GetRentResults.
            listpager.RootUrl = "http://www.linzi123.net";
            // The two start URLs differ only in the xxlx value. Both set fangwei and page=1, and
            // leave the other filters empty.
            if (listpager.Key.SpiderType == SpiderType.出租)
                listpager.ListPageStartUrl = "http://www.linzi123.net/fcxx.asp?jiage1=&jiage2=&mianji1=&mianji2=&xxlx=%B3%F6%D7%E2&huxing=&lflx=&chanquan=&jgdw=&fangwei=%B8%F6%C8%CB&fclx=&lc1=&lc2=&weizhi=&page=1";
            else
                listpager.ListPageStartUrl = "http://www.linzi123.net/fcxx.asp?jiage1=&jiage2=&mianji1=&mianji2=&xxlx=%B3%F6%CA%DB&huxing=&lflx=&chanquan=&jgdw=&fangwei=%B8%F6%C8%CB&fclx=&lc1=&lc2=&weizhi=&page=1";
            
        }
        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The next URL is derived from the current one through its page query parameter, so
            // the start URL must carry page=.
            string url = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "page", 1);
            return url;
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
                    // Spider types other than rent and sell are rejected with an exception.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            var list = new List<RemindHouseInfo>();
            //head
            HtmlElement element = null;
            // If no div with class indexlist exists, an empty list is returned.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.CSSClass, "div", "indexlist", out element))
            {
                // Any exception while walking the items is logged together with the full page
                // HTML, and the entries gathered before the failure are still returned.
                try
                {
                    //body
                    foreach (var trItem in element.GetElementsByTagName("li"))
                    {
                        HtmlElement link = null;
                        // Each li needs a span of class fwlx holding an anchor, which supplies
                        // both the URL and the title.
                        if (OpenlabHtmlHelper.TryGetHtmlElement(trItem, TryGetHEByTagEnum.CSSClass, "span", "fwlx", out link))
                        {
                            HtmlElement subLink = null;
                            if (OpenlabHtmlHelper.TryGetTopHtmlElement(link, "a", out subLink))
                            {
                                var info = new RemindHouseInfo(listpager.Key);
                                info.PageURL = FFHelper.GetAbsoluteUrl(subLink.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                                info.Title =subLink.Text;
                                HtmlElement tpItem = null;
                                // The posting time comes from the span of class floor. Entries
                                // without that span, or whose text TryParseTime rejects, are
                                // dropped.
                                if (OpenlabHtmlHelper.TryGetHtmlElement(trItem, TryGetHEByTagEnum.CSSClass, "span", "floor", out tpItem))
                                {
                                    if(PerDataExtracter.TryParseTime(tpItem.Text,ref info))
                                        list.Add(info);
                                }
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    RemindLogManager.ErrorFormat(ex,  "html:\r\n{0}",listpager.CurrPageHtmlDoc.HTML);
                }
            }
            return list;
        }
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale pages use the same list markup, so rental parsing is reused.
            return GetRentResults(listpager);
        }
      
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            
            // Fills a fresh HouseData from the entry's page through the site extractor, then
            // copies it back into info.
            var c = new CollectContext(info, this._encode);
            var data = new HouseData();
            Linzi123SpiderForBrowser.GetData(c,data);
            RemindHouseInfo.Adapter(data,ref info);
            return info ;
        }
    }
}
