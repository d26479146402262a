/*
 * Fills a HouseData record from a listing detail page by cutting the page HTML between fixed text
 * markers. The two GetData overloads split the work. The instance one wraps a WebBrowser in a
 * CollectContext decoded as gb2312 and passes itself as the target. The static one does the
 * parsing, so it can also run on any CollectContext. GetSellData and GetRentData both lead to the
 * same code, and the rent or sale type is taken from the page URL rather than from which override
 * was called. Build year, orientation, remarks and images are read only when context.IsBrowser is
 * set.
 */
using Openlab.Utils;
using System;
using System.Linq;
using System.Text;
using Openlab.Utils.Html;
using System.Web;

namespace HouseClient.WebInfoExtracter.Website
{
    //http://www.feifcw.com/Fyxx/FyxxInfo/FrontSellInfo.aspx?id=109857
    public class FeifcSpiderForBrowser : HouseData
    {
        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }
        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }
        public static void GetData(CollectContext context, HouseData data)
        {
            // A URL containing "rent" marks rent data, and any other URL is treated as sale.
            // String.Contains is case-sensitive here.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.RentData;
            }
            else
            {
                data.DataType = HouseDataType.SellData;
            }
            //因为只有这个站点是提取这个
            string infoHtml = string.Empty;
            // The detail block is first cut with the rent-section heading as start marker, then
            // with the sale-section heading if that fails. Both attempts end at the
            // contact-section heading. Every field lookup below, except the contact ones, searches
            // only inside this block.
            if (!context.Html.TrySubString1("出租房源详情</li>", "交易联系方式</li>", out infoHtml))
            {
                context.Html.TrySubString1("出售房源详情</li>", "交易联系方式</li>", out infoHtml);
            }

            string priceStr = string.Empty;
            // Both price labels are tried with no else, so on a page carrying both the second
            // TryParsePrice call runs last.
            if (infoHtml.TrySubString1("租金：", "</ul>", out priceStr))
            {
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }
            if (infoHtml.TrySubString1("价格：", "</ul>", out priceStr))
            {
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }

            string areaStr = string.Empty;
            if (infoHtml.TrySubString1("面积：", "</ul>", out areaStr))
            {
                PerDataExtracter.TryParseBuildArea(areaStr, ref data);
            }

            string structStr = string.Empty;
            //结构：<span class="red xx16">1室1厅1卫</span>
            if (infoHtml.TrySubString1("结构：", "</ul>", out structStr))
            {
                PerDataExtracter.TryParseHouseType1(structStr, ref data);
            }

            string tmp = string.Empty;
            // Tags are stripped and the remainder must parse whole with int.TryParse. A slice that
            // cleans to "28" sets ProFloor to 28, while text with any extra characters leaves
            // ProFloor unchanged.
            if (infoHtml.TrySubString1("所在楼层：", "楼", out tmp))
            {
                /*某层/总楼层<br/><span class="kong xx16">28</span>层*/
                tmp = tmp.ClearHTML();
                int chout = 0;
                if (int.TryParse(tmp, out chout))
                {
                    data.HouseFloor.ProFloor = chout;
                }
            }
            // Same rule for the total floor count: only a clean integer reaches FloorNum.
            if (infoHtml.TrySubString1("楼层总数：", "层", out tmp))
            {
                tmp = tmp.ClearHTML();
                int chout = 0;
                if (int.TryParse(tmp, out chout))
                {
                    data.HouseFloor.FloorNum = chout;
                }
            }

            string fitment = string.Empty;
            if (infoHtml.TrySubString1("装修程度：", "</ul>", out fitment))
            {
                data.FitmentType = fitment.ClearHTML();
            }

            string tryHouseCommAndAddress = string.Empty;
            string commName = string.Empty;
            // Wymc gets the same fixed value for every listing parsed here, set before the
            // community and address lookups.
            data.Wymc = "肥城";

            // The community name is the text between the "方位：" label and the "小区地段" label that
            // follows it.
            if (infoHtml.TrySubString1("方位：", "小区地段", out commName))
            {
                data.CommName = commName.ClearHTML();
            }
            if (infoHtml.TrySubString1("地段：", "</ul>", out tryHouseCommAndAddress))
            {
                data.Address = tryHouseCommAndAddress.ClearHTML();
            }

            string customer = string.Empty;
            // The contact section is cut from the full page, not from infoHtml, because it starts
            // at the very heading that ends the detail block.
            FFHelper.TrySubString1(context.Html, "交易联系方式</li>", "在线留言咨询</li>", out customer);
            string customerAndPhone = string.Empty;
            // The contact person slice ends at the phone label, so the name and the number come
            // from neighbouring slices of the same section.
            if (customer.TrySubString1("人：", "手机号码", out customerAndPhone))
            {
                data.CustomerData.Customer = customerAndPhone.ClearHTML();
            }
            if (customer.TrySubString1("手机号码：", "</ul>", out customerAndPhone))
            {
                data.CustomerData.CustomerTel = customerAndPhone.ClearHTML();
            }
            // The title is built from the address and fitment text found above. When neither was
            // found and both are empty or null, the title is a single space.
            data.Title = data.Address + " " + data.FitmentType;
            if (context.IsBrowser)
            {
                string year = string.Empty;
                if (infoHtml.TrySubString1("年份：", "每", out year))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(year);
                }

                string tryToward = string.Empty;
                // Orientation normally ends at the "土地" label. Only when that cut fails is "付款"
                // tried as the end marker.
                if (infoHtml.TrySubString1("朝向：", "土地", out tryToward))
                {
                    data.HouseOri = tryToward.ClearHTML();
                }
                else if (infoHtml.TrySubString1("朝向：", "付款", out tryToward))
                {
                    data.HouseOri = tryToward.ClearHTML();
                }

                //备注：<ul class="jh09" id="ctl00_ContentPlaceHolder2_bz" style="width:705px">
                string descStr = string.Empty;
                if (infoHtml.TrySubString1("备注说明：", "</ul>", out descStr))
                {
                    data.Content = descStr.ClearHTML();
                }

                //图片<div class="mainp" id="imgphoto1">
                HtmlElement imgDiv11 = null;
                // Image links sit in the first div whose class contains "mainp". Each anchor's
                // onclick attribute holds the image path between single quotes.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,TryGetHEByTagEnum.CSSClassContains, "div","mainp", ref imgDiv11))
                {
                    foreach (HtmlElement up in imgDiv11.GetElementsByTagName("a"))
                    {
                        HouseImage houseImg = new HouseImage();
                        houseImg.Image = up.GetAttributeString("onclick", "");
                        // The text between the first pair of single quotes becomes the path, which
                        // is then made absolute against the page URL.
                        houseImg.Image.TrySubString1("'", "'", out houseImg.Image);
                        houseImg.Image = FFHelper.GetAbsoluteUrl(houseImg.Image, context.PageUrl);
                        data.AddPictureByHouseImage(houseImg);
                    }
                }
            }
        }
    }
}
