/*
 * Collects the agent's Ganji listings into ImportData, then turns each selected detail page into
 * house data for the base class's import loop. LoadViewList calls NextPage once for each list
 * address whose sub-type is in SubTypeList. NextPage downloads each page through the logged-in
 * PostHelper, reads the listing rows of the "stbl-infolist" table, and adds each row as an
 * ImportDataItem, raising GetNewViewDataHandler for it. It then follows the page's "next" link
 * until there is none or an error occurs. LoadViewDataOverHandler is raised after all chosen lists
 * are read. GetCurrentHouseData is what Import calls with the html downloaded for the current
 * item.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient.WebInfoExtracter;
using System.IO;
using HouseClient.WebInfoExtracter.Website;
using System.Net;
using Openlab.Communication;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoImport.Website
{
    /// <summary>
    /// Ganji import: one list per house type number, each followed through its "next" link.
    /// </summary>
    public class GanjiVipImport : WebInfoImportBase
    {
        public GanjiVipImport(string key, List<HouseDataSubType> subTypeList)
            : base(key, subTypeList)
        {
            // Import downloads detail pages with this encoding, so it must match the site's pages.
            this.Encoding = Encoding.UTF8;
        }

        /// <summary>
        /// Each list address ends in "&amp;" so that the site's paging query can be appended to it.
        /// </summary>
        string _rentAllUrl = "http://fangvip.ganji.com/post_list.php?houseType=1&";
        string _rentSeparateUrl = "http://fangvip.ganji.com/post_list.php?houseType=3&";
        string _sellUrl = "http://fangvip.ganji.com/post_list.php?houseType=5&";
        string _newUrl = "http://fangvip.ganji.com/post_list.php?houseType=12&";

        /// <summary>
        /// Office and shop lists are read only when that sub-type is selected, each as a rent and
        /// sell pair.
        /// </summary>
        string _Offic_RentUrl = "http://fangvip.ganji.com/post_list.php?houseType=8&";
        string _Offic_SellUrl = "http://fangvip.ganji.com/post_list.php?houseType=9&";

        string _Shop_RentUrl = "http://fangvip.ganji.com/post_list.php?houseType=6&";
        string _Shop_SellUrl = "http://fangvip.ganji.com/post_list.php?houseType=7&";

        public override void LoadViewList()
        {
            // Lists are read in this fixed order, so items from each list stay grouped in RentList
            // and SellList in the order below.
            if (SubTypeList.Contains(HouseDataSubType.House))
            {
                NextPage(_rentAllUrl, HouseDataSubType.House, HouseDataType.Rent);
                NextPage(_rentSeparateUrl, HouseDataSubType.House, HouseDataType.Rent);
                NextPage(_sellUrl, HouseDataSubType.House, HouseDataType.Sell);
                // The houseType 12 list is recorded as a sale like houseType 5.
                NextPage(_newUrl, HouseDataSubType.House, HouseDataType.Sell);
            }

            if (SubTypeList.Contains(HouseDataSubType.Office))
            {
                NextPage(_Offic_RentUrl, HouseDataSubType.Office, HouseDataType.Rent);
                NextPage(_Offic_SellUrl, HouseDataSubType.Office, HouseDataType.Sell);
            }

            if (SubTypeList.Contains(HouseDataSubType.Shop))
            {
                NextPage(_Shop_RentUrl, HouseDataSubType.Shop, HouseDataType.Rent);
                NextPage(_Shop_SellUrl, HouseDataSubType.Shop, HouseDataType.Sell);
            }
            // Raised even when some lists failed, because NextPage logs its errors and returns
            // instead of throwing.
            LoadViewDataOverHandler();
        }

        private void NextPage(string startPage, HouseDataSubType subtype, HouseDataType dataType)
        {
            HtmlDocument htmlDoc = null;
            string url = startPage;
            // The first pass uses the start address because htmlDoc is still null. After that,
            // TryGegNextPageUrl both decides whether to go on and overwrites url with the next
            // page's address.
            while (htmlDoc == null || TryGegNextPageUrl(htmlDoc, out url))
            {
                try
                {
                    // Set again before every page download, so each request carries this cookie.
                    HousePost.PostHelper.SetCookie(new Cookie("fangvip_userc_postlist_freeuser", "true", "/", ".ganji.com"));
                    string html = HousePost.PostHelper.DownloadString(url);
                    htmlDoc = HtmlDocument.Create(html);
                    HtmlElement tableElement = null;
                    // A page without the "stbl-infolist" table adds nothing but still goes through
                    // the paging check.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(htmlDoc, TryGetHEByTagEnum.ByClass, "table", "stbl-infolist", ref tableElement))
                    {
                        List<HtmlElement> elements = tableElement.GetElementsByTagName("tr");
                        foreach (HtmlElement element in elements)
                        {
                            // Only rows marked data-role="item" are listings; header and other
                            // rows are skipped.
                            if (!FFHelper.EqualsString(element.GetAttributeString("data-role", ""), "item"))
                            {
                                continue;
                            }
                            List<HtmlElement> tds = element.GetElementsByTagName("td");
                            // The listing link sits in the third cell; rows with fewer cells are
                            // skipped.
                            if (tds.Count > 2)
                            {
                                HtmlElement td = tds[2];
                                HtmlElement topA = null;
                                // The first link in the cell gives the item's address and the
                                // start of its summary.
                                if (OpenlabHtmlHelper.TryGetTopHtmlElement(td, "a", ref topA))
                                {
                                    string href = topA.GetAttributeString("href", string.Empty);
                                    string url2 = topA.Text;
                                    HtmlElement label = null;
                                    // A row without the gray "fc-gray" p element is dropped, even
                                    // when it has a link.
                                    if (OpenlabHtmlHelper.TryGetHtmlElement(element, TryGetHEByTagEnum.ByClass, "p", "fc-gray", ref label))
                                    {
                                        string simple = url2;
                                        List<HtmlElement> spanElements = label.GetElementsByTagName("span");
                                        // Summary is the link text, then the second span, then the
                                        // first: "title-span1-span0". Either span is left out when
                                        // missing.
                                        if (spanElements.Count > 1)
                                        {
                                            simple = simple + "-" + spanElements[1].Text;
                                        }
                                        if (spanElements.Count > 0)
                                        {
                                            simple = simple + "-" + spanElements[0].Text;
                                        }
                                        // simple can be empty only when the link text is empty and
                                        // there are no spans.
                                        if (string.IsNullOrEmpty(simple) || string.IsNullOrEmpty(href))
                                        {
                                            continue;
                                        }

                                        ImportDataItem hdvData = new ImportDataItem();
                                        // SubType and Type come from the list being read, not from
                                        // the row itself.
                                        hdvData.ViewData = new ViewData() { Url = href, SimpleInfo = simple, SubType = subtype, Type = dataType };
                                        // Add files the item by Type; the handler then lets the
                                        // caller show it as it arrives.
                                        ImportData.Add(hdvData);
                                        GetNewViewDataHandler(hdvData);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An error on any page stops this list but keeps the items already added; the
                    // remaining lists are still read.
                    RemindLogManager.Error("GanjiVipImport NextPage error", ex);
                    break;
                }
                // Three-second pause between page downloads. It also runs once after the last
                // page, before the loop check ends paging.
                SimpleThread.SleepBySeconds(3);
            }
        }

        /// <summary>
        /// A relative href is combined with the site root; no "next" link ends paging for that
        /// list.
        /// </summary>
        private bool TryGegNextPageUrl(HtmlDocument htmlDoc, out string url)
        {
            url = string.Empty;

            HtmlElement div = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(htmlDoc, TryGetHEByTagEnum.ByClass, "a", "next", ref div))
            {
                // The href is joined to the fangvip.ganji.com root, so paging stays on that host.
                url = FFHelper.CombineUrl1("http://fangvip.ganji.com", div.GetAttributeString("href", string.Empty));
            }

            // An empty address makes NextPage's loop stop.
            return !string.IsNullOrEmpty(url);
        }

        protected override HouseData GetCurrentHouseData(string url, string html)
        {
            // Ten-second wait before each item is built, pacing the detail-page requests. It runs
            // on the Import thread, not the UI thread.
            SimpleThread.SleepBySeconds(10);
            GanjiSpiderForBrowser ganjiData = new GanjiSpiderForBrowser();
            // Each item gets a fresh Guid, separate from its ViewData id.
            ganjiData.Id = Guid.NewGuid().ToString();
            ganjiData.SetData(url, html);
            return ganjiData;
        }
    }
}
