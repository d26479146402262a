/*
 * Crawls owner listings on one site's rent and sale list pages for the base Spider. NextpageInit
 * builds the first list URL, GetNextPageUrl steps through a few pages, and GetInfoList turns each
 * page into RemindHouseInfo entries with a URL, a title and a publish time. GetInfo then fills one
 * entry through ZshouseSpiderForBrowser and copies the result back with RemindHouseInfo.Adapter.
 * The GB2312 encoding set in the constructor is the one GetInfo uses to read detail pages.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Web;
using Openlab.Utils.Html;
using HouseClient;
using HouseClient.WebInfoExtracter;
using HousePostCommon;
namespace HouseClient.WebInfoExtracter.Website
{
    public class ZshouseSpider : Spider
    {
        public ZshouseSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // _encode is the shared encoding field that GetInfo passes to CollectContext.
            _encode = Encoding.GetEncoding("gb2312");
        }

        /// <summary>
        /// Runs the base setup first, then sets the site root and the owner-only start URL for rent
        /// or sale.
        /// </summary>
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://zj.zshouse.com/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    // The keyword is URL-encoded into a q parameter only when it is non-empty.
                    // Without a keyword the URL ends at switch=owner.
                    listpager.ListPageStartUrl = string.Format("http://zj.zshouse.com/rent/index.php?switch=owner{0}",
                        string.IsNullOrEmpty(listpager.Key.Keyword) ? "" : "&q=" + HttpUtility.UrlEncode(listpager.Key.Keyword));
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = string.Format("http://zj.zshouse.com/sale/index.php?switch=owner{0}",
                        string.IsNullOrEmpty(listpager.Key.Keyword) ? "" : "&q=" + HttpUtility.UrlEncode(listpager.Key.Keyword));
                    break;
            }
        }

        /// <summary>
        /// Paging runs through a fixed chain. A URL without pageno gets "&amp;pageno=2" appended,
        /// and pages 1 to 3 step to the next number. Any other pageno value returns an empty
        /// string.
        /// </summary>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            string nextPageUrl = string.Empty;
            if (FFHelper.ContainsString(listpager.CurrPageUrl, "pageno"))
            {
                if (FFHelper.ContainsString(listpager.CurrPageUrl, "pageno=1"))
                {
                    nextPageUrl = listpager.CurrPageUrl.Replace("pageno=1", "pageno=2");
                }
                else if (FFHelper.ContainsString(listpager.CurrPageUrl, "pageno=2"))
                {
                    nextPageUrl = listpager.CurrPageUrl.Replace("pageno=2", "pageno=3");
                }
                else if (FFHelper.ContainsString(listpager.CurrPageUrl, "pageno=3"))
                {
                    nextPageUrl = listpager.CurrPageUrl.Replace("pageno=3", "pageno=4");
                }
            }
            else
            {
                // Start URLs already contain "?switch=owner", so appending "&pageno=2" keeps the
                // query valid.
                nextPageUrl = string.Format("{0}&pageno=2", listpager.CurrPageUrl);
            }
            return nextPageUrl;
        }

        /// <summary>
        /// Rent and sell pages are parsed the same way. Any other spider type throws
        /// ArgumentException.
        /// </summary>
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return GetRentResults(listpager);
                case SpiderType.Sell:
                    return GetSellResults(listpager);
                default:
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        /// <summary>
        /// Builds one entry per listing div on the page. An entry is kept only when its publish
        /// time parses.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>(175);
            // The site's "0 matching houses" message short-circuits to an empty list.
            if (listpager.CurrPageHtmlDoc.HTML.Contains("共有 0 套符合要求的房子"))
            {
                return results;
            }
            HtmlElement listMain = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ContainsId, "div", "adRentHouse", ref listMain))
            {
                foreach (HtmlElement each in listMain.GetElementsByTagName("div"))
                {
                    // Only divs whose class contains "details" are treated as listings.
                    if (!FFHelper.ContainsString(each.GetAttributeString("class", ""), "details"))
                    {
                        continue;
                    }
                    HtmlElement aElement = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(each, "a", ref aElement))
                    {
                        RemindHouseInfo rhi = new RemindHouseInfo(listpager.Key);
                        // The first top-level anchor supplies the link, resolved against the root
                        // URL, and the trimmed anchor text becomes the title.
                        rhi.PageURL = FFHelper.GetAbsoluteUrl(aElement.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                        rhi.Title = aElement.Text.Trim();
                        string publishDateStr = string.Empty;
                        if (FFHelper.TrySubString1(each.HTML, "发布时间：", "&", out publishDateStr))
                        {
                            // The publish time runs from its label up to the first "&". Entries
                            // without this label, or whose time fails TryParseTime, are dropped.
                            if (PerDataExtracter.TryParseTime(publishDateStr, ref rhi))
                            {
                                results.Add(rhi);
                            }
                        }
                    }
                }
            }
            return results;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages share the rent layout, so the rent parser is reused as is.
            List<RemindHouseInfo> results = GetRentResults(listpager);
            return results;
        }

        /// <summary>
        /// Fills price, area, layout, address and contact details on data from detail HTML, then
        /// returns the same object.
        /// </summary>
        private RemindHouseInfo GetRentDetailResult(RemindHouseInfo data, string html)
        {
            string rentTitleHtml = string.Empty;
            // The price and address labels are searched only between two "agent_detail" markers.
            FFHelper.TrySubString1(html, "agent_detail", "agent_detail", out rentTitleHtml);
            {
                string priceStr = string.Empty;
                if (FFHelper.TrySubString1(rentTitleHtml, "金：", "</span>", out priceStr))
                {
                    PerDataExtracter.TryParsePrice(priceStr, ref data);
                }
                // Both price labels are tried. When both match, the second one's value is parsed
                // last.
                if (FFHelper.TrySubString1(rentTitleHtml, "价：", "</span>", out priceStr))
                {
                    PerDataExtracter.TryParsePrice(priceStr, ref data);
                }
            }
            {
                string areaTypeHtml = string.Empty;
                if (FFHelper.TrySubString1(html, "a_detail012", "</ul>", out areaTypeHtml))
                {
                    areaTypeHtml = FFHelper.ClearHTML(areaTypeHtml);
                    // The summary line is split on '|'. A piece containing "米" is the area, and a
                    // piece containing "室", "厅" or "卫" is the layout, read after its "]" prefix.
                    string[] strs = areaTypeHtml.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string str in strs)
                    {
                        if (FFHelper.ContainsString(str, "米"))
                        {
                            PerDataExtracter.TryParseBuildArea(str, ref data);
                        }
                        else if (FFHelper.ContainsString(str, "室") || FFHelper.ContainsString(str, "厅") || FFHelper.ContainsString(str, "卫"))
                        {
                            string typeStr = string.Empty;
                            if (FFHelper.TrySubString1(str, "]", "", out typeStr))
                            {
                                PerDataExtracter.TryParseHouseType1(typeStr, ref data);
                            }
                        }
                        else
                        {
                        }
                    }
                }
            }
            {
                string address = string.Empty;
                string communityName = string.Empty;
                string distinct = string.Empty;
                string distinctAddress = string.Empty;
                if (FFHelper.TrySubString1(rentTitleHtml, "址：", "<", out distinctAddress))
                {
                    // "&nbsp;" separates the address from the district: the first part is the
                    // address and the second is the district.
                    string[] strs = distinctAddress.Replace("&nbsp;", ";").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strs.Length > 0)
                    {
                        address = strs[0];
                    }
                    if (strs.Length > 1)
                    {
                        distinct = strs[1];
                    }
                }
                // The community name is the bracketed text in the summary line, such as "[Name]".
                if (FFHelper.TrySubString1(html, "a_detail012", "ul", out distinctAddress))
                {
                    if (FFHelper.TrySubString1(distinctAddress, "[", "]", out distinctAddress))
                    {
                        communityName = distinctAddress;
                    }
                }
                PerDataExtracter.TryParseAddress(address, communityName, distinct, ref data);
            }
            {
                #region info
                // The contact name and phone are read from the block between two "agent_img"
                // markers, each up to the next tag.
                FFHelper.TrySubString1(html, "agent_img", "agent_img", out rentTitleHtml);
                string nameStr = string.Empty;
                if (FFHelper.TrySubString1(rentTitleHtml, "名：", "<", out nameStr))
                {
                    data.Contacter = FFHelper.ClearHTML(nameStr);
                }
                string telStr = string.Empty;
                if (FFHelper.TrySubString1(rentTitleHtml, "电话：", "<", out telStr))
                {
                    data.ContacterTelNO = FFHelper.ClearHTML(telStr);
                }
                #endregion info
            }
            return data;
        }

        /// <summary>
        /// Detail pages go through a fresh HouseData filled by ZshouseSpiderForBrowser and decoded
        /// with _encode. Adapter then copies the values onto the list entry, which is returned.
        /// </summary>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);
            HouseClient.HouseData houseData = new HouseData();
            ZshouseSpiderForBrowser.GetData(context, houseData);
            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }
    }
}
