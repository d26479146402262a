/*
 * Crawls one site's agent listing pages for rent and sale and turns each row into a
 * RemindHouseInfo. NextpageInit picks the start URL, which differs between rent and sale only in
 * its fclx value, and GetNextPageUrl advances the page query parameter. GetInfoList reads rows
 * from the con_onea_1 block, and GetInfo fills one entry from its detail page through
 * WhhouseSpiderForBrowser.GetData. Pages are decoded as UTF-8, which is set in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using HouseClient;
using Openlab.Utils.Html;

using webLib = System.Web;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    ///  武汉房地产网信息超市
    /// </summary>
    public class WhhouseSpider : Spider
    {
        public WhhouseSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // UTF-8 replaces the base encoding and is the encoding GetInfo uses for detail pages.
            this._encode = Encoding.UTF8;
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.whhouse.com/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    // The start URL begins at page=1, and GetNextPageUrl moves forward from there.
                    listpager.ListPageStartUrl = "http://www.whhouse.com/index.php?m=content&c=index&a=lists&catid=11&city=&agent=1&bedroom=&cz_rent_mode=&fclx=fclx-1&mianji=&objecttype=&pay_type_int=&price=&zone=&agent=1&page=1";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.whhouse.com/index.php?m=content&c=index&a=lists&catid=11&city=&agent=1&bedroom=&cz_rent_mode=&fclx=fclx-2&mianji=&objecttype=&pay_type_int=&price=&zone=&agent=1&page=1";
                    break;
            }
        }

        /// <summary>
        /// 根据当前分页 获取下一页链接
        /// </summary>
        protected override string GetNextPageUrl(Listpager Listpager)
        {
            // The next URL is built from the current one through its page parameter with a step of
            // 1, not from links on the page.
            string url = Listpagers.GetNextPageUrl(Listpager.CurrPageUrl, "page", 1);

            return url;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return GetRentResults(listpager);
                case SpiderType.Sell:
                    return GetSellResults(listpager);
            }
            // Any type other than rent or sale throws.
            throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> result = new List<RemindHouseInfo>();
            HtmlElement heListInfo = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.FindByID, "div", "con_onea_1", ref heListInfo))
            {
                List<HtmlElement> heInfos = heListInfo.GetElementsByTagName("div");
                foreach (HtmlElement heInfo in heInfos)
                {
                    // Only divs whose class is exactly "text" are rows, and other divs in the
                    // block are skipped.
                    if (FFHelper.EqualsString(heInfo.CssClass, "text"))
                    { 
                        HtmlElement heHref = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(heInfo, "a", ref heHref))
                        {
                            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                            info.PageURL = FFHelper.GetAbsoluteUrl(heHref.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                            // The title is taken untrimmed, unlike the href.
                            info.Title = heHref.Text;

                            HtmlElement heXQ = null;
                            if (OpenlabHtmlHelper.TryGetHtmlElement(heInfo, TryGetHEByTagEnum.FindByCssClass, "p", "xq", ref heXQ))
                            {
                                // The xq line holds slash-separated details with the posting time
                                // last, so for "a/b/c" the time text is "c". If the text has no
                                // non-empty piece, the index becomes -1 and the lookup throws.
                                string[] strList = heXQ.Text.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                                string strCreateTIme = strList[strList.Length - 1];
                                // Rows whose time does not parse are dropped.
                                if (PerDataExtracter.TryParseTime(strCreateTIme, ref info))
                                {
                                    result.Add(info);
                                }
                            }

                        }
                    }
                }
            }
            return result;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale lists share the rent layout, so the same parser is used.
            List<RemindHouseInfo> result = GetRentResults(listpager);
            return result;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            // Detail fields are collected into a fresh HouseData, then Adapter copies them into
            // info.
            WhhouseSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }
}
