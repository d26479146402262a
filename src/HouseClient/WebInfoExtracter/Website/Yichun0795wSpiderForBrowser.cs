/*
 * Fills a HouseData from a listing page of another site, decoded as UTF-8; the sell and rent
 * overrides both run the static GetData with this object. A URL containing "chuzhu" makes the
 * listing 租房, and any other makes it 二手房. The title is the first <h3> in the page, the contact
 * name and phone come from the elements marked "name" and "tel", and the other fields are cut from
 * the block between "position" and "bh", most ending at </td>. Browser contexts also get age,
 * orientation, fitment, the description HTML and the photos, with photo URLs made absolute.
 */
using System.Text;
using HouseClient;
using System.Windows.Forms;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    public class Yichun0795wSpiderForBrowser : HouseData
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
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context,this);
        }
        public static void GetData(CollectContext context, HouseData data) 
        {
            if (FFHelper.ContainsString(context.PageUrl, "chuzhu"))
            {
                data.DataType = HouseDataType.租房;
            }
            else
            {
                data.DataType = HouseDataType.二手房;
            }

            string housedata = string.Empty;
            // The result is not checked; every labelled field below searches this block.
            FFHelper.TrySubString1(context.Html, "\"position\"", "\"bh\"", out housedata);

            string titlestring = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "<h3>", "</h3>", out titlestring))
            {
                data.Title = FFHelper.ClearHTML(titlestring);
            }

            string pricestring = string.Empty;
            // The sale price ends at </div> and the rent at '元'; the rent check runs second, so a
            // rent match overwrites a sale match.
            if (FFHelper.TrySubString1(housedata, "价格：", "</div>", out pricestring))
            {
                PerDataExtracter.TryParsePrice(pricestring, ref data);
            }

            if (FFHelper.TrySubString1(housedata, "租金：", "元", out pricestring))
            {
                PerDataExtracter.TryParsePrice(pricestring, ref data);
            }

            string areastring = string.Empty;
            if (FFHelper.TrySubString1(housedata, "面积：", "</td>", out areastring))
            {
                PerDataExtracter.TryParseBuildArea(areastring, ref data);
            }

            string hometypestring = string.Empty;
            if (FFHelper.TrySubString1(housedata, "房型：", "</td>", out hometypestring))
            {
                PerDataExtracter.TryParseHouseType1(hometypestring, ref data);
            }

            string floorstring = string.Empty;
            if (FFHelper.TrySubString1(housedata, "楼层：", "</td>", out floorstring))
            {
                PerDataExtracter.TryParseHouseFloor(floorstring, ref data);
            }

            string otherstring = string.Empty;
            if (FFHelper.TrySubString1(housedata, "区域：", "</td>", out otherstring))
            {
                // Stored without ClearHTML; this is also the value the next label is compared
                // against.
                data.Wymc = otherstring;
            }
            if (FFHelper.TrySubString1(housedata, "地段：", "</td>", out otherstring))
            {
                // EqualsString decides whether the value only repeats Wymc; CommName is set only
                // when it differs.
                if (FFHelper.EqualsString(data.Wymc, otherstring))
                {
                    //小区和地段区域名相同,说明地段错误
                }
                else 
                {
                    data.CommName = otherstring;
                }
                
            }
            if (FFHelper.TrySubString1(housedata, "小区：", "</td>", out otherstring))
            {
                data.AreaName = FFHelper.ClearHTML(otherstring);
            }
            // Stored as found, without ClearHTML.
            if (FFHelper.TrySubString1(housedata, "地址：", "</td>", out otherstring))
            {
                data.Address = otherstring;
            }

            string pepoletring = string.Empty;
            // Name and phone are the text after the marked element's '>' up to the next '<'; e.g.
            // class="tel">1234< gives ">1234" and then "1234".
            if (FFHelper.TrySubString1(context.Html, "\"name\"", "<", out pepoletring))
            {
                if (FFHelper.TrySubString1(pepoletring, ">", "", out pepoletring))
                {
                    data.CustomerData.Customer = pepoletring;
                }
            }
            if (FFHelper.TrySubString1(context.Html, "\"tel\"", "<", out pepoletring))
            {
                if (FFHelper.TrySubString1(pepoletring, ">", "", out pepoletring))
                {
                    data.CustomerData.CustomerTel = pepoletring;
                }
            }

            if (context.IsBrowser)
            {
                string house_age = string.Empty;
                // The age is the text before '年', parsed by ParseHouseYear.
                if (FFHelper.TrySubString1(housedata, "房龄：", "年", out house_age))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(house_age);
                }
                string ori = string.Empty;
                // "向：" matches the first label in the block that ends that way.
                if (FFHelper.TrySubString1(housedata, "向：", "</td>", out ori))
                {
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }
                string fitment = string.Empty;
                if (FFHelper.TrySubString1(housedata, "装修：", "</td>", out fitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitment);
                }

                HtmlElement houseElement = null;
                // Content is the raw HTML of the first "bd" div inside the first "bh" div, with
                // its markup kept.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TopTag, "div","bh", ref houseElement))
                {
                    HtmlElement houseContent = null;
                    if(OpenlabHtmlHelper.TryGetHtmlElement(houseElement,TryGetHEByTagEnum.TopTag,"div","bd",ref houseContent))
                        data.Content = houseContent.HTML;
                }
                HtmlElement photoElement = null;
                // Photos come from the "bd picZS" div; each image src is made absolute against
                // PageUrl before it is added.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TopTag, "div", "bd picZS", ref photoElement))
                {
                    foreach (var item in photoElement.GetElementsByTagName("img"))
                    {
                        HouseImage housepic = PerDataExtracter.ParseHouseImageByImageHtmlElement(item);
                        housepic.Image = FFHelper.GetAbsoluteUrl(housepic.Image, context.PageUrl);
                        data.AddPictureByHouseImage(housepic);
                    }
                }
            }
        }
    }
}
