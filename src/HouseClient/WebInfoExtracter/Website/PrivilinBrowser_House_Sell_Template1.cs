/*
 * Fills a HouseData from a sale-listing detail page by slicing the page HTML with marker pairs
 * given to FFHelper.TrySubString1. The slices go either to PerDataExtracter parsers or straight
 * into fields. It reads, in order, the title, a price block with a nested house block, an agent
 * card and a phone-image fallback. It then reads extras that depend on IsBrowser, a description
 * div and the pictures. Each field is written only when its markers are found, so a missing marker
 * leaves whatever the caller had already set.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils.Html;
namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 预览器采集，房天下楼盘模板
    /// </summary>
    public class PrivilinBrowser_House_Sell_Template1
    {
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            string h = context.Html;
            string tmp = string.Empty;
            if (FFHelper.TrySubString1(h, "\"title flc\"", "</h1>", out tmp))
            {
                if (FFHelper.TrySubString1(tmp, ">", "", out tmp))
                {
                    //标题
                    data.Title = FFHelper.ClearHTML(tmp);
                }
            }
            string jgStr = string.Empty;
            // jgStr is the price block ending at '</dl>'. Price and area are searched only inside
            // it, and the IsBrowser block later reuses it for age, orientation and fitment.
            if (FFHelper.TrySubString1(h, "\"price\"", "</dl>", out jgStr))
            {
                //价格
                string tmp1 = string.Empty;
                if (FFHelper.TrySubString1(jgStr, "价：", "万", out tmp1))
                {
                    PerDataExtracter.TryParsePrice(tmp1, ref data);
                }

                //面积
                string tmp2 = string.Empty;
                if (FFHelper.TrySubString1(jgStr, "面积：", "平", out tmp2))
                {
                    PerDataExtracter.TryParseBuildArea(tmp2, ref data);
                }

                string xqStr = string.Empty;
                // The house block is looked up only when the price block was found, so a page
                // without it also yields no layout, floor, names, area name or address.
                if (FFHelper.TrySubString1(h, "\"house\"", "</dl>", out xqStr))
                {
                    //户型
                    string tmp3 = string.Empty;
                    if (FFHelper.TrySubString1(xqStr, "型：", "</dt>", out tmp3))
                    {
                        PerDataExtracter.TryParseHouseType2(tmp3, ref data);
                    }

                    //楼层
                    string tmp4 = string.Empty;
                    if (FFHelper.TrySubString1(xqStr, "层：", "</dd>", out tmp4))
                    {
                        PerDataExtracter.TryParseHouseFloor(tmp4, ref data);
                    }

                    //楼盘名,小区名
                    string tmp5 = string.Empty;
                    if (FFHelper.TrySubString1(xqStr, "楼盘名称：", "</dt>", out tmp5))
                    {
                        if (FFHelper.TrySubString1(tmp5, "(", ")", out tmp5))
                        {
                            // Each '</a>' becomes ';' before ClearHTML runs, so link boundaries
                            // survive as separators. The first non-empty piece goes to Wymc and
                            // the second to CommName. A single piece leaves CommName unchanged,
                            // and any further pieces are ignored.
                            tmp5 = tmp5.Replace("</a>", ";");
                            tmp5 = FFHelper.ClearHTML(tmp5);
                            string[] names = tmp5.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                            if (names.Length > 0)
                            {
                                data.Wymc = names[0];
                            }
                            if (names.Length > 1)
                            {
                                data.CommName = names[1];
                            }
                        }
                    }

                    //区域
                    if (FFHelper.TrySubString1(xqStr, "楼盘名称：", "</strong>", out tmp5))
                    {
                        tmp5 = FFHelper.ClearHTML(tmp5);
                        data.AreaName = tmp5;
                    }
                    //地址
                    if (FFHelper.TrySubString1(xqStr, "址：", "</dt>", out tmp5))
                    {
                        tmp5 = FFHelper.ClearHTML(tmp5);
                        data.Address = tmp5;
                    }
                }
            }

            string agentStr = string.Empty;
            string telStr = string.Empty;
            if (FFHelper.TrySubString1(h, "\"card\"", "dl>", out agentStr))
            {
                string tmp1 = string.Empty;
                if (FFHelper.TrySubString1(agentStr, "人：", "<", out tmp1))
                {
                    data.CustomerData.Customer = tmp1.Trim();
                }
                // When a Hidden1 element is present, the phone comes from its value attribute. The
                // inner call's return value is ignored, so CustomerTel takes whatever the out
                // parameter holds.
                if (FFHelper.TrySubString1(agentStr, "Hidden1", ">", out telStr))
                {
                    FFHelper.TrySubString1(agentStr, "value=\"", "\"", out telStr);
                    data.CustomerData.CustomerTel = telStr;
                }
                // If the hidden-field attempt left telStr null or empty, the text inside a strong
                // element of the card is used instead.
                if (string.IsNullOrEmpty(telStr))
                {
                    if (FFHelper.TrySubString1(agentStr, "strong", "strong", out telStr))
                    {
                        if (FFHelper.TrySubString1(telStr, ">", "<", out telStr))
                        {
                            data.CustomerData.CustomerTel = telStr;
                        }
                    }
                }
            }

            // The image URL from the telgr span is stored only when no text phone exists, so this
            // method never writes both phone fields.
            if (string.IsNullOrEmpty(data.CustomerData.CustomerTel))
            {
                if (FFHelper.TrySubString1(h, "\"telgr\"", "</span>", out telStr))
                {
                    if (FFHelper.TrySubString1(telStr, "src=\"", "\"", out telStr))
                    {
                        data.CustomerData.CustomerTelImgUrl = telStr;
                    }
                }
            }

            // Property type and facilities are searched in the whole page, while age, orientation
            // and fitment are searched only in jgStr.
            if (context.IsBrowser)
            {
                string xxkx = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "物业类型：", "</dd>", out xxkx))
                {
                    // A property type containing '别墅' replaces the SubType set by the caller with
                    // House_Sell_Villa.
                    if (FFHelper.ContainsString(xxkx, "别墅"))
                    {
                        data.SubType = HouseDataSubType.House_Sell_Villa;
                    }
                }
                
                string fwnl = string.Empty;
                if (FFHelper.TrySubString1(jgStr, "年代：", "年", out fwnl))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(fwnl);
                }

                
                string fwcx = string.Empty;
                if (FFHelper.TrySubString1(jgStr, "向：", "</dd>", out fwcx))
                {
                    data.HouseOri = FFHelper.ClearHTML(fwcx);
                }

                
                string zxcd = string.Empty;
                if (FFHelper.TrySubString1(jgStr, "修：", "</dd>", out zxcd))
                {
                    data.FitmentType = FFHelper.ClearHTML(zxcd);
                }

                
                string fwss = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "配套设施：", "</dt>", out fwss))
                {
                    fwss = FFHelper.ClearHTML(fwss);
                    // Facilities are split on ASCII commas only, empty pieces are kept, and every
                    // piece is appended to RentData.HouseHave.
                    data.RentData.HouseHave.AddRange(fwss.Split(new char[] { ',' }));
                }
            }

            HtmlElement fywj = null;
            // Content keeps the div's raw HTML, markup included, without ClearHTML.
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Q_Class, "div", "beizhu", ref fywj))
            {
                data.Content = fywj.HTML;
            }

            HtmlElement fyxj = null;
            // Each picture found here is passed through AddPictureByHouseImage.
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Q_Class, "dl", "xqpic", ref fyxj))
            {
                List<HtmlElement> imgs = fyxj.GetElementsByTagName("img");
                foreach (HtmlElement img in imgs)
                {
                    HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                    data.AddPictureByHouseImage(image);
                }
            }
        }
    }
}
