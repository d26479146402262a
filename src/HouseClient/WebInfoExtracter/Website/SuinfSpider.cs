/*
 * Crawls the gb2312 rent and sale search results of suinf.cn. NextpageInit sets the root and start
 * URL for the two supported types, and GetInfoList turns each list page into RemindHouseInfo rows.
 * GetInfo then reads one detail page through SuinfSpiderForBrowser.GetData and adapts the result
 * back into its row. Sale lists reuse the rent row parser.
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
    ///     suinf.cn 房产信息爬虫
    ///
    /// 在线发布-出租　　　www.suinf.cn/rentsearch.php
    /// 在线发布-求售　　　www.suinf.cn/salesearch.php
    /// </summary>
    public class SuinfSpider : Spider
    {
        #region ctor
        public SuinfSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // The same gb2312 encoding is passed to the detail-page context in GetInfo.
            _encode = System.Text.Encoding.GetEncoding("gb2312");
        }
        #endregion

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // RootUrl is set for every type before the switch, and it is used to make relative
            // detail links absolute.
            listpager.RootUrl="http://www.suinf.cn/";
            // Types other than 出租 and 出售 keep the start URL set by the base NextpageInit, and
            // GetInfoList then throws for them.
            switch (listpager.Key.SpiderType)
            {
                    case SpiderType.出租:
                                    // Both start URLs filter on ly, the private-seller source, and
                                    // set numeric ranges wide enough not to hide results.
                                    listpager.ListPageStartUrl ="http://www.suinf.cn/rentsearch.php?ly=%B8%F6%C8%CB&fw=&dd=&fx=&hx=&zx=&lc1=-1&lc2=99&mj1=-1&mj2=65535&jg1=-1&jg2=99999999&&fs=&fk=&rq=9999";
                break;
                    case SpiderType.出售:
                                    // The sale URL caps the price range at 65535, where the rent
                                    // URL uses 99999999.
                                    listpager.ListPageStartUrl  ="http://www.suinf.cn/salesearch.php?ly=%B8%F6%C8%CB&fw=&dd=&fx=&hx=&zx=&lc1=-1&lc2=99&mj1=-1&mj2=65535&jg1=-1&jg2=65535&wn=&xx=&xz=";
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
                    // Any unsupported type stops collection with an exception.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        /// <summary>
        /// Rows are kept in page order, and only when a title, a date link and a parseable time are
        /// all found.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {

            // A listing row is a ul with class ul0 or ul1; either alternating class is accepted,
            // and the same rule applies to each li below.
            var list = new List<RemindHouseInfo>();
            var element = listpager.CurrPageHtmlDoc.GetElementById("mainn");
            foreach (var trItem in element.GetElementsByTagName("ul"))
            {
                // Any other ul inside mainn is skipped.
                if (!FFHelper.EqualsString(trItem.CssClass,"ul0") && !FFHelper.EqualsString(trItem.CssClass, "ul1"))
                {
                    continue;
                }
               
                string strTitle=string.Empty;
                HtmlElement link = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(trItem, TryGetHEByTagEnum.CSSClass,"li", "lidd1", out link)
                    || OpenlabHtmlHelper.TryGetHtmlElement(trItem, TryGetHEByTagEnum.CSSClass, "li", "lidd0", out link))
                {
                    HtmlElement subLink = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(link, "a", out subLink))
                    {
                        // The title is built from the location link followed by the layout link,
                        // separated by a space; rows where neither is found are skipped.
                        strTitle+=subLink.Text;
                    }
                }
                if (OpenlabHtmlHelper.TryGetHtmlElement(trItem, TryGetHEByTagEnum.CSSClass, "li", "lizx1", out link)
                      || OpenlabHtmlHelper.TryGetHtmlElement(trItem, TryGetHEByTagEnum.CSSClass, "li", "lizx0", out link))
                {
                    HtmlElement subLink = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(link, "a", out subLink))
                    {
                        // Example: location text 河东 and layout text 三室 give the title "河东 三室". A
                        // row with only the layout link gives " 三室", with a leading space, and is
                        // still kept.
                        strTitle+=" "+subLink.Text;
                    }
                }
                if (!string.IsNullOrEmpty(strTitle))
                { 
                    if (OpenlabHtmlHelper.TryGetHtmlElement(trItem, TryGetHEByTagEnum.CSSClass, "li", "lirq1", out link)
                     || OpenlabHtmlHelper.TryGetHtmlElement(trItem, TryGetHEByTagEnum.CSSClass, "li", "lirq0", out link))
                    {
                        HtmlElement subLink = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(link, "a", out subLink))
                        {
                            var info = new RemindHouseInfo(listpager.Key);
                            // The href is trimmed and then resolved against RootUrl. A missing
                            // href is resolved as an empty string.
                            info.PageURL = FFHelper.GetAbsoluteUrl(subLink.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                            info.Title = strTitle;

                            // The date link gives both the detail URL and the posting time; rows
                            // without a parseable time are not listed.
                            if (PerDataExtracter.TryParseTime(subLink.Text, ref info))
                                list.Add(info);
                        }
                    }
                }
            }
            return list;
        }
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            var list=GetRentResults(listpager);
            return list;
        }
       
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The detail page is read with the row's own context and this spider's encoding into a
            // new HouseData. Adapter then maps that data onto the same info object, which is
            // returned.
            var c = new CollectContext(info, this._encode);
            var data = new HouseData();
            SuinfSpiderForBrowser.GetData(c,data);
            RemindHouseInfo.Adapter(data,ref info);
            return info ;
            
        }
    
    }
}
