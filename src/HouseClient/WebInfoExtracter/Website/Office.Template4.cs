/*
 * Fills a HouseData record from a detail page laid out around an inforTxt block, cutting labelled
 * text with FFHelper and passing numbers to PerDataExtracter. The title is read first from the
 * whole page. The inforTxt block s2 must then be found, or the method stops with only the title
 * set. Price, area, layout, floor, building names and address come from s2, and the contact comes
 * from the agentInf block. In browser mode it also reads property type, age, orientation, fitment,
 * facilities, the description and images, sorting each image into the house-type, picture or area
 * list by its alt text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using HouseClient;
using Openlab.Utils.Html;
using System.Drawing.Imaging;
using System.Drawing;
using HouseClient.WebInfoExtracter;

namespace HouseClient.WebInfoExtracter.Website
{
    public class PrivilinBrowser_Office_Template4
    {
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            string html = context.Html;
            string s = string.Empty;
            if (FFHelper.TrySubString1(html, "\"title\"", "</h1>", out s))
            {
                if (FFHelper.TrySubString1(s, ">", "", out s))
                {
                    data.Title = FFHelper.ClearHTML(s);
                }
            }

            string s2 = string.Empty;
            // s2 ends at the tool marker, or at floatNav when no tool marker follows. If neither
            // pair is found, Debug.Assert signals in debug builds and the method returns, so no
            // later field is set.
            if (!FFHelper.TrySubString1(html, "\"inforTxt\"", "\"tool\"", out s2))
            {
                if (!FFHelper.TrySubString1(html, "\"inforTxt\"", "\"floatNav\"", out s2))
                {
                    Debug.Assert(false);
                    return;
                }
            }

            string s3 = string.Empty;
            // The three price checks are not exclusive: each one that matches calls TryParsePrice
            // on the same data, in the order 总价, then 金 (ending at 元), then 价. Because 价： also
            // occurs inside 总价：, the third check can match as well when a total price is present.
            if (FFHelper.TrySubString1(s2, "总价：", "万", out s3))
            {
                PerDataExtracter.TryParsePrice(s3, ref data);
            }

            if (FFHelper.TrySubString1(s2, "金：", "元", out s3))
            {
                PerDataExtracter.TryParsePrice(s3, ref data);
            }

            if (FFHelper.TrySubString1(s2, "价：", "万", out s3))
            {
                PerDataExtracter.TryParsePrice(s3, ref data);
            }

            string s4 = string.Empty;
            // Area is taken up to ㎡, and only when that unit is absent, up to 平米.
            if (FFHelper.TrySubString1(s2, "面积：", "㎡", out s4))
            {
                PerDataExtracter.TryParseBuildArea(s4, ref data);
            }
            else if (FFHelper.TrySubString1(s2, "面积：", "平米", out s4))
            {
                PerDataExtracter.TryParseBuildArea(s4, ref data);
            }

            string type1 = string.Empty;
            // The > before 型： ties the match to a label right after a tag end.
            if (FFHelper.TrySubString1(s2, ">型：", "</dd>", out type1))
            {
                PerDataExtracter.TryParseHouseType1(type1, ref data);
            }

            string floor = string.Empty;
            if (FFHelper.TrySubString1(s2, "层：", "</dd>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }


            string area = string.Empty;
            // Either label is accepted; the first one found supplies the field.
            if (FFHelper.TrySubString1(s2, "楼盘名称：", "</dt>", out area)
                || FFHelper.TrySubString1(s2, "写字楼名称：", "</dt>", out area))
            {
                if (FFHelper.TrySubString1(area, "(", ")", out area))
                {
                    // Turning each </a> into ; before HTML is stripped keeps the link boundaries.
                    // For example, <a>X</a><a>Y</a> becomes X;Y;, which splits into Wymc X and
                    // CommName Y, with empty pieces dropped.
                    area = area.Replace("</a>", ";");
                    area = FFHelper.ClearHTML(area);
                    string[] strCommWy = area.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strCommWy.Length > 0)
                    {
                        data.Wymc = strCommWy[0];
                    }
                    if (strCommWy.Length > 1)
                    {
                        data.CommName = strCommWy[1];
                    }
                }
            }

            if (FFHelper.TrySubString1(s2, "楼盘名称：", "</dt>", out area)
                || FFHelper.TrySubString1(s2, "写字楼名称：", "</dt>", out area))
            {
                area = FFHelper.ClearHTML(area);
                // The name is cut before the first (, and the TrySubString1 result is not checked.
                // Unlike the office template that reads main_center, a [ suffix is not removed
                // here.
                if (FFHelper.ContainsString(area, "("))
                {
                    if (FFHelper.TrySubString1(area, "", "(", out area))
                    {
                    }
                }
                data.AreaName = area;
            }

            if (FFHelper.TrySubString1(s2, "址：", "</dt>", out area))
            {
                area = FFHelper.ClearHTML(area);
                data.Address = area;
            }

            string agentInfoString = string.Empty;
            // Contact details are read only when an agentInf block exists. Without it, neither the
            // name nor the phone is set, even if a mobilecode element is present.
            if (FFHelper.TrySubString1(html, "\"agentInf\"", "</div>", out agentInfoString))
            {
                string customer = string.Empty;
                if (FFHelper.TrySubString1(agentInfoString, "人：", "</", out customer))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                }

                string tel = string.Empty;
                // The phone is the text after 机： up to the next closing tag. Only when that label
                // is absent is the mobilecode element in the full page used instead.
                if (FFHelper.TrySubString1(agentInfoString, "机：", "</", out tel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
                }
                else
                {
                    if (FFHelper.TrySubString1(html, "\"mobilecode\"", "</", out tel))
                    {
                        if (FFHelper.TrySubString1(tel, ">", "", out tel))
                        {
                            data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
                        }
                    }
                }
            }


            if (context.IsBrowser)
            {
                string sWylx = string.Empty;
                // Property type is searched in the whole page. Only a value containing 别墅 changes
                // SubType, to SubType1; otherwise SubType keeps its previous value.
                if (FFHelper.TrySubString1(context.Html, "物业类型：", "</dd>", out sWylx))
                {
                    if (FFHelper.ContainsString(sWylx, "别墅"))
                    {
                        data.SubType = HouseDataSubType.SubType1;
                    }
                }

                string t1 = string.Empty;
                if (FFHelper.TrySubString1(s2, "代：", "年", out t1))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(t1);
                }

                string t2 = string.Empty;
                if (FFHelper.TrySubString1(s2, "向：", "</dd>", out t2))
                {
                    data.HouseOri = FFHelper.ClearHTML(t2);
                }

                string t3 = string.Empty;
                if (FFHelper.TrySubString1(s2, "修：", "</dd>", out t3))
                {
                    t3 = FFHelper.ClearHTML(t3);
                    // Any bracketed note after the fitment value is cut off, so X(note) becomes X.
                    if (FFHelper.ContainsString(t3, "("))
                    {
                        FFHelper.TrySubString1(t3, "", "(", out t3);
                    }
                    data.FitmentType = t3;
                }

                string sWyss = string.Empty;
                // Facilities come from the whole page, are cleared of HTML and are split on the
                // ASCII comma into RentData.HouseHave.
                if (FFHelper.TrySubString1(context.Html, "配套设施：", "</dt>", out sWyss))
                {
                    sWyss = FFHelper.ClearHTML(sWyss);
                    data.RentData.HouseHave.AddRange(sWyss.Split(','));
                }

                HtmlElement he = null;
                // The first div having the class hsPro-pos supplies the description HTML.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.HasClass, "div", "hsPro-pos", ref he))
                {
                    data.Content = he.HTML;
                }

                foreach (HtmlElement item in context.HtmlDocument.GetElementsByTagName("img"))
                {
                    // Only img elements whose markup carries one of the two error-handler markers
                    // are collected. Each goes to exactly one list, chosen by its alt text.
                    if (FFHelper.ContainsString(item.HTML, "imgiserrordetial") || FFHelper.ContainsString(item.HTML, "detailimgiserror"))
                    {
                        string alt = item.GetAttributeString("alt", "");
                        HouseImage hi = new HouseImage();
                        // An alt containing 型 marks a house-type image, which is filed in
                        // HouseTypeImages. src2 is preferred, and src is the fallback when src2 is
                        // empty.
                        if (FFHelper.ContainsString(alt, "型"))
                        {
                            hi.Image = item.GetAttributeString("src2", "");
                            if (string.IsNullOrEmpty(hi.Image))
                            {
                                hi.Image = item.GetAttributeString("src", "");
                            }
                            hi.ImageType = HouseImageEnum.HouseType;
                            data.HouseTypeImages.Add(hi);
                        }
                        else if (!string.IsNullOrEmpty(alt))
                        {
                            // Any other non-empty alt makes an ordinary picture, using the same
                            // src2-then-src choice, filed in Images.
                            hi.Image = item.GetAttributeString("src2", "");
                            if (string.IsNullOrEmpty(hi.Image))
                            {
                                hi.Image = item.GetAttributeString("src", "");
                            }
                            hi.ImageType = HouseImageEnum.Picture;
                            data.Images.Add(hi);
                        }
                        else
                        {
                            // With no alt, the stored URL is the first single-quoted piece of the
                            // onerror attribute, which replaces the src value set just before. The
                            // image goes to AreaImages as BriefImageInfo.
                            string src = item.GetAttributeString("onerror", "");
                            if (string.IsNullOrEmpty(hi.Image))
                            {
                                hi.Image = item.GetAttributeString("src", "");
                            }
                            FFHelper.TrySubString1(src, "'", "'", out src);
                            hi.Image = src;
                            hi.ImageType = HouseImageEnum.BriefImageInfo;
                            data.AreaImages.Add(hi);
                        }
                    }
                }
            }
        }
    }
}
