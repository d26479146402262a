/*
 * Reads one house listing from a page shown in a WebBrowser and fills a HouseData with it. The
 * sell and rent entry points share one path: the instance GetData wraps the browser in a gb2312
 * CollectContext and hands itself to the static GetData, which callers can also use with their own
 * context and target object. Most fields are cut from one block of the page's HTML, between the
 * "basic" marker and "=promise"; the title, contact person, facilities and content are cut from
 * the full page. Where two labels feed the same field, the later check overwrites the earlier one.
 * Fitment, orientation, facilities, content and pictures are read only when the context comes from
 * a browser.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient;
using System.Windows.Forms;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    public class CsgfwSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sell and rent pages share one layout, so both overrides run the same extraction, and the
        /// page content alone decides DataType.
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
            // The page is decoded as gb2312 before any marker is searched for, so the Chinese
            // labels below can match.
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context,this);
        }
        public static void GetData(CollectContext context, HouseData data) 
        {
            string titlestring = string.Empty;
            // The title is the text after the first "appraise" marker up to the next '<', with
            // everything up to the tag's closing '>' dropped; e.g. class="appraise">Nice flat<
            // gives ">Nice flat" and then "Nice flat".
            if (FFHelper.TrySubString1(context.Html, "\"appraise\"", "<", out titlestring))
            {
                if (FFHelper.TrySubString1(titlestring, ">", "", out titlestring))
                {
                    data.Title = titlestring;
                }
            }

            string housedata = string.Empty;
            // The result is not checked; price, area, type, floor, location and phone below all
            // search this block.
            FFHelper.TrySubString1(context.Html, "\"basic\"", "=promise", out housedata);

            string pricestring = string.Empty;
            // A rent label sets 租房, but the sale label check below runs afterwards, so a page
            // carrying both ends up as 二手房 with the sale price.
            if (FFHelper.TrySubString1(housedata, "金：", "</span>", out pricestring))
            {
                PerDataExtracter.TryParsePrice(pricestring, ref data);
                data.DataType = HouseDataType.租房;
            }

            if (FFHelper.TrySubString1(housedata, "价：", "</span>", out pricestring))
            {
                PerDataExtracter.TryParsePrice(pricestring, ref data);
                data.DataType = HouseDataType.二手房;
            }

            string areastring = string.Empty;
            if (FFHelper.TrySubString1(housedata, "积：", "</span>", out areastring))
            {
                string areanum = string.Empty;
                // The area is the text before the unit: '㎡' is tried first and 'M' only when it is
                // absent, e.g. "120㎡" gives "120".
                if (FFHelper.TrySubString1(areastring, "", "㎡", out areanum))
                {
                    PerDataExtracter.TryParseBuildArea(areanum, ref data);
                }
                else if (FFHelper.TrySubString1(areastring, "", "M", out areanum))
                {
                    PerDataExtracter.TryParseBuildArea(areanum, ref data);
                }
            }

            string hometypestring = string.Empty;
            if (FFHelper.TrySubString1(housedata, "户型：", "</li>", out hometypestring))
            {
                PerDataExtracter.TryParseHouseType1(hometypestring, ref data);
            }
            // A match on this label overwrites the type parsed from the previous label.
            if (FFHelper.TrySubString1(housedata, "房型：", "</li>", out hometypestring))
            {
                PerDataExtracter.TryParseHouseType1(hometypestring, ref data);
            }

            string floorstring = string.Empty;
            if (FFHelper.TrySubString1(housedata, "层：", "</li>", out floorstring))
            {
                PerDataExtracter.TryParseHouseFloor(floorstring, ref data);
            }

            string otherstring = string.Empty;
            // Wymc is set to one fixed value for every page of this site, regardless of any label
            // on the page.
            data.Wymc = "常熟";
            if (FFHelper.TrySubString1(housedata, "区域：", "</li>", out otherstring))
            {
                data.CommName = FFHelper.ClearHTML(otherstring);
            }
            if (FFHelper.TrySubString1(housedata, "小区所属：", "</li>", out otherstring))
            {
                data.AreaName = FFHelper.ClearHTML(otherstring);
            }
            // Overwrites the AreaName from the previous label when both are present.
            if (FFHelper.TrySubString1(housedata, "小区位置：", "</li>", out otherstring))
            {
                data.AreaName = FFHelper.ClearHTML(otherstring);
            }
            if (FFHelper.TrySubString1(housedata, "地址：", "</li>", out otherstring))
            {
                // The address is stored as found, without ClearHTML, so any markup inside the item
                // stays in it.
                data.Address = otherstring;
            }
            string pepoletring = string.Empty;
            // Searched in the whole page rather than in housedata, using the overload that also
            // takes 5.
            if (FFHelper.TrySubString1(context.Html, "联系人:", 5, "</span>", out pepoletring))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(pepoletring);
            }
            string telstring = string.Empty;
            // The phone is the text of the element marked "tel2 arial": the text up to '<', then
            // what follows the '>'.
            if (FFHelper.TrySubString1(housedata, "tel2 arial", "<", out telstring))
            {
                if (FFHelper.TrySubString1(telstring, ">", "", out telstring))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(telstring);
                }
            }

            if (context.IsBrowser)
            {
                string remark = string.Empty;
                if (FFHelper.TrySubString1(housedata, "装修情况：", "</li>", out remark))
                {
                    data.FitmentType = FFHelper.ClearHTML(remark);
                }
                // Overwrites the first fitment label when both exist.
                if (FFHelper.TrySubString1(housedata, "装修程度：", "</li>", out remark))
                {
                    data.FitmentType = FFHelper.ClearHTML(remark);
                }
                string ori = string.Empty;
                if (FFHelper.TrySubString1(housedata, "朝向：", "</li>", out ori))
                {
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }
                string invent = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "配套设施：", "</li>", out invent))
                {
                    // Split on single spaces, so runs of spaces yield empty entries; AddRange
                    // appends to whatever HouseHave already holds.
                    data.RentData.HouseHave.AddRange(invent.Split(' '));
                }
                string content=string.Empty;
                // Content is the text right after the "conbox imageauto" opening tag up to the
                // next '<', searched inside the section between "green-round-menu" and "hxt"; this
                // step uses TrySubString2 rather than TrySubString1.
                if(FFHelper.TrySubString1(context.Html,"\"green-round-menu\"","\"hxt\"",out content))
                {
                    if(FFHelper.TrySubString2(content,"conbox imageauto\">","<",out content))
                        data.Content = content;
                }
                // photoElement starts as the element with id hxt and is passed by ref; on success
                // it holds the "conbox" div whose images are collected.
                HtmlElement photoElement = context.HtmlDocument.GetElementById("hxt");
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Loop, "div", "conbox", ref photoElement))
                {
                    foreach (var item in photoElement.GetElementsByTagName("img"))
                    {
                        HouseImage pic = new HouseImage();
                        // Relative src values are resolved against PageUrl; an img without src is
                        // read as an empty string.
                        pic.Image = FFHelper.GetAbsoluteUrl(item.GetAttributeString("src",""), context.PageUrl);
                        data.AddPictureByHouseImage(pic);
                    }
                }
            }
        }
    }
}
