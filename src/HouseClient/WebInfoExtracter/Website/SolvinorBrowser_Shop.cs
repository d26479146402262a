/*
 * Fills a HouseData object from a shop listing page. The public GetData chooses rent or sale from
 * the spider type, sets the listing kind and the Shop subtype, and then runs one shared shop
 * parser. That parser reads the title, price and area from the whole page, and the location and
 * floors mostly from the block between "fy_info" and "xzl_desc". Contact details come from the
 * "bInfo" block. Facilities, service charge, description and lazily loaded images are read only
 * for a live browser context.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Parser for shop listings on the Solvinor site, for rent or sale according to the browser
    /// context's spider type.
    /// </summary>
    public class SolvinorBrowser_Shop
    {
        /// <summary>
        /// Only the Rent and Sell spider types are handled. Any other type leaves houseData
        /// unchanged.
        /// </summary>
        public static void GetData(CollectContext context, SolvinorBrowserContext browserContext, ref HouseData houseData)
        {
            switch (browserContext.SpiderType)
            {
                case SpiderType.Rent:
                    GetRentData(context, ref houseData);
                    break;
                case SpiderType.Sell:
                    GetSellData(context, ref houseData);
                    break;
            }
        }


        /// <summary>
        /// Sets the kind and the subtype before parsing, so the shared parser never decides between
        /// rent and sale.
        /// </summary>
        private static void GetRentData(CollectContext context, ref HouseData houseData)
        {
            houseData.DataType = HouseDataType.Rent;
            houseData.SubType = HouseDataSubType.Shop;
            GetShopData(context, ref houseData);
        }

        private static void GetSellData(CollectContext context, ref HouseData houseData)
        {
            houseData.DataType = HouseDataType.Sell;
            houseData.SubType = HouseDataSubType.Shop;
            GetShopData(context, ref houseData);
        }

        private static void GetShopData(CollectContext context, ref HouseData data)
        {
            {
                #region title
                string titleStr = string.Empty;
                // The h1 is found without its closing ">", so the text is cut after the next ">"
                // to skip any attributes.
                if (FFHelper.TrySubString1(context.Html, "<h1", "</h1>", out titleStr))
                {
                    if (FFHelper.TrySubString1(titleStr, ">", "", out titleStr))
                    {
                        data.Title = FFHelper.ClearHTML(titleStr);
                    }
                }
                #endregion
            }
            {
                #region price
                string priceHtml = string.Empty;
                // The price is the text inside the element with class "price-tag", up to the
                // closing em tag.
                if (FFHelper.TrySubString1(context.Html, @"""price-tag""", "</em>", out priceHtml))
                {
                    if (FFHelper.TrySubString1(priceHtml, ">", "", out priceHtml))
                    {
                        PerDataExtracter.TryParsePrice(priceHtml, ref data);
                    }
                }
                #endregion
            }
            {
                #region area
                string areaHtml = string.Empty;
                // The area runs from the "area-tag" marker up to the square-metre sign, after the
                // end of the opening tag.
                if (FFHelper.TrySubString1(context.Html, @"""area-tag""", "m²", out areaHtml))
                {
                    if (FFHelper.TrySubString1(areaHtml, ">", "", out areaHtml))
                    {
                        PerDataExtracter.TryParseBuildArea(areaHtml, ref data);
                    }
                }
                #endregion
            }
            string dataHtml = string.Empty;
            // The address, estate, floor, facility and charge labels are searched only inside this
            // block.
            FFHelper.TrySubString1(context.Html, @"""fy_info""", @"""xzl_desc""", out dataHtml);
            {
                #region address
                string distinctAddress = string.Empty;
                if (FFHelper.TrySubString1(dataHtml, @"地址</span>", "</span>", out distinctAddress))
                {
                    if (FFHelper.TrySubString1(distinctAddress, ">", "", out distinctAddress))
                    {
                        // The address is split on spaces. With three or more parts they become
                        // Wymc, CommName without the "地区" suffix, and Address. For example, "A B地区
                        // C" gives A, B and C.
                        string[] strs = distinctAddress.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (strs.Length > 2)
                        {
                            if (strs.Length > 0)
                            {
                                data.Wymc = strs[0];
                            }
                            if (strs.Length > 1)
                            {
                                data.CommName = FFHelper.ClearStrings(strs[1], "地区");
                            }
                            if (strs.Length > 2)
                            {
                                data.Address = strs[2];
                            }
                        }
                        else
                        {
                            // With two or fewer parts, the tag-free text is appended to the
                            // existing Address after a space instead of replacing it.
                            data.Address += " " + FFHelper.ClearHTML(distinctAddress);
                        }
                    }
                }
                // The building name becomes AreaName.
                if (FFHelper.TrySubString1(dataHtml, "楼盘</span>", "</li>", out distinctAddress))
                {
                    data.AreaName = FFHelper.ClearHTML(distinctAddress);
                }
                #endregion
            }
            {
                #region floors
                string floorStr = string.Empty;
                if (FFHelper.TrySubString1(dataHtml, "楼层</span>", "</li>", out floorStr))
                {
                    if (FFHelper.TrySubString1(floorStr, @"第", "层", out floorStr))
                    {
                        // The current floor is the number between "第" and "层". int.TryParse writes
                        // 0 to ProFloor when that text is not a plain integer.
                        int.TryParse(floorStr, out data.HouseFloor.ProFloor);
                    }
                }
                // The total floor count is searched in the whole page, not the data block, and is
                // also reset to 0 when the parse fails.
                if (FFHelper.TrySubString1(context.Html, "总楼层", "层", out floorStr))
                {
                    floorStr = FFHelper.ClearHTML(floorStr);
                    int.TryParse(floorStr, out data.HouseFloor.FloorNum);
                }
                #endregion
            }
            {
                #region info
                string contactHtml = string.Empty;
                // Name and phone are searched only inside the "bInfo" block, up to its first
                // closing div.
                if (FFHelper.TrySubString1(context.Html, @"""bInfo""", "</div>", out contactHtml))
                {
                    string nameHtml = string.Empty;
                    if (FFHelper.TrySubString1(contactHtml, @"""name""", "</strong>", out nameHtml))
                    {
                        if (FFHelper.TrySubString1(nameHtml, ">", "", out nameHtml))
                        {
                            data.CustomerData.Customer = FFHelper.ClearHTML(nameHtml);
                        }
                    }
                    if (FFHelper.TrySubString1(contactHtml, @"""phone""", "</strong>", out nameHtml))
                    {
                        if (FFHelper.TrySubString1(nameHtml, ">", "", out nameHtml))
                        {
                            // The phone keeps the text after the tag's ">" with tags and "-"
                            // removed, so "0571-123" becomes "0571123".
                            data.CustomerData.CustomerTel = FFHelper.ClearHtmlAndStrings(nameHtml, "-");
                        }
                    }
                }

                #endregion info
            }
            // These fields are read only for a live browser context, which supplies the parsed
            // HtmlDocument.
            if (context.IsBrowser)
            {
                #region 排除采集活动的特殊情况
                {
                    #region Other
                    {
                        #region service
                        string otherStr = string.Empty;
                        if (FFHelper.TrySubString1(dataHtml, "物业配套</span>", "</li>", out otherStr))
                        {
                            // Facilities are split on the full-width comma '，' with empty entries
                            // dropped, then appended to ShopData.BaseService.
                            data.ShopData.BaseService.AddRange(FFHelper.ClearHTML(otherStr).Split(new char[] { '，' }, StringSplitOptions.RemoveEmptyEntries));
                        }
                        #endregion
                    }
                    {
                        #region ServiceCharge

                        string chargeStr = string.Empty;
                        if (FFHelper.TrySubString1(dataHtml, "物业费</span>", "元", out chargeStr))
                        {
                            if (FFHelper.TrySubString1(chargeStr, ">", "", out chargeStr))
                            {
                                chargeStr = FFHelper.ClearHTML(chargeStr);
                                // The service charge is the text before the yuan unit.
                                // float.TryParse sets ServiceCharge to 0 when the text is not
                                // numeric.
                                float.TryParse(chargeStr, out data.ServiceCharge);
                            }
                        }
                        #endregion
                    }

                    {
                        #region other
                        HtmlElement contentElem = null;
                        // The description is the raw inner HTML of the div with id "desc-con".
                        if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Id, "div", "desc-con", ref contentElem))
                        {
                            data.Content = contentElem.HTML;
                        }
                        #endregion
                    }
                    {
                        #region pic
                        // Every img in the whole document is checked, and only those with a
                        // non-empty data-lazy attribute are kept.
                        foreach (HtmlElement img in context.HtmlDocument.GetElementsByTagName("img"))
                        {
                            string image = img.GetAttributeString("data-lazy", "");
                            if (string.IsNullOrEmpty(image))
                            {
                                continue;
                            }
                            else
                            {
                                HouseImage hi = new HouseImage();
                                // The lazy-load path may be relative, so it is resolved against
                                // the page URL before the image is added.
                                hi.Image = FFHelper.GetAbsoluteUrl(image, context.PageUrl);
                                data.AddPictureByHouseImage(hi);
                            }
                        }
                        #endregion
                    }
                    #endregion
                }
                #endregion
            }
        }
    }
}
