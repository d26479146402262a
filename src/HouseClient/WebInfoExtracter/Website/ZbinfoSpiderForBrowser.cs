/*
 * Reads one UTF-8 listing page into HouseData. It first cuts out two blocks, the basic property
 * list and the extended info list, and then slices labelled values from them and from the whole
 * page. The instance overrides route a WebBrowser through CollectContext into the static GetData,
 * which also serves callers that hold only a context. GetData fixes the rent/sale type from the
 * URL and fills title, price, area, layout, floor, estate name, address and contact. For browser
 * contexts only, it also reads fitment, orientation, build year, the description HTML and the
 * large images.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Openlab.Utils.Html;
using HouseClient;
using Openlab.Utils.Http;
using HouseClient.WebInfoExtracter;
namespace HouseClient.WebInfoExtracter.Website
{
    public class ZbinfoSpiderForBrowser : HouseData
    {
         public override    void GetRentData(WebBrowser browser)
        {
            // GetData overwrites this value, deciding the type from the page URL.
            base.DataType = HouseDataType.Rent;
            GetData(browser);
        }

         public override void GetSellData(WebBrowser browser)
        {
            base.DataType = HouseDataType.Sell;
            GetData(browser);
        }

        public void GetData(WebBrowser browser)
        {
            var context = new CollectContext(browser,Encoding.UTF8);
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // Any URL containing "rent" is rent and every other URL is sale; this replaces a type
            // set by the caller.
            if (context.PageUrl.ContainsString("rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            string str = string.Empty;
            // The title is the text after the first ">" following the propInfoTitle marker, up to
            // the next "<".
            if (context.Html.TrySubString1("\"propInfoTitle\"", "<", out str))
            {
                if (str.TrySubString1(">", "", out str))
                {
                    data.Title = str;
                }
            }

            string titleMoreInfo = string.Empty;
            // Neither block's lookup is checked; the fields taken from these blocks below succeed
            // only when their labels occur inside the cut text.
            context.Html.TrySubString1("\"prop_basic\"", "</ul>", out titleMoreInfo);

            string xiaoquInfos = string.Empty;
            context.Html.TrySubString1("\"prop_extend_info\"", "</ul>", out xiaoquInfos);

            string priceStr = string.Empty;
            // Sale price and rent are both read as the amount after "￥" up to the next tag; if
            // both labels are present, the rent call runs last.
            if (titleMoreInfo.TrySubString1("售价：", "</em>", out priceStr))
            {
                if (priceStr.TrySubString1("￥", "<", out priceStr))
                {
                    PerDataExtracter.TryParsePrice(priceStr, ref data);
                }
            }
            if (titleMoreInfo.TrySubString1("租金：", "</em>", out priceStr))
            {
                if (priceStr.TrySubString1("￥", "<", out priceStr))
                {
                    PerDataExtracter.TryParsePrice(priceStr, ref data);
                }
            }

            string buildAreaStr = string.Empty;
            // The area stops before the ㎡ sign, so the unit never reaches TryParseBuildArea.
            if (titleMoreInfo.TrySubString1("面积：", "㎡", out buildAreaStr))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaStr, ref data);
            }
            string houseTypeStr = string.Empty;
            if (titleMoreInfo.TrySubString1("户型：", "<", out houseTypeStr))
            {
                // Layout here goes through TryParseHouseType1, not the TryParseHouseType2 used by
                // the other extractors in this folder.
                PerDataExtracter.TryParseHouseType1(houseTypeStr, ref data);
            }
            string houseFloorStr = string.Empty;
            if (titleMoreInfo.TrySubString1("楼层：", "<", out houseFloorStr))
            {
                PerDataExtracter.TryParseHouseFloor(houseFloorStr, ref data);
            }

            string areaName = string.Empty;
            if (xiaoquInfos.TrySubString1("小区：", "(", out areaName))
            {
                // The estate name is kept only when it is a link: the text between the anchor's
                // ">" and "<", all before "(". A name without href is not stored.
                if (areaName.Contains("href"))
                {
                    if (areaName.TrySubString1(">", "<", out areaName))
                    {
                        data.AreaName = areaName;
                    }
                }
            }

            string addressStr = string.Empty;
            if (xiaoquInfos.TrySubString1("地址：", "</li>", out addressStr))
            {
                // The address is the text of the element marked text_for_school_2 inside the
                // address item.
                if (addressStr.TrySubString1("text_for_school_2", "<", out addressStr))
                {
                    if (addressStr.TrySubString1(">", "", out addressStr))
                    {
                        data.Address = addressStr;
                    }
                }
            }

            string customerStr = string.Empty;
            if (context.Html.TrySubString1("\"lblUsernamePersonal\"", "</span>", out customerStr))
            {
                if (customerStr.TrySubString1(">", "", out customerStr))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customerStr.Trim());
                }
            }
            string customerTelStr = string.Empty;
            // The phone is the raw text of the <b> after the "number" marker, up to its closing
            // </b>, left uncleaned.
            if (context.Html.TrySubString1("\"number\"", "</b>", out customerTelStr))
            {
                if (customerTelStr.TrySubString1("<b>", "", out customerTelStr))
                {
                    data.CustomerData.CustomerTel = customerTelStr;
                }
            }


            if (context.IsBrowser)
            {
                string fitmentStr = string.Empty;
                if (xiaoquInfos.TrySubString1("装修：", "<", out fitmentStr))
                {//抓到的内容像 ''毛坯' '正常装修'
                    data.FitmentType = fitmentStr;
                }
                string houseOriStr = string.Empty;
                if (xiaoquInfos.TrySubString1("朝向：", "<", out houseOriStr))
                {
                    data.HouseOri = houseOriStr;
                }
                string houseAgeStr = string.Empty;
                if (xiaoquInfos.TrySubString1("建造年代：", "年", out houseAgeStr))
                {
                    // The build year is read up to 年 and converted by ParseHouseYear.
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAgeStr);
                }
                
                // Takes the first div with class propDescValue_p and keeps its HTML, markup
                // included, as Content.
                foreach (var divDesc in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    if(divDesc.CssClass.EqualsString("propDescValue_p"))
                    {
                        data.Content = divDesc.HTML;
                        break;
                    }
                }



                var uls = context.HtmlDocument.GetElementsByTagName("ul");
                if (uls != null)
                {
                    foreach (var ul in uls)
                    {
                        // Only the first ul with class switch_img is used; the loop breaks after
                        // it even if that ul holds no images.
                        if (ul.CssClass.EqualsString("switch_img"))//大图
                        {
                            var imgs = ul.GetElementsByTagName("img");
                            if (imgs != null)
                            {
                                foreach (var img in imgs)
                                {
                                    var houseImage = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                                    // Each image URL is made absolute against the page URL before
                                    // it is added.
                                    houseImage.Image = FFHelper.GetAbsoluteUrl(houseImage.Image, context.PageUrl);
                                    data.AddPictureByHouseImage(houseImage);

                                }
                            }
                            break;
                        }

                    }
                }
            }
        }
    }
}
