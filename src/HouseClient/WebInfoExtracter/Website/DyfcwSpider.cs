/*
 * Crawls rent and sale listings from one property site. NextpageInit picks the list start URL and
 * the link root by SpiderType, and GetNextPageUrl builds each following list URL from the current
 * page. GetInfoList turns each list page into RemindHouseInfo rows holding a link, a title and a
 * posting time. GetInfo then fills one row from its detail page through DyfcwSpiderForBrowser and
 * RemindHouseInfo.Adapter. The gb2312 encoding set in the constructor is kept in the shared
 * _encode field that GetInfo passes on.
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
    ///     东营房产网信息爬虫
    /// 
    /// http://rent.dyfcw.com/search.php?chid=2&caid=4&mchid=1
    /// 
    /// http://esf.dyfcw.com/search.php?chid=3&caid=3&mchid=1
    /// 
    /// </summary>
    public class DyfcwSpider : Spider
    {
        #region ctor
        public DyfcwSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // _encode is the inherited encoding field, and GetInfo hands it to CollectContext, so
            // detail pages are read with gb2312 as well.
            _encode = System.Text.Encoding.GetEncoding("gb2312");
        }
        #endregion

        protected override void NextpageInit(Listpager listpager)
        {
            // The base setup runs first, so the URLs assigned below replace any values it may set.
            base.NextpageInit(listpager);
            // Types other than rent and sale leave both URLs as the base set them, and GetInfoList
            // throws for those types.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    // RootUrl and ListPageStartUrl use different hosts: list pages come from www,
                    // while relative detail links resolve on the rent or esf subdomain.
                    listpager.RootUrl = "http://rent.dyfcw.com/";
                    listpager.ListPageStartUrl = "http://www.dyfcw.com/search.php?chid=2&caid=4&mchid=1";
                    break;
                case SpiderType.出售:
                    listpager.RootUrl = "http://esf.dyfcw.com/";
                    listpager.ListPageStartUrl = "http://www.dyfcw.com/search.php?chid=3&caid=3&mchid=1";
                    break;


            }
        }
        protected override string GetNextPageUrl(Listpager Listpager)
        {
            // The next URL is derived from CurrPageUrl rather than from the start URL, using the
            // query key "page" and 1 as the last argument.
            string url = Listpagers.GetNextPageUrl(Listpager.CurrPageUrl, "page", 1);
            return url;            
        }
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            // Rent and sale both end in GetRentResults, so one list layout serves both types.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    return GetRentResults(listpager);
                case SpiderType.出售:
                    return GetSellResults(listpager);
                default:
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            var list = new List<RemindHouseInfo>(175);
            //head
            HtmlElement div = null;
            // A page without div#esfy gives an empty list instead of throwing.
            if (!OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ID, "div", "esfy", out div))
                return list;
            // Every div nested under div#esfy is visited, and only those whose class equals
            // esfylist count as listing rows.
            foreach (var tbItem in div.GetElementsByTagName("div"))
            {
                if (!FFHelper.EqualsString(tbItem.CssClass, "esfylist"))
                    continue;
                //body
                HtmlElement link = null;
                // The row's first anchor supplies the detail link, resolved against RootUrl, and
                // its title attribute supplies the title.
                if (OpenlabHtmlHelper.TryGetTopHtmlElement(tbItem, "a", out link))
                {
                    var d = new RemindHouseInfo(listpager.Key);
                    d.PageURL = FFHelper.GetAbsoluteUrl(link.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                    d.Title = link.GetAttributeString("title", string.Empty);
                    HtmlElement divInfo = null;
                    // Rows with no div.info are skipped, though the time is read from the whole
                    // row HTML.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(tbItem, TryGetHEByTagEnum.CSSClass, "div", "info", out divInfo))
                    {
                        string subHtml = string.Empty;
                        // For a row holding "(个人)", the text between that marker and "更新" is
                        // stripped of tags and parsed as the posting time. If that text does not
                        // parse, the row is dropped.
                        if (FFHelper.TrySubString1(tbItem.HTML, "(个人)", "更新", out subHtml))
                        {
                            subHtml = FFHelper.ClearHTML(subHtml);
                            if (PerDataExtracter.TryParseTime(subHtml, ref d))
                                list.Add(d);
                        }
                        else
                        {
                            // With no private marker found, the row is kept with a time one day
                            // before now.
                            DateTime tmpDate = DateTime.Now;
                            tmpDate = tmpDate.AddDays(-1);
                            // The fallback date goes through ToString and back through
                            // TryParseTime, so the row is kept only if that parser accepts the
                            // current culture's date format.
                            subHtml = tmpDate.ToString();
                            if (PerDataExtracter.TryParseTime(subHtml, ref d))
                                list.Add(d);
                        }
                    }
                    
                }
            }
            return list;
        }
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages share the rent layout, so the same parser is reused.
            var list=GetRentResults(listpager);
            return list;
        }
       
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // A new context is built from the row and the gb2312 encoding, and
            // DyfcwSpiderForBrowser fills a fresh HouseData from it. Adapter then copies that data
            // into the same info object, which is returned.
            var c = new CollectContext(info, this._encode);
            var data = new HouseData();
            DyfcwSpiderForBrowser.GetData(c,data);
            RemindHouseInfo.Adapter(data,ref info);
           
            return info ;
            
        }
    
    }
}
