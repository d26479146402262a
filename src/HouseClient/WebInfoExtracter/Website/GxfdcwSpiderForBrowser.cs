/*
 * Fills a HouseData from one listing page of another site, with the same shape as the other
 * browser spiders: the sell and rent overrides both build a gb2312 CollectContext and pass it with
 * this object to the static GetData. The listing type comes from whether the page shows a
 * "zflogo.jpg" image, not from the URL. Price, area, type, floor and location are cut from the
 * block between "house_info" and "de_pople", and the contact name and phone from the block after
 * it, up to "clearfix". Rent type, fitment, orientation, facilities, content and pictures are read
 * only for browser contexts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HouseClient;
using System.Windows.Forms;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    public class GxfdcwSpiderForBrowser : HouseData
    {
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
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context,this);
        }
        public static void GetData(CollectContext context, HouseData data) 
        {
            if (context.Html.Contains("zflogo.jpg"))
            {
                data.DataType = HouseDataType.租房;
            }
            else
            {
                data.DataType = HouseDataType.二手房;
            }

            string titlestring = string.Empty;
            // The title is the text from the "pLR10" marker to </h1>, then everything after <h1>,
            // with tags stripped.
            if (FFHelper.TrySubString1(context.Html, "\"pLR10\"", "</h1>", out titlestring))
            {
                if (FFHelper.TrySubString1(titlestring, "<h1>", "", out titlestring))
                {
                    data.Title = FFHelper.ClearHTML(titlestring);
                }
            }
            string descriptions = string.Empty;
            // A failed match is ignored; every description field below searches this block.
            if (!FFHelper.TrySubString1(context.Html, "\"house_info\"", "\"de_pople\"", out descriptions))
            { }

            string pricestring = string.Empty;
            // The rent label is tried first, ending at '元'; the sale label, ending at '万', is used
            // only when no rent price is found.
            if (FFHelper.TrySubString1(descriptions, "租金：", "元", out pricestring))
            {
                PerDataExtracter.TryParsePrice(pricestring, ref data);
            }
            else if (FFHelper.TrySubString1(descriptions, "售价：", "万", out pricestring))
            {
                PerDataExtracter.TryParsePrice(pricestring, ref data);
            }
            string areastring = string.Empty;
            // The area is the last number in the text between the type label and '平米'; e.g. for
            // "户型：3室2厅 89平米" the helper is given "3室2厅 89".
            if (FFHelper.TrySubString1(descriptions, "户型：", "平米", out areastring))
            {
                data.BuildArea = FFHelper.SubLastFloatFromString(areastring);
            }

            string hometypestring = string.Empty;
            // "型：" also occurs inside "户型：" and "类型：", so whichever of these comes first in the
            // block is what gets parsed.
            if (FFHelper.TrySubString1(descriptions, "型：", "</li>", out hometypestring))
            {
                PerDataExtracter.TryParseHouseType1(hometypestring, ref data);
            }
            string floorstring = string.Empty;
            if (FFHelper.TrySubString1(descriptions, "类型：", "</li>", out floorstring))
            {
                // Only the part after the first '-' is kept, e.g. "xx-5/18" becomes "5/18".
                if (FFHelper.ContainsString(floorstring, "-"))
                {
                    FFHelper.TrySubString1(floorstring, "-", "", out floorstring);
                }
                PerDataExtracter.TryParseHouseFloor(floorstring, ref data);
            }

            string disstring = string.Empty;
            if (FFHelper.TrySubString1(descriptions, "位置：", "</li>", out disstring))
            {
                // "(房源相册)" is removed along with the markup before the location is used.
                disstring = FFHelper.ClearHtmlAndStrings(disstring, "(房源相册)");
                if (FFHelper.ContainsString(disstring, "-"))
                {
                    // Wymc takes the text before the first '-', while Address keeps the whole
                    // cleaned string.
                    data.Wymc = disstring.Split('-')[0];
                }
                data.Address = disstring;
            }
            string telstring = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"de_pople\"", "\"clearfix", out telstring))
            {
                string pepoletring = string.Empty;
                if (FFHelper.TrySubString1(telstring, "姓名：", "</li>", out pepoletring))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(pepoletring);
                }
                string pepoletel = string.Empty;
                if (FFHelper.TrySubString1(telstring, "电话：", "</li>", out pepoletel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(pepoletel);
                }
            }

            if (context.IsBrowser)
            {
                // RentType is only ever set to 整租 here; otherwise it keeps its earlier value.
                if (descriptions.Contains("整租"))
                {
                    data.RentData.RentType = RentType.整租;
                }

                string diff = string.Empty;
                // Fitment runs up to the next floor label rather than to a closing tag.
                if (FFHelper.TrySubString1(descriptions, "装修：", "楼层", out diff))
                {
                    data.FitmentType = FFHelper.ClearHTML(diff);
                }
                string ori = string.Empty;
                if (FFHelper.TrySubString1(descriptions, "朝向：", "</tr>", out ori))
                {
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }
                string diff1 = string.Empty;
                if (FFHelper.TrySubString1(descriptions, "配套：", "</tr>", out diff1))
                {
                    // Split on single spaces and appended to whatever HouseHave already holds.
                    data.RentData.HouseHave.AddRange(diff1.Split(' '));
                }
                string ming = null;
                if (FFHelper.TrySubString1(context.Html, "\"FangyuanCon imageauto\"", "</div>", out ming))
                {
                    // Content is the text of the "FangyuanCon imageauto" div: after its opening
                    // tag's '>' up to the first </div>, with tags stripped.
                    if (FFHelper.TrySubString1(ming, ">", "", out ming))
                    {
                        data.Content = FFHelper.ClearHTML(ming);
                    }
                }
                HtmlElement pics = null;
                // The same div is then located as an element so that every img inside it is
                // collected; the src values are used as ParseHouseImageByImageHtmlElement returns
                // them.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TopTag, "div", "FangyuanCon imageauto", ref pics))
                {
                    List<HtmlElement> eles = pics.GetElementsByTagName("img");
                    foreach (var item in eles)
                    {
                        data.AddPictureByHouseImage(PerDataExtracter.ParseHouseImageByImageHtmlElement(item));

                    }
                }
            }
        }
    }
}
