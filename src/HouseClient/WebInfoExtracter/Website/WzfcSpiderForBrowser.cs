/*
 * Parses a listing page into HouseData: into the object itself through the browser overrides, or
 * into any HouseData through the static GetData. Most fields are cut by label from one block of
 * the page. DataType follows whichever price label is present, and the title is copied from the
 * property name. When the context reports a browser, age and orientation are read too, and
 * fitment, facilities, description and photos are read through the HtmlDocument from form controls
 * and elements found by id or class.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 温州新房网
    /// http://www.wzfc.com
    /// http://www.wzfc.com/Pages/Mobile/HouseizeMobile.aspx?ps=20:50:19:9649:17930:17931:0:::::0::::::
    /// http://www.wzfc.com/Pages/Mobile/HouseDetailmobile.aspx?ps=20:50:19:9649:17930:17931:0:0:0::0:::1:::0
    /// </summary>
    public class WzfcSpiderForBrowser : HouseData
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
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            #region 先取出房源信息区域，从那里开始取数据是安全的
            string topNavHtml = String.Empty;
            // The block runs from the column class marker to the 周边配套: label, so fields after that
            // label are not searched.
            FFHelper.TrySubString1(context.Html, @"""column2 c24_14 alpha omega""", "周边配套:", out topNavHtml);
            #endregion

            #region 3. 价格
            string priceStr = string.Empty;
            // "金：" matches any label ending that way, such as 租金：. The 售价： label is tested next,
            // and if both exist it sets the final price and type.
            if (FFHelper.TrySubString1(topNavHtml, "金：", "元", out priceStr))
            {
                PerDataExtracter.TryParsePrice(priceStr, ref data);
                data.DataType = HouseDataType.Rent;
            }
            if(FFHelper.TrySubString1(topNavHtml, "售价：", "万", out priceStr))
            {
                PerDataExtracter.TryParsePrice(priceStr, ref data);
                data.DataType = HouseDataType.Sell;
            }
            #endregion

            #region 3. 建筑面积
            string buildAreaStr = string.Empty;
            // The area is cut before ㎡.
            if (FFHelper.TrySubString1(topNavHtml, "面积：", "㎡", out buildAreaStr))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaStr, ref data);
            }
            #endregion

            #region 5. 户型
            string houseTypeStr = string.Empty;
            if (FFHelper.TrySubString1(topNavHtml, "户型", 5, "</td>", out houseTypeStr))
            {
                PerDataExtracter.TryParseHouseType1(houseTypeStr, ref data);
            }
            #endregion

            #region 8. 楼层
            string localInfoStr = string.Empty;
            if (FFHelper.TrySubString1(topNavHtml, "楼层：", 5, "</td>", out localInfoStr))
            {
                PerDataExtracter.TryParseHouseFloor(localInfoStr, ref data);
            }
            #endregion

            #region 9. 小区，地址
            string str = String.Empty;

            if (FFHelper.TrySubString1(topNavHtml, "区域：", 5, "</td>", out str))
            {
                data.Wymc = FFHelper.ClearHTML(str);
            }

            if (FFHelper.TrySubString1(topNavHtml, "物业名称：", 5, "</td>", out str))
            {
                data.AreaName = FFHelper.ClearHTML(str);
            }
            if (FFHelper.TrySubString1(topNavHtml, "地址：", 5, "</td>", out str))
            {
                data.Address = FFHelper.ClearHTML(str);
            }
            // Title is set from AreaName even when no 物业名称： label was found, in which case it
            // takes whatever AreaName already held.
            data.Title = data.AreaName;
            #endregion

            #region 消息人

            string str1 = string.Empty;
            // The phone is the text from the first '>' after the "HouseDetailmobile" marker up to
            // the first "<a". The contact name is the text inside that link.
            if (FFHelper.TrySubString1(context.Html, @"""HouseDetailmobile""", "</div>", out str1))
            {
                string str2 = string.Empty;
                if (FFHelper.TrySubString1(str1, ">", "<a", out str2))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(str2);
                }

                if (FFHelper.TrySubString3(str1, "<a", "</a>", out str2))
                {
                    if (FFHelper.TrySubString3(str2, ">", "", out str2))
                    {
                        data.CustomerData.Customer = FFHelper.ClearHTML(str2);
                    }
                }
            }

            #endregion

            #region 第二部分，取更详细信息
            if (context.IsBrowser)
            {
                #region 12. 房龄
                string houseAgeStr = string.Empty;
                if (FFHelper.TrySubString1(topNavHtml, "年代：", 5, "</td>", out houseAgeStr))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAgeStr);
                }
                #endregion

                #region 16. 朝向
                string houseOriStr = string.Empty;
                if (FFHelper.TrySubString1(topNavHtml, "朝向：", 5, "</td>", out houseOriStr))
                {
                    data.HouseOri = FFHelper.ClearHTML(houseOriStr);
                }
                #endregion

                #region 17. 装修情况/配Y设施
                // Fitment is the Text of the first checked input in the radio list. If none is
                // checked, FitmentType keeps its old value.
                HtmlElement mEImgs = context.HtmlDocument.GetElementById("ctl00_Main_RadioButtonList1");
                //装修情况
                List<HtmlElement> inputs = mEImgs.GetElementsByTagName("input");
                foreach (HtmlElement ie in inputs)
                {
                    if (FFHelper.EqualsString(ie.GetAttributeString("checked", ""), "checked"))
                    {
                        data.FitmentType = ie.Text;
                        break;
                    }
                }
                //配Y设施
                HtmlElement configureImgs = context.HtmlDocument.GetElementById("ctl00_Main_CheckBoxList1");
                List<HtmlElement> checkedItem = configureImgs.GetElementsByTagName("input");
                List<HtmlElement> checkedText = configureImgs.GetElementsByTagName("label");
                // For each checked checkbox, every label whose for attribute equals the checkbox
                // Id adds its text. A checkbox with two such labels therefore adds two entries.
                for (int i = 0; i < checkedItem.Count; ++i)
                {
                    if (FFHelper.EqualsString(checkedItem[i].GetAttributeString("checked", ""), "checked"))
                    {
                        for (int j = 0; j < checkedText.Count; ++j)
                        {
                            if (FFHelper.EqualsString(checkedText[j].GetAttributeString("for", ""), checkedItem[i].Id))
                            {
                                data.RentData.HouseHave.Add(checkedText[j].Text);
                            }
                        }
                    }
                }


                #endregion

                #region 18. 房屋描述
                HtmlElement mEDivs = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ById, "div", @"TextBlock", ref mEDivs))
                {
                    // The description is the plain text of the "TextBlock" div, not its HTML.
                    data.Content = mEDivs.Text;
                }
                #endregion

                #region 24. 房屋照片
                HtmlElement imgDIV = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "column2 c24_2 alpha omega", ref imgDIV))
                {
                    List<HtmlElement> imgs = imgDIV.GetElementsByTagName("img");
                    foreach (HtmlElement img in imgs)
                    {
                        HouseImage houseImage = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                        // Image paths are made absolute against the page URL, so a relative src
                        // resolves relative to the listing page.
                        houseImage.Image = FFHelper.GetAbsoluteUrl(houseImage.Image, context.PageUrl);
                        data.AddPictureByHouseImage(houseImage);
                    }
                }
                #endregion

            }
            #endregion
        }
    }



}
