/*
 * Fills a HouseData from one listing page. The two browser overrides wrap the WebBrowser in a
 * UTF-8 CollectContext and pass it, with the object itself, to the static GetData, which can also
 * be called with any context and HouseData. GetData sets the data type from the page URL, cuts one
 * block out of the page HTML between two class markers, and reads each field by cutting text
 * between a label and an end marker, either in that block or in the whole page. A field whose
 * markers are not found keeps its old value. Fitment, age, orientation, description and photos are
 * read only when the context reports a browser; the description and photos are looked up through
 * its HtmlDocument.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 开福房产
    /// http://www.kfw001.com 
    /// </summary>
    public class Kfw001SpiderForBrowser : HouseData
    {
        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            // Sell and rent pages share one parser, and GetData picks the type itself from the
            // URL.
            GetData(browser);
        }

        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            // The page text is decoded as UTF-8 before parsing, so the Chinese labels below can
            // match.
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // Any URL containing "rent" is treated as a rental, and every other URL as a sale.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            #region 先取出房源信息区域，从那里开始取数据是安全的
            string topNavHtml = String.Empty;
            // The return value is ignored, so later lookups in topNavHtml depend on what
            // TrySubString1 leaves there when a marker is missing. The block ends at the "fyms"
            // marker, so label searches do not run into the description that follows it.
            FFHelper.TrySubString1(context.Html, @"""textarea fr""",@"""fyms""", out topNavHtml);
            #endregion

            #region 1. title
            string title = string.Empty;
            // Two title class names are tried in order. The cut ends at the first '<', so it still
            // holds the rest of the opening tag, and the next step keeps only the text after its
            // '>'.
            if (FFHelper.TrySubString1(topNavHtml, @"""f20 fea5504 fl title""", "<", out title)
                || FFHelper.TrySubString1(topNavHtml, @"""f20 fea5504 fl s1""", "<", out title)
                )
            {
                if (FFHelper.TrySubString1(title, ">", "", out title))
                {
                    data.Title = title;
                }
            }
            #endregion

            #region 3. 价格
            string priceStr = string.Empty;
            // A sale price follows 总价： and a rent follows 租金：. Both go through the same parser,
            // and if neither label is found, Price keeps its old value.
            if (FFHelper.TrySubString1(topNavHtml, "总价：", "</span>", out priceStr))
            {
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }
            else if (FFHelper.TrySubString1(topNavHtml, "租金：", "</span>", out priceStr))
            {
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }
            else
            {
                //error
            }
            #endregion

            #region 3. 建筑面积
            string buildAreaStr = string.Empty;
            // The area is cut at the first 'm', so "面积：89m2" gives "89".
            if (FFHelper.TrySubString1(topNavHtml, "面积：", "m", out buildAreaStr))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaStr, ref data);
            }
            #endregion

            #region 5. 户型
            string houseTypeStr = string.Empty;
            // Rent pages close the house-type value with </span> and sale pages with </li>, so the
            // end marker depends on the type set above.
            if (data.DataType == HouseDataType.Rent)
            {
                if (FFHelper.TrySubString1(topNavHtml, "户型：", "</span>", out houseTypeStr))
                {
                    PerDataExtracter.TryParseHouseType1(houseTypeStr, ref data);
                }
            }
            else
            {
                if (FFHelper.TrySubString1(topNavHtml, "户型：", "</li>", out houseTypeStr))
                {
                    PerDataExtracter.TryParseHouseType1(houseTypeStr, ref data);
                }
            }
            #endregion

            #region 8. 楼层
            string localInfoStr = string.Empty;
            // The floor is cut at the first 'F', so "楼层：5/18F" passes "5/18" to
            // TryParseHouseFloor.
            if (FFHelper.TrySubString1(topNavHtml, "楼层：", "F", out localInfoStr))
            {
                PerDataExtracter.TryParseHouseFloor(localInfoStr, ref data);
            }
            #endregion

            #region 9. 小区，地址
            string str = String.Empty;
            if (FFHelper.TrySubString1(context.Html, "当前位置：", "</div>", out str))
            {
                // Breadcrumb separators become '-' before splitting. For example, "A &gt; B &gt; C
                // &gt; D" gives D at index 3. A crumb that itself contains '-' shifts the later
                // items.
                str = str.Replace(" &gt;", "-");
                str = FFHelper.ClearHTML(str);
                string[] areaInfo = str.Split('-');
                // With four or fewer breadcrumb items, Wymc keeps its old value.
                if (areaInfo.Length > 3)
                {
                    data.Wymc = areaInfo[3];
                }
            }

            // str is reused, and each lookup overwrites it. Only a lookup that succeeds assigns
            // its field.
            if (FFHelper.TrySubString1(topNavHtml, "小区名称：", "</span>", out str))
            {
                data.AreaName = FFHelper.ClearHTML(str);
            }
            if (FFHelper.TrySubString1(topNavHtml, "地址：", "</span>", out str))
            {
                data.Address = FFHelper.ClearHTML(str);
            }
            #endregion

            #region 消息人
            string customer = string.Empty;
            // The contact name is searched in the whole page after the "k" class marker. The
            // second cut drops the opening tag up to its '>'.
            if (FFHelper.TrySubString1(context.Html, @"""k""", "</b>", out customer))
            {
                if (FFHelper.TrySubString1(customer, ">", "", out customer))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                }
            }
            #endregion

            #region 消息联系方式
            string customerTel = string.Empty;
            // The phone is the text after 电话： inside the "mt" block, up to that block's </dd>.
            if (FFHelper.TrySubString1(context.Html, @"""mt""", "</dd>", out customerTel))
            {
                if (FFHelper.TrySubString1(customerTel, "电话：", "", out customerTel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel); ;
                }
            }
            #endregion

            #region 第二部分，取更详细信息
            if (context.IsBrowser)
            {
                #region 11. 装修情况
                string fitmentTypeStr = string.Empty;
                if (FFHelper.TrySubString1(topNavHtml, "装修：", "</span>", out fitmentTypeStr))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentTypeStr);
                }
                #endregion

                #region 12. 房龄
                string houseAgeStr = string.Empty;
                // Only the text before 年 is passed to ParseHouseYear.
                if (FFHelper.TrySubString1(topNavHtml, "建筑年代：", "年", out houseAgeStr))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAgeStr);
                }
                #endregion

                #region 16. 朝向
                //朝向：东南&nbsp;&nbsp;小区风格：钢混
                string houseOriStr = string.Empty;
                if (data.DataType == HouseDataType.Rent)
                {
                    // On rent pages orientation is followed by &nbsp; and another field (see the
                    // sample above), so it is cut at '&'.
                    if (FFHelper.TrySubString1(topNavHtml, "朝向：", "&", out houseOriStr))
                    {
                        data.HouseOri = FFHelper.ClearHTML(houseOriStr);
                    }
                }
                else
                {
                    if (FFHelper.TrySubString1(topNavHtml, "朝向：", "</span>", out houseOriStr))
                    {
                        data.HouseOri = FFHelper.ClearHTML(houseOriStr);
                    }
                }
                #endregion

                #region 17. 房屋描述
                HtmlElement div = null;
                // The description is the HTML of the "fyms" div, passed to ClearStrings together
                // with the 房源描述 heading text.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ById, "div", @"fyms", ref div))
                {
                    data.Content = FFHelper.ClearStrings(div.HTML ,"房源描述");
                }
                #endregion

                #region 24. 房屋照片
                HtmlElement imagediv = null;
                // The "fytp_list" div is tried first; "fyms" is used only when there is no
                // "fytp_list" div.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ById, "div", @"fytp_list", ref imagediv)
                    || OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ById, "div", @"fyms", ref imagediv)
                    )
                {
                    // Each img inside the div adds one picture. An img without a src attribute
                    // adds an empty Image string.
                    List<HtmlElement> elements = imagediv.GetElementsByTagName("img");
                    foreach (HtmlElement element in elements)
                    {
                        HouseImage houseImage = new HouseImage();
                        houseImage.Image = element.GetAttributeString("src", "");
                        data.AddPictureByHouseImage(houseImage);
                    }
                }
                #endregion
            }
            #endregion
        }
    }
}
