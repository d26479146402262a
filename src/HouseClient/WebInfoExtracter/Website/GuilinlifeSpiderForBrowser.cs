/*
 * Fills a HouseData from one listing page. Both the rent and sell entry points build a gb2312
 * CollectContext from the WebBrowser and pass this instance to the static GetData. Any caller that
 * holds a CollectContext can use that method to fill another HouseData. GetData cuts labelled
 * slices out of the page text with FFHelper.TrySubString1 and hands them to PerDataExtracter
 * parsers or assigns them straight to fields. The "itemInfo" block supplies price, area, layout,
 * community and address, and the "wrapers" block supplies the contact. Age, fitment, orientation,
 * description and pictures are read only when context.IsBrowser is true.
 */
using System;
using System.Text;
using System.Windows.Forms;
using HouseClient.WebInfoExtracter;
using HouseClient;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Inherits HouseData, so the object being scraped into is itself the record that the browser
    /// entry points fill.
    /// </summary>
    public class GuilinlifeSpiderForBrowser : HouseData
    {
        public override void GetRentData(WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetSellData(WebBrowser browser)
        {
            GetData(browser);
        }

        /// <summary>
        /// The context is built with the gb2312 encoding, and every label searched for below is
        /// matched against that context's text.
        /// </summary>
        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        /// <summary>
        /// Each field is set only when its labels are found, so a page that lacks a label leaves
        /// that field at whatever value data already held.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            #region 描述信息
            string descInfoHtml = string.Empty;
            // The breadcrumb decides the listing type: any "出租" inside it marks a rental and
            // anything else counts as a sale. When no breadcrumb is found, DataType is not
            // assigned at all.
            if (FFHelper.TrySubString1(context.Html, @"""crumb""", "</div>", out descInfoHtml))
            {
                if (FFHelper.ContainsString(descInfoHtml, "出租"))
                {
                    data.DataType = HouseDataType.Rent;
                }
                else
                {
                    data.DataType = HouseDataType.Sell;
                }
            }
            #endregion

            #region 房源标题
            {
                string titleHtml = string.Empty;
                // The title is the text after the "</em>" that follows the "contentL" marker, with
                // tags stripped.
                if(FFHelper.TrySubString1(context.Html, @"""contentL""", "<a", out titleHtml))
                {
                    if (FFHelper.TrySubString1(titleHtml, @"</em>", "", out titleHtml))
                    {
                        data.Title = FFHelper.ClearHTML(titleHtml);
                    }
                }
            }

            #endregion

            #region 价格、面积、户型、楼层、小区、门牌号  
            string infoHtml = string.Empty;
            // The result is not checked; every lookup below that searches infoHtml depends on this
            // slice.
            FFHelper.TrySubString1(context.Html, @"""itemInfo""", "</div>", out infoHtml);
            
            //解析主要价格
            {
                string targetHtml = string.Empty;
                // Both price labels are tried and each match goes to TryParsePrice, so when both
                // appear the second parse is applied last.
                if (FFHelper.TrySubString1(infoHtml, @"金：", "</em>", out targetHtml))
                {
                    PerDataExtracter.TryParsePrice(targetHtml, ref data);
                }

                if (FFHelper.TrySubString1(infoHtml, @"价：", "</em>", out targetHtml))
                {
                    PerDataExtracter.TryParsePrice(targetHtml, ref data);
                }
            }
            //解析面积
            {
                string targetHtml = string.Empty;
                if (FFHelper.TrySubString1(infoHtml, @"积：", "</dd>", out targetHtml))
                {
                    PerDataExtracter.TryParseBuildArea(targetHtml, ref data);
                }
            }
            //解析户型
            {
                string targetHtml = string.Empty;
                if (FFHelper.TrySubString1(infoHtml, @"况：", "</dd>", out targetHtml))
                {
                    // The number of space-separated parts decides what is parsed. One part is used
                    // as is, and two parts use the second, so "A B" gives B. With three or more
                    // parts, targetHtml stays the raw slice with its tags, and that is what
                    // TryParseHouseType1 receives.
                    string[] strList = targetHtml.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strList.Length == 1)
                    {
                        targetHtml = FFHelper.ClearHTML(strList[0]);
                    }
                    else if (strList.Length == 2)
                    {
                        targetHtml = FFHelper.ClearHTML(strList[1]);
                    }
                    PerDataExtracter.TryParseHouseType1(targetHtml, ref data);
                }
                // Same split rule for a second label; when both labels match, this parse runs
                // after the first one.
                if (FFHelper.TrySubString1(infoHtml, @"型：", "</dd>", out targetHtml))
                {
                    string[] strList = targetHtml.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strList.Length == 1)
                    {
                        targetHtml = FFHelper.ClearHTML(strList[0]);
                    }
                    else if (strList.Length == 2)
                    {
                        targetHtml = FFHelper.ClearHTML(strList[1]);
                    }
                    PerDataExtracter.TryParseHouseType1(targetHtml, ref data);
                }
            }

            //解析房源楼层
            {
                string targetHtml = string.Empty;
                // The floor is searched over the whole page rather than the itemInfo slice, and
                // every "F" is removed before TryParseHouseFloor sees the text.
                if (FFHelper.TrySubString1(context.Html, @"层：", "</dd>", out targetHtml))
                {
                    targetHtml = FFHelper.ClearStrings(targetHtml, "F");
                    PerDataExtracter.TryParseHouseFloor(targetHtml, ref data);
                }
            }

            //解析小区
            {
                string xiaoQuHtml = string.Empty;
                string areaHtml = string.Empty;
                string addressHtml = string.Empty;
                if (FFHelper.TrySubString1(infoHtml, "小区：", "</dd>", out xiaoQuHtml))
                {
                    // Non-breaking spaces separate the community from its area, so they become
                    // split points: "A&nbsp;B" gives Wymc A and AreaName B.
                    xiaoQuHtml = xiaoQuHtml.Replace("&nbsp;", ";");
                    xiaoQuHtml = FFHelper.ClearHTML(xiaoQuHtml);


                    // Empty pieces are dropped, so "A&nbsp;&nbsp;B" still gives two parts; a third
                    // or later part is ignored.
                    string[] strMhList = xiaoQuHtml.Split(new char[] { ';' },StringSplitOptions.RemoveEmptyEntries);
                    if (strMhList.Length > 0)
                    {
                        data.Wymc = strMhList[0];
                    }
                    if (strMhList.Length > 1)
                    {
                        data.AreaName = strMhList[1];
                    }
                }
                // The address reuses xiaoQuHtml as scratch and is read from its own label whether
                // or not the community lookup matched.
                if (FFHelper.TrySubString1(infoHtml, @"址：", "</dd>", out xiaoQuHtml))
                {
                    data.Address = FFHelper.ClearHTML(xiaoQuHtml);
                }
            }
            #endregion

            #region 经纪人信息
            string jingjirenPhoneHtml = string.Empty;
            // Contact details come from the "wrapers" block; as with itemInfo, the result is not
            // checked.
            FFHelper.TrySubString1(context.Html, @"""wrapers""", "</div>", out jingjirenPhoneHtml);

            //联系人
            {
                string jingjirenValue = string.Empty;
                if (FFHelper.TrySubString1(jingjirenPhoneHtml, @"联系人：", "</dd>", out jingjirenValue))
                {
                    // Only the text inside the first parentheses after the label is kept as the
                    // contact name; a label with no parentheses leaves Customer unset.
                    if (FFHelper.TrySubString1(jingjirenValue, @"(", ")", out jingjirenValue))
                    {
                        data.CustomerData.Customer = jingjirenValue;
                    }
                }
            }

            //联系电话
            {
                string tmp = string.Empty;
                if (FFHelper.TrySubString1(jingjirenPhoneHtml, @"电话：", "</dd>", out tmp))
                {
                    // The phone may be an image. If the cell contains "src", the quoted URL after
                    // it is made absolute against the page URL and stored as CustomerTelImgUrl.
                    // Otherwise the cell's text without tags becomes CustomerTel.
                    if (tmp.Contains("src"))
                    {
                        if (FFHelper.TrySubString1(tmp, @"src=""", @"""", out tmp))
                        {
                            data.CustomerData.CustomerTelImgUrl = FFHelper.GetAbsoluteUrl(tmp, context.PageUrl);
                        }
                    }
                    else
                    {
                        data.CustomerData.CustomerTel = FFHelper.ClearHTML(tmp);
                    }
                }
            }
            #endregion

            // The fields below use the parsed HtmlDocument as well as the text, and are gathered
            // only when context.IsBrowser is true.
            if (context.IsBrowser)
            {
                {//年代
                    string valueHtml = string.Empty;
                    if (FFHelper.TrySubString1(infoHtml, @"龄：", @"</dd>", out valueHtml))
                    {
                        data.HouseAge = PerDataExtracter.ParseHouseYear(valueHtml);
                    }
                }

                {//装修情况/朝向
                    string valueHtml = string.Empty;
                    // Like the floor, this cell is read from the whole page instead of the
                    // itemInfo slice.
                    if (FFHelper.TrySubString1(context.Html, @"朝向：", @"</dd>", out valueHtml))
                    {
                        // Fitment and orientation share a cell split by "&nbsp;"; a single part
                        // counts as orientation only if it names a compass direction.
                        valueHtml = valueHtml.Replace(@"&nbsp;", "-");
                        valueHtml = FFHelper.ClearHTML(valueHtml);

                        string[] strList = valueHtml.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);

                        // A single part containing 东, 南, 西 or 北 becomes HouseOri, and any other
                        // single part becomes FitmentType. Two parts map to FitmentType then
                        // HouseOri, and three or more parts set neither.
                        if (strList.Length == 1)
                        {
                            if (strList[0].Contains("东") || strList[0].Contains("南")
                                || strList[0].Contains("西")|| strList[0].Contains("北"))
                            {
                                data.HouseOri = strList[0];
                            }
                            else
                            {
                                data.FitmentType = strList[0];
                            }
                        }
                        else if (strList.Length == 2)
                        {
                            data.FitmentType = strList[0];
                            data.HouseOri = strList[1];
                        }
                    }
                }

                {//房源描述
                    HtmlElement tmpHE = null;
                    // The first div with CSS class "active" holds the description; its Text, not
                    // its markup, becomes Content.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByCssClass,
                        "div", "active", ref tmpHE))
                    {
                        data.Content = tmpHE.Text;

                        foreach (HtmlElement img in tmpHE.GetElementsByTagName("img"))
                        {
                            HouseImage hi = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                            // Only images whose URL contains "guilinlife" are added; every other
                            // picture inside the description is skipped.
                            if (FFHelper.ContainsString(hi.Image, "guilinlife"))
                            {
                                data.AddPictureByHouseImage(hi);
                            }
                        }
                    }
                }
            }

        }

    }
}
