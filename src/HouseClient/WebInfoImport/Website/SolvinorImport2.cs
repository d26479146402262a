/*
 * Collects the agent's Solvinor listings into ImportData and turns each selected detail page into
 * house data. LoadViewList chooses which lists to read from SubTypeList. NextPage downloads one
 * list page with the logged-in PostHelper and adds each row of the "listbody clearfix" ul as an
 * ImportDataItem, raising GetNewViewDataHandler for it. LoadViewDataOverHandler marks the end of
 * loading. In the combined shop and office list, each row's sub-type and its sale or rent type
 * come from a bracket tag in its link text. The base Import later calls GetCurrentHouseData for
 * each selected item.
 */
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.Website;
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.IO;

namespace HouseClient.WebInfoImport.Website
{
    /// <summary>
    /// Solvinor import: reads the first page of each listing list only, with no paging.
    /// </summary>
    public class SolvinorImport2 : WebInfoImportBase
    {
        /// <summary>
        /// Encoding stays the base class's UTF-8.
        /// </summary>
        public SolvinorImport2(string key, List<HouseDataSubType> subTypeList)
            : base(key, subTypeList)
        {
        }

        string _rentUrl = string.Empty;
        string _sellUrl = string.Empty;

        /// <summary>
        /// One address serves both shop and office rows; NextPage sorts them by tag.
        /// </summary>
        string _shop_office_Url = string.Empty;

        public override void LoadViewList()
        {
            // The addresses are assigned on each call, before any list is read.
            _sellUrl = "http://my.solvinor.com/ajkbroker/user/manage/proplist/ajk/";
            _rentUrl = "http://my.solvinor.com/ajkbroker/user/manage/proplist/hz/";

            _shop_office_Url = "http://my.solvinor.com/ajkbroker/combo/broker/manage/jp/";

            // House covers both sale and rent lists; shop and office listings share one combined
            // list.
            if (SubTypeList.Contains(HouseDataSubType.House))
            {
                NextPage(_sellUrl, false, HouseDataType.Sell);
                NextPage(_rentUrl, false, HouseDataType.Rent);
            }

            if (SubTypeList.Contains(HouseDataSubType.Shop)
                || SubTypeList.Contains(HouseDataSubType.Office))
            {
                // Read only once, even when both Shop and Office are chosen. Rent is only the
                // starting type; tagged rows set their own type below.
                NextPage(_shop_office_Url, true, HouseDataType.Rent);
            }
            LoadViewDataOverHandler();
        }

        private void NextPage(string startPage, bool isShopOffice, HouseDataType dataType)
        {
            HtmlDocument htmlDoc = null;
            // Reads the start page once; a download or parse error is logged and ends the read of
            // this list.
            while (htmlDoc == null)
            {
                try
                {
                    // On success htmlDoc is no longer null, so the loop ends after this single
                    // pass and its pause.
                    string html = HousePost.PostHelper.DownloadString(startPage);
                    htmlDoc = HtmlDocument.Create(html);
                    List<HtmlElement> uls = htmlDoc.GetElementsByTagName("ul");
                    foreach (HtmlElement ul in uls)
                    {
                        // Only the ul with exactly this class holds the listing rows.
                        if (!FFHelper.EqualsString(ul.CssClass, "listbody clearfix"))
                        {
                            continue;
                        }
                        List<HtmlElement> lis = ul.GetElementsByTagName("li");
                        foreach (HtmlElement element in lis)
                        {
                            HtmlElement ha = null;
                            if (!OpenlabHtmlHelper.TryGetTopHtmlElement(element, "a", ref ha))
                            {
                                continue;
                            }
                            string href = ha.GetAttributeString("href", string.Empty);
                            // Holds the link text, whose bracket tag such as "[铺售]" decides shop
                            // or office and sale or rent.
                            string url = ha.Text;
                            // The summary is the whole row's text with markup removed, so it holds
                            // more than the link text.
                            string simple = FFHelper.ClearHTML(element.Text);
                            if (string.IsNullOrEmpty(simple) || string.IsNullOrEmpty(href))
                            {
                                continue;
                            }
                            HouseDataSubType subType = HouseDataSubType.House;
                            HouseDataType rowType = dataType;
                            if (isShopOffice)
                            {
                                // Each row starts from the list's type; a row without either tag
                                // is kept as House with that type.
                                if (FFHelper.ContainsString(url, "[铺"))
                                {
                                    // A shop-tagged row is dropped when Shop was not chosen, for
                                    // example when only Office is selected.
                                    subType = HouseDataSubType.Shop;
                                    if (SubTypeList.Contains(HouseDataSubType.Shop))
                                    {
                                        // Any shop tag other than "[铺售]" counts as rent.
                                        if (FFHelper.ContainsString(url, "[铺售]"))
                                        {
                                            rowType = HouseDataType.Sell;
                                        }
                                        else
                                        {
                                            rowType = HouseDataType.Rent;
                                        }
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                // This check runs after the shop check. A row holding both tags is
                                // therefore kept only when both sub-types are chosen, and it then
                                // ends as Office with the office tag's type.
                                if (FFHelper.ContainsString(url, "[楼"))
                                {
                                    subType = HouseDataSubType.Office;
                                    if (SubTypeList.Contains(HouseDataSubType.Office))
                                    {
                                        // Any office tag other than "[楼售]" counts as rent.
                                        if (FFHelper.ContainsString(url, "[楼售]"))
                                        {
                                            rowType = HouseDataType.Sell;
                                        }
                                        else
                                        {
                                            rowType = HouseDataType.Rent;
                                        }
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }

                            ImportDataItem hdvData = new ImportDataItem();
                            // For the House lists, subType stays House and rowType stays the
                            // list's type.
                            hdvData.ViewData = new ViewData() { Url = href, SimpleInfo = simple, SubType = subType, Type = rowType };
                            ImportData.Add(hdvData);
                            GetNewViewDataHandler(hdvData);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure ends this list, but items already added from the page stay in
                    // ImportData. The next list is still read by LoadViewList.
                    RemindLogManager.Error("GanjiVipImport NextPage error", ex);
                    break;
                }
                // Three-second pause after a successful page, before LoadViewList moves on to the
                // next list.
                SimpleThread.SleepBySeconds(3);
            }
        }

        /// <summary>
        /// The 10-second pause runs before every detail page is parsed, pacing requests to the
        /// site.
        /// </summary>
        protected override HouseData GetCurrentHouseData(string url, string html)
        {
            SimpleThread.SleepBySeconds(10);
            SolvinorSpiderForBrowser ajData = new SolvinorSpiderForBrowser();
            // A fresh Guid per item, separate from the ViewData id.
            ajData.Id = Guid.NewGuid().ToString();
            // SetData receives the final url and the html that Import downloaded for the current
            // item.
            ajData.SetData(url, html);
            return ajData;
        }
    }
}
