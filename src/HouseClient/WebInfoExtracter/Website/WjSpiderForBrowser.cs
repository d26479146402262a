/*
 * Fills a listing record from a Wujiang detail page. The sell and rent entry points both build a
 * UTF-8 context from the browser and pass it, with this instance, to the static GetData. Other
 * callers can also use GetData to fill a separate HouseData from any context. Price, area, layout,
 * floor, estate, address, fitment and orientation are cut from the "cont" block, while title,
 * contact, phones, facilities, description and photos are searched across the whole page. Fitment,
 * orientation, facilities, description and photos are read only when the context comes from a
 * browser.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient;
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Fills a listing from a Wujiang site detail page, read as UTF-8.
    /// </summary>
    public class WjSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sell and rent pages share one layout, so the listing type is decided inside GetData from
        /// the price label and not from this entry point.
        /// </summary>
        public override void GetSellData(WebBrowser browser)
        {
            GetData(browser);
        }
        public override void GetRentData(WebBrowser browser)
        {
            GetData(browser);
        }

        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context,this);
        }
        /// <summary>
        /// Each field comes from a label search. When a label is missing, the matching field is not
        /// assigned here. The one exception is the region name, which is always set.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data) 
        {
            string titlestring = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "<h1>", "</h1>", out titlestring))
            {
                data.Title = FFHelper.ClearHTML(titlestring);
            }

            string housedata = string.Empty;
            // The return value is ignored. Later lookups in this block simply find nothing when
            // the "cont" and "clear" markers are absent.
            FFHelper.TrySubString1(context.Html, "\"cont\"", "\"clear\"", out housedata);

            string pricestring = string.Empty;
            // Each labelled value starts 5 characters after its label, and bracketed notes are
            // removed before parsing.
            if (FFHelper.TrySubString1(housedata, "租金：", 5, "</p>", out pricestring))
            {
                pricestring = FFHelper.ClearStrings(pricestring, "(", ")");
                PerDataExtracter.TryParsePrice(pricestring, ref data);
                data.DataType = HouseDataType.租房;
            }
            // The resale price check runs after the rent check, so a page with both is recorded as
            // resale.
            if (FFHelper.TrySubString1(housedata, "价：", 5, "</p>", out pricestring))
            {
                pricestring = FFHelper.ClearStrings(pricestring, "(", ")");
                PerDataExtracter.TryParsePrice(pricestring, ref data);
                data.DataType = HouseDataType.二手房;
            }

            string areastring = string.Empty;
            // Area, layout and floor raw text goes to the shared PerDataExtracter parsers, which
            // write straight into data through the ref parameter.
            if (FFHelper.TrySubString1(housedata, "面积：", 5, "</p>", out areastring))
            {
                PerDataExtracter.TryParseBuildArea(areastring, ref data);
            }

            string hometypestring = string.Empty;
            if (FFHelper.TrySubString1(housedata, "户型：", 5, "</p>", out hometypestring))
            {
                PerDataExtracter.TryParseHouseType1(hometypestring, ref data);
            }

            string floorstring = string.Empty;
            if (FFHelper.TrySubString1(housedata, "楼层：", 5, "</p>", out floorstring))
            {
                PerDataExtracter.TryParseHouseFloor(floorstring, ref data);
            }
            string otherstring = string.Empty;
            
            // The site covers one area, so the region name is fixed.
            data.Wymc = "吴江";
            // Unlike the "</p>"-ended fields, estate and address end at "</div>" and have no
            // character skip. Tags inside them are stripped by ClearHTML.
            if (FFHelper.TrySubString1(housedata, "小区：", "</div>", out otherstring))
            {
                data.AreaName = FFHelper.ClearHTML(otherstring);
            }
            if (FFHelper.TrySubString1(housedata, "地址：", "</div>", out otherstring))
            {
                data.Address = FFHelper.ClearHTML(otherstring);
            }

            string pepoletring = string.Empty;
            // The contact and phone labels are searched in the whole page, because they sit
            // outside the "cont" block.
            if (FFHelper.TrySubString1(context.Html, "联系人：", 5, "</p>", out pepoletring))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(pepoletring);
            }
            string corporationstring = string.Empty;
            // The mobile number is tried first. The landline check below depends on this order.
            if (FFHelper.TrySubString1(context.Html, "手机：", 5, "</p>", out corporationstring))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(corporationstring);
            }
            // The landline is used only when no mobile number was found.
            if (string.IsNullOrEmpty( data.CustomerData.CustomerTel)
                && FFHelper.TrySubString1(context.Html, "电话：", 5, "</p>", out corporationstring))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(corporationstring);
            }

            // A masked number is replaced by a note that the number can be seen after logging in
            // to the site.
            if (FFHelper.ContainsString(data.CustomerData.CustomerTel, "******"))
            {
                data.CustomerData.CustomerTel = "请登陆网站查看";
            }

            // These extra fields need the parsed HtmlDocument and are skipped for contexts not
            // built from a browser.
            if (context.IsBrowser)
            {
                string reamark = string.Empty;
                if (FFHelper.TrySubString1(housedata, "装修程度：", 5, "</p>", out reamark))
                {
                    data.FitmentType = FFHelper.ClearHTML(reamark);
                }
                string ori = string.Empty;
                if (FFHelper.TrySubString1(housedata, "朝向：", 5, "</p>", out ori))
                {
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }
                string invent = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "基础设施：", 5, "</p>", out invent))
                {
                    // Facility lists on this site are separated by full-width commas.
                    data.RentData.HouseHave.AddRange(invent.Split('，'));
                }
                // Entries from both facility labels go into the same list, so nothing is removed
                // when the two lists overlap.
                if (FFHelper.TrySubString1(context.Html, "其它设施：", 5, "</p>", out invent))
                {
                    data.RentData.HouseHave.AddRange(invent.Split('，'));
                }


                Openlab.Utils.Html.HtmlElement detail = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TopTag, "div", "remark orange1 f16", ref detail))
                {
                    // The description keeps the div's raw HTML, whereas the other text fields are
                    // cleared of tags.
                    data.Content = detail.HTML;
                }

                Openlab.Utils.Html.HtmlElement photoElement = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TopTag, "div", "roompic", ref photoElement))
                {
                    foreach (var item in photoElement.GetElementsByTagName("img"))
                    {
                        HouseImage pic = new HouseImage();
                        // A missing src attribute yields an empty string, and a relative path is
                        // resolved against the page URL.
                        pic.Image = FFHelper.GetAbsoluteUrl(item.GetAttributeString("src", ""), context.PageUrl);
                        data.AddPictureByHouseImage(pic);
                    }
                }
            }
        }
    }
}
