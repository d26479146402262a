/*
 * Fills a HouseData from one listing page of a further site, decoded as UTF-8, through the same
 * CollectContext path as the other browser spiders. Most fields are label-delimited cuts from the
 * fwTable block, while title, estate name and contacts are cut from the full HTML. Rent or sale
 * follows the price label found, and a total-price label overrides a rent label. Fitment,
 * orientation, age, facilities and photos are read only for browser-backed contexts. Photos are
 * taken from the parsed HtmlDocument rather than the raw text.
 */
using HouseClient;
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using HtmlElement = Openlab.Utils.Html.HtmlElement;
namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 
    /// 生仁之都
    /// </summary>   
    public class XjfcSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sell and rent requests share one path; the listing type comes from the price label on
        /// the page.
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
            GetData(context, this);
        }


        public static void GetData(CollectContext context, HouseData data)
        {
            string infoString = string.Empty;
            // The fwTable block holds price, area, layout, floor, region and road, as well as the
            // browser-only fields read further down.
            context.Html.TrySubString1("\"fwTable\"", "</table>", out infoString);

            //标题
            string titleString = string.Empty;
            // The title is the text after the first '>' following the fwTit marker, up to the
            // closing div.
            if (context.Html.TrySubString1("\"fwTit\"", "</div>", out titleString))
            {
                if (titleString.TrySubString1(">", "", out titleString))
                {
                    data.Title = titleString;
                }
            }

            //价格
            string priceString = string.Empty;
            if (infoString.TrySubString1("租金：", "</span>", out priceString))
            {
                PerDataExtracter.TryParsePrice(priceString, ref data);
                data.DataType = HouseDataType.RentData;
            }
            // This label is checked after the rent label, so a page carrying both is recorded as a
            // sale, and the total price is parsed last.
            if (infoString.TrySubString1("总价：", "</span>", out priceString))
            {
                PerDataExtracter.TryParsePrice(priceString, ref data);
                data.DataType = HouseDataType.SellData;
            }

            //面积
            string buildAreaString = string.Empty;
            if (infoString.TrySubString1("面积：", "</td>", out buildAreaString))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaString, ref data);
            }

            //户型
            string houseType1String = string.Empty;
            if (infoString.TrySubString1("户型：", "</td>", out houseType1String))
            {
                PerDataExtracter.TryParseHouseType1(houseType1String, ref data);
            }

            //楼层
            string floorString = string.Empty;
            if (infoString.TrySubString1("楼层：", "</td>", out floorString))
            {
                PerDataExtracter.TryParseHouseFloor(floorString, ref data);
            }

            //地址
            string districtString = string.Empty;

            string lianxifangshiString = string.Empty;

            //区域
            if (infoString.TrySubString1("区域：", "</td>", out districtString))
            {
                data.Wymc = districtString.ClearHTML();
            }

            //小区
            if (context.Html.TrySubString1("小区：", "</td>", out lianxifangshiString))
            {
                // The estate label is searched in the full page rather than in fwTable, and the
                // details link text is removed.
                data.AreaName = lianxifangshiString.ClearHtmlAndStrings(new string[] { "(详情)" });
            }

            //地址
            if (infoString.TrySubString1("路段：", "</td>", out lianxifangshiString))
            {
                data.Address = lianxifangshiString.ClearHTML();
            }


            //联系人信息
            string customerDataString = string.Empty;
            // The contact name comes from a centered element in the fwInfo block; the '联系人 :' line
            // is used only when that text is empty after ClearHTML.
            if (context.Html.TrySubString1("\"fwInfo\"", "\"clear\"", out customerDataString))
            {
                string customerString = string.Empty;
                customerDataString.TrySubString1("<center>", "</center>", out customerString);
                customerString = customerString.ClearHTML();

                if (string.IsNullOrEmpty(customerString))   //上面没获取到
                {
                    customerDataString.TrySubString1("联系人 :", "</p>", out customerString);
                }
                data.CustomerData.Customer = customerString;
                customerDataString.TrySubString1("电话 :", "</p>", out customerString);    //电话没电话格式
                data.CustomerData.CustomerTel = customerString.ClearHTML();
            }

            

            if (context.IsBrowser)
            {
                //装修类型
                string fitmentTypeString = string.Empty;
                if (infoString.TrySubString1("装修：", "</td>", out fitmentTypeString))
                {
                    // The word '装修' is removed so that only the fitment level remains.
                    fitmentTypeString = fitmentTypeString.Replace("装修", "");
                    data.FitmentType = fitmentTypeString.ClearHTML();
                }

                //朝向
                string oriString = string.Empty;
                if (infoString.TrySubString1("朝向：", "</td>", out oriString))
                {
                    data.HouseOri = oriString.ClearHTML();
                }

                //年代
                string ageString = string.Empty;
                if (infoString.TrySubString1("年代：", "</td>", out ageString))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(ageString);
                }

              
                //房屋配套设施
                string configString = string.Empty;
                if (infoString.TrySubString1("配套设施：", "</td>", out configString))
                {

                    // Facilities here are comma-separated and are appended to the rent data's list
                    // even for sale listings.
                    data.RentData.HouseHave.AddRange(configString.Split(','));
                }

                                
                //房屋图片
                List<HtmlElement> ddAll = context.HtmlDocument.GetElementsByTagName("div");
                // Every div whose class is exactly 'pd10 tar' contributes its topmost img, and
                // each source is resolved against the page URL.
                foreach (HtmlElement item in ddAll)
                {
                    if (item.CssClass.EqualsString("pd10 tar"))
                    {
                        HtmlElement imgHtmlElement = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(item, "img", ref imgHtmlElement))
                        {

                            HouseImage housePicture = new HouseImage();
                            housePicture.Image = imgHtmlElement.GetAttributeString("src", "").GetAbsoluteUrl(context.PageUrl);
                            data.AddPictureByHouseImage(housePicture);
                        }
                    }
                }
        
            }
        }
    }
}
