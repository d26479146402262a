/*
 * Fills a HouseData from a shop listing detail page held in the CollectContext. The page is cut
 * into a price block r1 and a house block r2, each ending at the first </dl> after its marker.
 * Most fields are read from those blocks by label-to-terminator cuts and then passed to
 * PerDataExtracter parsers or assigned after ClearHTML. Title, price, area, floor, names, address
 * and contact are always attempted; age, orientation, fitment, facilities, description and
 * pictures are read only when context.IsBrowser is true. A label that isn't found leaves the
 * matching field unchanged.
 */
using System;
using System.Collections.Generic;

using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 搜房之家 南京网 2012-05-05 商铺
    /// </summary>
    public class PrivilinBrowser_Shop_Template1  
    {
        
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            
            string html = context.Html;
            #region 标题
            string title = string.Empty;
            if (context.TrySubString1(html, "\"title flc\"", "</h1>", out title))
            {
                // The second cut starts after the first '>', so the rest of the h1 opening tag is
                // not part of the title.
                if (context.TrySubString1(title, ">", "", out title))
                {
                    data.Title = title.ClearHTML();
                }
            }
            #endregion
            string r1 = string.Empty;
            context.TrySubString1(html, "\"price\"", "</dl>", out r1);
            #region 租金
            string RentString = string.Empty;
            // A rent figure ending in yuan is preferred. Otherwise a sale price ending in the
            // ten-thousand unit is parsed by the same TryParsePrice.
            if (context.TrySubString1(r1, "金：", "元", out RentString))
            { PerDataExtracter.TryParsePrice(RentString, ref data); }
            else if (context.TrySubString1(r1, "价：", "万", out RentString))
            {
                PerDataExtracter.TryParsePrice(RentString, ref data);
            }
            #endregion

            #region 面积
            string AreaString = string.Empty;
            if (context.TrySubString1(r1, "面积：", "平", out AreaString))
            { PerDataExtracter.TryParseBuildArea(AreaString, ref data); }
            #endregion
            string r2 = string.Empty;
            context.TrySubString1(html, "\"house\"", "</dl>", out r2);
            #region 楼层
            string FloorString = string.Empty;
            if (context.TrySubString1(r2, "层：", "</dd>", out FloorString))
            { PerDataExtracter.TryParseHouseFloor(FloorString, ref data); }
            #endregion

            #region 楼盘名
            //楼盘名
            string r3 = string.Empty;
            // Either a shop or an office-building label is accepted. Inside the parenthesised
            // part, the anchors are split out: the first becomes Wymc and the second CommName, so
            // two links fill both fields and one link fills only Wymc.
            if (context.TrySubString1(r2, "商铺名称：", "</dt>", out r3) || context.TrySubString1(r2, "写字楼名称：", "</dt>", out r3))
            {
                if (context.TrySubString1(r3, "(", ")", out r3))
                {
                    var array = context.SplitByHtmlElement(r3, "a");
                    if (array.Count > 0)
                    {
                        data.Wymc = array[0];
                    }
                    if (array.Count > 1)
                    {
                        data.CommName = array[1];
                    }
                }
            }
            // The same labels are cut again, this time up to </strong>, and the text with tags
            // removed becomes AreaName.
            if (context.TrySubString1(r2, "商铺名称：", "</strong>", out r3)
                || context.TrySubString1(r2, "写字楼名称：", "</strong>", out r3))
            {
                r3 = r3.ClearHTML();
                data.AreaName = r3;
            } 
            if (context.TrySubString1(r2, "址：", "</dt>", out r3))
            {
                r3 = r3.ClearHTML();
                data.Address = r3;
            }
            #endregion

            #region 联系人
            string r5 = string.Empty;
            string telString = string.Empty;

            if (context.TrySubString1(html, "\"card\"", "dl>", out r5))
            {
                string nameString = string.Empty;
                if (context.TrySubString1(r5, "人：", "<", out nameString))
                {
                    data.CustomerData.Customer = nameString.Trim();
                }
                // The value read is the first value="..." anywhere in the card block, not one tied
                // to the Hidden1 position.
                if (context.TrySubString1(r5, "Hidden1", ">", out telString))
                {
                    context.TrySubString1(r5, "value=\"", "\"", out telString);
                    data.CustomerData.CustomerTel = telString;
                }
                // Without a hidden value, the text inside the first strong element of the card is
                // used as the phone number.
                if (string.IsNullOrEmpty(telString))
                {
                    if (context.TrySubString1(r5, "strong", "strong", out telString))
                    {
                        if (context.TrySubString1(telString, ">", "<", out telString))
                        {
                            data.CustomerData.CustomerTel = telString;
                        }
                    }
                }
            }
            #endregion
            // When no text phone was found at all, the src of the image inside the telgr span is
            // kept instead, so the number may arrive only as a picture URL.
            if (string.IsNullOrEmpty(data.CustomerData.CustomerTel))
            {
                if (context.TrySubString1(html, "\"telgr\"", "</span>", out telString))
                {
                    if (context.TrySubString1(telString, "src=\"", "\"", out telString))
                    {
                        data.CustomerData.CustomerTelImgUrl = telString;
                    }
                }
            }
            
            if (context.IsBrowser)
            {
                #region 建筑年代
                string string_jlnd = string.Empty;
                if (context.TrySubString1(r2, "年代：", "年", out string_jlnd))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(string_jlnd);
                }
                #endregion




                #region 朝向
                //朝向
                string r13 = string.Empty;
                if (context.TrySubString1(r2, "向：", "</dd>", out r13))
                {
                    data.HouseOri = r13.ClearHTML();
                }
                //装修
                string r14 = string.Empty;
                if (context.TrySubString1(r2, "修：", "</dd>", out r14))
                {
                    data.FitmentType = r14.ClearHTML();
                }
                #endregion

                //配套设施
                string deviceStr = string.Empty;
                if (context.TrySubString1(context.Html, "配套设施：", "</dt>", out deviceStr))
                {
                    deviceStr = deviceStr.ClearHTML();
                    // Facilities are a comma-separated list once tags are cleared. Each piece is
                    // appended to HouseHave, including any empty piece from adjacent commas.
                    data.RentData.HouseHave.AddRange(deviceStr.Split(','));
                }

                #region 说明
                // 说明
                HtmlElement r18 = null;
                // The whole inner HTML of the beizhu div, markup included, is stored as Content.
                if (context.HtmlDocument.TryGetHtmlElement(TryGetHEByTagEnum.ByClassID, "div", "beizhu", out r18))
                {
                    data.Content = r18.HTML;
                }
                #endregion
             
              
                #region 图片
                HtmlElement mapRoom = null;
                // Every img inside the xqpic list is converted and added; a page without that list
                // adds no pictures.
                if (context.HtmlDocument.TryGetHtmlElement(TryGetHEByTagEnum.ByClassID, "dl", "xqpic", out mapRoom))
                {
                    var list = mapRoom.GetElementsByTagName("img");
                    foreach (var he in list)
                    {
                        var images = PerDataExtracter.ParseHouseImageByImageHtmlElement(he);
                        data.AddPictureByHouseImage(images);

                    }
                }

                #endregion
            }
        }

       
    }
}
