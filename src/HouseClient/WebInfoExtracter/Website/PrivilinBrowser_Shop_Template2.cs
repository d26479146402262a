/*
 * Fills a HouseData from a shop listing detail page whose fields sit in one info block r1. That
 * block runs from the base_info marker to the clear marker or, when that cut fails, from the info
 * floatr marker. Title, price, house type, area, floor, building names and agent contact are
 * always attempted; age, orientation, fitment, facilities, description and two picture sources are
 * read only when context.IsBrowser is true. Each field is cut between a label and a terminator and
 * handed to a PerDataExtracter parser or assigned after ClearHTML, so a missing label leaves that
 * field unchanged.
 */
using System;
using System.Collections.Generic;

using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 搜房之家 XX网 2012-04-28 商铺
    /// </summary>
    public class PrivilinBrowser_Shop_Template2
    {
        
        
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            
           
                string html = context.Html;
                string r1 = string.Empty;
                // The second block marker is tried only when the first cut fails.
                if (!context.TrySubString1(html, "\"base_info\"", "\"clear\"", out r1))
                {
                    context.TrySubString1(html, "\"info floatr\"", "\"clear\"", out r1);
                }
                

                #region 标题
                string r2 = string.Empty;
                // The title is read from the whole page, not from r1, starting after the <h1> tag
                // inside the main_center block.
                if (context.TrySubString1(context.Html, "\"main_center\"", "</h1>", out r2))
                {
                    if (context.TrySubString1(r2, "<h1>", "", out r2))
                    {
                        data.Title = r2.ClearHTML();
                    }
                }
                #endregion
                
                #region 租金
                
                    string RentString = string.Empty;
                    if (context.TrySubString1(r1, "金：", "元", out RentString))
                    { PerDataExtracter.TryParsePrice(RentString, ref data); }
                    else if (context.TrySubString1(r1, "价：", "万", out RentString))
                    {
                        PerDataExtracter.TryParsePrice(RentString, ref data);
                    }
                #endregion

                #region 面积
                    string AreaString = string.Empty;
                    // Despite the variable name, this label's value is parsed as the house type;
                    // the area comes from the next cut.
                    if (context.TrySubString1(r1, "</span>型：", "</dd>", out AreaString))
                    { PerDataExtracter.TryParseHouseType1(AreaString, ref data); }

                    string AreaString2 = string.Empty;
                    if (context.TrySubString1(r1, "积：", "</dd>", out AreaString2))
                    {PerDataExtracter.TryParseBuildArea(AreaString2, ref data);}
                #endregion

                #region 楼层
                    string FloorString = string.Empty;
                    if (context.TrySubString1(r1, "层：", "</dd>", out FloorString))
                    { PerDataExtracter.TryParseHouseFloor(FloorString, ref data); }
                #endregion

                #region 楼盘名

                //楼盘名
                string r3 = string.Empty;
                // Inside the parenthesised part of the name line, the first anchor's text becomes
                // Wymc and the second CommName.
                if (context.TrySubString1(r1, "楼盘名称：", "</dt>", out r3))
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

                // AreaName keeps only the leading name. After tags are cleared, the text from the
                // first '(' is dropped, then the text from the first '[', so 'Name(District)[map]'
                // becomes 'Name'.
                if (context.TrySubString1(r1, "楼盘名称：", "</dt>", out r3))
                {
                    r3 = r3.ClearHTML();
                    if (r3.ContainsString("("))
                    {
                        context.TrySubString1(r3, "", "(", out r3);
                    }
                    if (r3.ContainsString("["))
                    {
                        context.TrySubString1(r3, "", "[", out r3);
                    }
                    data.AreaName = r3;
                }
                #endregion
                #region 联系
                string r4 = string.Empty;
                // Agent name and phone come from the value attributes of the talkAgentName and
                // talkAgentPhone elements, each cut up to its closing '/>'.
                if (context.TrySubString1(html, "\"talkAgentName\"", "/>", out r4))
                {
                    if (context.TrySubString1(r4, "value=\"", "\"", out r4))
                    {
                        data.CustomerData.Customer = r4.Trim();
                    }
                }
                var r5 = string.Empty;
                if (context.TrySubString1(html, "\"talkAgentPhone\"", "/>", out r5))
                {
                    if (context.TrySubString1(r5, "value=\"", "\"", out r5))
                    {
                        data.CustomerData.CustomerTel = r5;
                    }
                }
                #endregion

                if (context.IsBrowser)
                {
                    #region 建筑年代
                    string string_jlnd = string.Empty;
                    if (context.TrySubString1(r1, "代：", "年", out string_jlnd))
                    {
                        data.HouseAge = PerDataExtracter.ParseHouseYear(string_jlnd);
                    }
                    #endregion
                    #region 朝向
                    //朝向
                    string r13 = string.Empty;
                    if (context.TrySubString1(r1, "向：", "</dd>", out r13))
                    {
                        data.HouseOri = r13.ClearHTML();
                    }
                    //装修
                    string r14 = string.Empty;
                    if (context.TrySubString1(r1, "修：", "</dd>", out r14))
                    {
                        data.FitmentType = r14.ClearHTML();
                    }

                    //配套设施
                    string deviceStr = string.Empty;
                    // Facilities are read from the whole page, split on commas with empty pieces
                    // kept, and appended to HouseHave.
                    if (context.TrySubString1(context.Html, "配套设施：", "</dt>", out deviceStr))
                    {
                        deviceStr = deviceStr.ClearHTML();
                        data.RentData.HouseHave.AddRange(deviceStr.Split(','));
                    }
                    #endregion


                    #region 内容
                    // 内容
                    HtmlElement contentElement = null;
                    // The inner HTML of the describe div, markup included, becomes Content.
                    if (context.HtmlDocument.TryGetHtmlElement(TryGetHEByTagEnum.ByClassID, "div", "describe mt10", out contentElement))
                    {
                        data.Content = contentElement.HTML;
                    }
                    #endregion
                    #region 图片
                    //图片
                    foreach (var he in context.HtmlDocument.GetElementsByTagName("img"))
                    {
                        // Only img elements that carry a non-empty onerror attribute are treated
                        // as listing photos; all others are skipped.
                        if (string.IsNullOrEmpty(he.GetAttributeString("onerror", string.Empty)))
                        {
                            continue;
                        }

                        var image = PerDataExtracter.ParseHouseImageByImageHtmlElement(he);
                        data.AddPictureByHouseImage(image);

                    }


                   
                      string imgs = string.Empty; 
                      // A script block starting at imgJson2 lists large image URLs. The bimg:'…'
                      // quoting style is tried first, and the bimg':'…' style only when the first
                      // yields nothing.
                      if (context.TrySubString1(context.Html, "imgJson2", "</script>", out imgs))
                      {
                          var  img = context.Split(imgs, "bimg:'", "'"); 
                          if (img.Count == 0)
                          { 
                              img = context.Split(imgs, "bimg':'", "'"); 
                          }
                          foreach (var s in img)
                          {
                              // These images are added straight to AreaImages as interior images,
                              // not through AddPictureByHouseImage.
                              var hi = new HouseImage();
                              hi.Image = s;

                              hi.ImageType = HouseImageEnum.interior;

                              data.AreaImages.Add(hi); 
                          } 
                      }
                    #endregion
                }
        }
    }
}
