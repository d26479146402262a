/*
 * Crawls list pages of one site for rent and sale listings, then fetches the details of each
 * listing. NextpageInit points the list pager at the site's root and at a start list page chosen
 * by SpiderType; GetInfoList parses the current list page into RemindHouseInfo items; GetInfo
 * later loads a single item with the spider's UTF-8 encoding, fills a fresh HouseData through
 * YzfdcSpiderForBrowser.GetData and copies the result back into the item. Rent and sale lists
 * share one parser.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient;
using Openlab.Utils.Html;
using System.Windows.Forms;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    public class YzfdcSpider : Spider
    {
        public YzfdcSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // This encoding is used for list pages and is also passed by GetInfo into the detail
            // context.
            _encode = Encoding.UTF8;
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            listpager.RootUrl = @"http://sec.yzfdc.cn/";

            // SpiderTypes other than Rent and Sell leave the start URL as the base setup left it.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = @"http://sec.yzfdc.cn/Person_Rent_List.aspx?ClassId=810";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = @"http://sec.yzfdc.cn/Person_Sale_List.aspx?ClassId=2";
                    break;
            }
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return this.GetRentResults(listpager);
                case SpiderType.Sell:
                    return this.GetSellResults(listpager);
                // Any other SpiderType is rejected with an exception that names it.
                default: throw new Exception(string.Format("Unsupport type {0}",listpager.Key.SpiderType));
            }
        }
        /// <summary>
        /// Each row with a link becomes one listing; the date is read from the seventh cell, so a
        /// row with fewer than seven cells is skipped. Rows whose date does not parse are dropped.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>();

            HtmlElement listElement = null;
            // Only the first "houList_Content" div found is scanned; when none is found the result
            // is an empty list.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Loop, @"div", "houList_Content", ref listElement))
            {
                foreach (var child in listElement.GetElementsByTagName("tr"))
                {
                    HtmlElement urlElement = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(child, @"a", ref urlElement))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        // The href is trimmed and resolved against RootUrl, so relative links
                        // become full URLs.
                        info.PageURL = FFHelper.GetAbsoluteUrl(urlElement.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                        info.Title = urlElement.Text;
                        List<HtmlElement> cells = child.GetElementsByTagName("td");
                        if (cells.Count < 7)
                        {
                            continue;
                        }
                        // cells[6] is the seventh cell, which holds the listing time.
                        string timestring = cells[6].Text;
                        if (PerDataExtracter.TryParseTime(timestring, ref info))
                        {
                            results.Add(info);
                        }

                    }
                }
            }
            return results;

        }


        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale lists use the same table layout, so the rent parser is reused.
            return this.GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The context is built from the list item together with the spider's encoding.
            CollectContext context = new CollectContext(info,_encode);
            HouseData data = new HouseData();
            YzfdcSpiderForBrowser.GetData(context, data);
            // Adapter copies the parsed data into info by ref, and that same item is returned.
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }

    }
}
