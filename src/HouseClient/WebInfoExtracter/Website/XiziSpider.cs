/*
 * Crawls a listing site's individual-seller pages for rent and sale items. The constructor fixes
 * gb2312 decoding, and NextpageInit sets the root URL and a start URL for each spider type.
 * GetInfoList sends each list page to a parser, and rent and sale share one parser, which keeps
 * each "h_detail" item that has a link, a non-"agent" URL and a parseable update time. GetInfo
 * loads one item into a fresh HouseData through XiziSpiderForBrowser.GetData and copies the result
 * back into the RemindHouseInfo.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Openlab.Utils;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// http://house.xizi.com/esf/sale/person/81
    /// </summary>
    public class XiziSpider : Spider
    {
        public XiziSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // _encode is later handed to the CollectContext built in GetInfo.
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            // The base setup runs first, and the values below then override its root and start
            // URL.
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://house.xizi.com/";
            // Spider types other than Rent and Sell keep whatever start URL the base call set.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://house.xizi.com/esf/rent/person/81";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://house.xizi.com/esf/sale/person/81";
                    break;
            }
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return GetRentResults(listpager);
                case SpiderType.Sell:
                    return GetSellResults(listpager);
                default:
                    // Any spider type besides Rent and Sell throws an ArgumentException here.
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        //http://house.xizi.com/esf/sale/person/81
        //http://house.xizi.com/esf/rent/person/81
        //http://house.xizi.com/esf/sale/933.html
        //http://house.xizi.com/esf/sale/919.html
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            // 175 is only the starting capacity; the list grows if a page holds more items.
            List<RemindHouseInfo> list = new List<RemindHouseInfo>(175);

            HtmlElement searchBox = null;
            if (listpager.CurrPageHtmlDoc.TryGetHtmlElement(TryGetHEByTagEnum.ContainsClass, "div", "result_show", ref searchBox))
            {
                foreach (HtmlElement div in searchBox.GetElementsByTagName("li"))
                {
                    // Only li elements whose class is exactly "h_detail" are treated as listing
                    // items.
                    if (!FFHelper.EqualsString(div.CssClass, "h_detail"))
                    {
                        continue;
                    }

                    {
                        HtmlElement detail = null;
                        if (div.TryGetTopHtmlElement("dd", ref detail))
                        {
                            HtmlElement link = null;
                            if (detail.TryGetTopHtmlElement("a", ref link))
                            {
                                RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                                // The href is trimmed and made absolute against RootUrl, with an
                                // empty string used when the attribute is absent.
                                info.PageURL = FFHelper.GetAbsoluteUrl(link.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                                info.Title = link.Text.Trim();

                                // Items whose URL contains "agent" are dropped after being built
                                // and are never added to the list.
                                if (info.PageURL.Contains("agent"))
                                {
                                    continue;
                                }

                                HtmlElement ps = null;
                                if (detail.TryGetHtmlElement(TryGetHEByTagEnum.Equals, "span", "update_time", ref ps))
                                {
                                    // An item is added only when its "update_time" span parses as
                                    // a time, so items without a readable time are dropped.
                                    if (PerDataExtracter.TryParseTime(ps.Text, ref info))
                                    {
                                        list.Add(info);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return list;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages reuse the rent parser, so both spider types filter items the same
            // way.
            List<RemindHouseInfo> list = GetRentResults(listpager);
            return list;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();

            XiziSpiderForBrowser.GetData(context, data);

            // Adapter writes the extracted HouseData into info through the ref parameter, and that
            // same object is returned.
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }
}
