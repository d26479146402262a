/*
 * Parses a house listing page into HouseData. The target can be the spider object itself, reached
 * through a browser, or any HouseData the static GetData is given. The listing kind comes from the
 * page URL, the title from the page title, and the other fields from label markers inside one
 * block of the HTML. Area and room count are both taken from the layout line. The description and
 * pictures are read only for a live browser context.
 */
using System;
using System.Text;
using Openlab.Utils.Html;
using System.Windows.Forms;
using HtmlElement = Openlab.Utils.Html.HtmlElement;
namespace HouseClient.WebInfoExtracter.Website
{
    public class NtxxSpiderForBrowser : HouseData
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
            // This site is decoded as GB2312 rather than UTF-8.
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // URLs containing "zufang" are treated as rentals; every other URL counts as a sale.
            if (context.PageUrl.Contains("zufang"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            {
                #region title
                string titleStr = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "<title>", "</title>", out titleStr))
                {
                    // The title keeps only the part before the "-" separator, found by
                    // TrySubString2, and is trimmed.
                    if (FFHelper.TrySubString2(titleStr, "", "-", out titleStr))
                    {
                        data.Title = titleStr.Trim();
                    }
                }
                #endregion
            }
            string dataHtml = string.Empty;
            // The data block starts at the "suUl" marker and ends at "float_old". If that end
            // marker is absent, it ends at "desMenu" instead.
            if (!FFHelper.TrySubString1(context.Html, @"""suUl""", "float_old", out dataHtml))
            {
                FFHelper.TrySubString1(context.Html, @"""suUl""", "desMenu", out dataHtml);
            }
            {
                #region price
                string priceHtml = string.Empty;
                // The short price label is tried first, and the longer "价格：" label only when it is
                // absent.
                if (FFHelper.TrySubString1(dataHtml, "价：", "</span>", out priceHtml))
                {
                    PerDataExtracter.TryParsePrice(priceHtml, ref data);
                }
                else if (FFHelper.TrySubString1(dataHtml, "价格：", "</span>", out priceHtml))
                {
                    PerDataExtracter.TryParsePrice(priceHtml, ref data);
                }
                #endregion
            }
            {
                #region area
                string areaHtml = string.Empty;
                // Area and layout share one line, so the area is the last integer before the
                // square-metre sign. For example, "3居 120㎡" gives 120.
                if (FFHelper.TrySubString1(dataHtml, "户型：", "㎡", out areaHtml))
                {
                    data.BuildArea = FFHelper.SubLastIntFromString(areaHtml);
                }
                #endregion
            }
            {
                #region type
                string typeHtml = string.Empty;
                // The room count is the text before the "居" suffix. The colloquial "两" is replaced
                // by "二" so that ParseToLowerInt sees the standard numeral for two.
                if (FFHelper.TrySubString1(dataHtml, "户型：", "居", out typeHtml))
                {
                    typeHtml = FFHelper.ClearHTML(typeHtml);
                    typeHtml = typeHtml.Replace("两", "二");
                    data.HouseType.RoomCount = FFHelper.ParseToLowerInt(typeHtml);
                }
                #endregion
            }
            {
                #region floor
                string floorHtml = string.Empty;
                if (FFHelper.TrySubString1(dataHtml, "楼层：", "层", out floorHtml))
                {
                    // The floor text runs from the floor label up to the first "层" character.
                    PerDataExtracter.TryParseHouseFloor(floorHtml, ref data);
                }
                #endregion
            }
            {
                #region address
                string areaHtml = string.Empty;
                // The address label is tried first, and the region label is the fallback when it
                // is absent.
                if (!FFHelper.TrySubString1(dataHtml, "地址：", "</li>", out areaHtml))
                {
                    FFHelper.TrySubString1(dataHtml, "区域：", "</li>", out areaHtml);
                }
                if (!string.IsNullOrEmpty(areaHtml))
                {
                    areaHtml = FFHelper.ClearHTML(areaHtml);

                    // The location is split on '-': the first part is Wymc and the second is
                    // AreaName. Any later parts are ignored.
                    string[] strs = areaHtml.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strs.Length > 0)
                    {
                        data.Wymc = strs[0];
                    }
                    if (strs.Length > 1)
                    {
                        data.AreaName = strs[1];
                    }
                }
                #endregion
            }
            {
                #region info
                string telStr = string.Empty;
                // The phone number is cut before any "(" so that trailing notes are dropped.
                if (FFHelper.TrySubString1(dataHtml, "联系方式：", "</li>", out telStr))
                {
                    telStr = FFHelper.ClearHTML(telStr);
                    if (telStr.Contains("("))
                    {
                        FFHelper.TrySubString1(telStr, "", "(", out telStr);
                    }
                    data.CustomerData.CustomerTel = telStr;
                }
                // The contact name follows the label ending in "人：", up to the end of the list
                // item.
                if (FFHelper.TrySubString1(dataHtml, "人：", "</li>", out telStr))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(telStr);
                }
                #endregion info
            }
            if (context.IsBrowser)
            {
                #region 排除采集活动的特殊情况
                {
                    #region other
                    HtmlElement contentElem = null;
                    if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Id, "div", "content", ref contentElem))
                    {
                        foreach (HtmlElement e in contentElem.GetElementsByTagName("div"))
                        {
                            // The description is the first div under #content whose style
                            // attribute equals "padding-left:14px;". The loop stops at that first
                            // match.
                            if (FFHelper.EqualsString(e.GetAttributeString("style", ""), "padding-left:14px;"))
                            {
                                data.Content = e.HTML;
                                break;
                            }
                        }
                    }
                    #endregion
                }
                {
                    #region pic
                    HtmlElement picElem = null;
                    // The picture container is matched by an id that contains "tsImgCon", not one
                    // equal to it.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ContainsId, "div", "tsImgCon", ref picElem))
                    {
                        foreach (HtmlElement e in picElem.GetElementsByTagName("img"))
                        {
                            var houseImage = PerDataExtracter.ParseHouseImageByImageHtmlElement(e);
                            data.AddPictureByHouseImage(houseImage);
                        }
                    }
                    #endregion
                }
                #endregion
            }
        }
    }
}
