/*
 * Fills a HouseData record from an office detail page whose fields sit in the main_center block,
 * cutting text between label markers and passing numeric parts to PerDataExtracter. The block is
 * cut once into s, and most lookups search only inside it, while the title, contact name and phone
 * search the full HTML. The building-name field is read twice: once for its bracketed links and
 * once for the name before them. Age, orientation, fitment, the description and pictures are read
 * only in browser mode, where context.HtmlDocument is available.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using HouseClient;
using Openlab.Utils.Html;
using System.Drawing.Imaging;
using HouseClient.WebInfoExtracter;

namespace HouseClient.WebInfoExtracter.Website
{
    public class PrivilinBrowser_Office_Template3
    {
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            string html = context.Html;

            string s = string.Empty;
            // s spans from main_center to the first clear marker. A missing block trips
            // Debug.Assert in debug builds only, and parsing continues either way.
            if (!FFHelper.TrySubString1(html, "\"main_center\"", "\"clear\"", out s))
            {
                Debug.Assert(false);
            }

            string title = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"main_center\"", "</h1>", out title))
            {
                if (FFHelper.TrySubString1(title, "<h1>", "", out title))
                {
                    data.Title = FFHelper.ClearHTML(title);
                    // Removes the (出租) and (出售) tags so neither stays in the title.
                    data.Title = FFHelper.ClearStrings(data.Title, "(出租)", "(出售)");
                }
            }

            string t1 = string.Empty;
            // Rent, ending at 元, is tried first; the 价： form ending at 万 is used only when no rent
            // label is found.
            if (FFHelper.TrySubString1(s, "金：", "元", out t1))
            {
                PerDataExtracter.TryParsePrice(t1, ref data);
            }
            else if (FFHelper.TrySubString1(s, "价：", "万", out t1))
            {
                PerDataExtracter.TryParsePrice(t1, ref data);
            }

            string type1 = string.Empty;
            // The label must directly follow a closing </span>, so only a 型： placed right after a
            // span matches.
            if (FFHelper.TrySubString1(s, "</span>型：", "</dd>", out type1))
            {
                PerDataExtracter.TryParseHouseType1(type1, ref data);
            }

            string buildArea = string.Empty;
            if (FFHelper.TrySubString1(s, "积：", "</dd>", out buildArea))
            {
                PerDataExtracter.TryParseBuildArea(buildArea, ref data);
            }

            string floor = string.Empty;
            if (FFHelper.TrySubString1(s, "层：", "</dd>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            string area = string.Empty;
            if (FFHelper.TrySubString1(s, "楼盘名称：", "</dt>", out area))
            {
                // The bracketed part holds link elements. The first link text goes to Wymc and the
                // second to CommName; any further links are ignored.
                if (FFHelper.TrySubString1(area, "(", ")", out area))
                {
                    List<string> tempList = FFHelper.SplitByHtmlElement(area, "a");
                    if (tempList.Count > 0)
                    {
                        data.Wymc = tempList[0];
                    }
                    if (tempList.Count > 1)
                    {
                        data.CommName = tempList[1];
                    }
                }
            }

            // A second pass over the same field keeps the name itself. After HTML is stripped, the
            // text is cut before the first ( and then before the first [, so Name(X Y) and Name[Z]
            // both give Name.
            if (FFHelper.TrySubString1(s, "楼盘名称：", "</dt>", out area))
            {
                area = FFHelper.ClearHTML(area);
                if (FFHelper.ContainsString(area, "("))
                {
                    FFHelper.TrySubString1(area, "", "(", out area);
                }
                if (FFHelper.ContainsString(area, "["))
                {
                    FFHelper.TrySubString1(area, "", "[", out area);
                }
                data.AreaName = area;
            }

            if (FFHelper.TrySubString1(s, "址：", "</dt>", out area))
            {
                area = FFHelper.ClearHTML(area);
                data.Address = area;
            }

            string customer = string.Empty;
            // Uses an ASCII colon after 联系人 and stops at the next tag opening; the text is trimmed
            // before HTML is cleared.
            if (FFHelper.TrySubString1(html, "联系人:", "<", out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer.Trim());
            }

            string tel = string.Empty;
            if (FFHelper.TrySubString1(html, "\"agtphone\"", "<", out tel))
            {
                // The phone is the text after the agtphone element's tag close, up to the next <.
                if (FFHelper.TrySubString1(tel, ">", "", out tel))
                {
                    data.CustomerData.CustomerTel = tel;
                }
            }




            if (context.IsBrowser)
            {
                string t2 = string.Empty;
                // Age is the text before 年 that follows a label ending in 代：; ParseHouseYear turns
                // it into HouseAge.
                if (FFHelper.TrySubString1(s, "代：", "年", out t2))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(t2);
                }

                string t3 = string.Empty;
                if (FFHelper.TrySubString1(s, "向：", "</dd>", out t3))
                {
                    data.HouseOri = FFHelper.ClearHTML(t3);
                }

                string t4 = string.Empty;
                if (FFHelper.TrySubString1(s, "修：", "</dd>", out t4))
                {
                    data.FitmentType = FFHelper.ClearHTML(t4);
                }

                HtmlElement he = null;
                // The description is the HTML of the div matched by the class name describe mt10.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.WithClassName, "div", "describe mt10", ref he))
                {
                    data.Content = he.HTML;
                }

                foreach (HtmlElement item in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    // Only divs whose class equals img are scanned. Within them, only img tags
                    // with a non-empty onerror attribute count as house pictures; the others are
                    // skipped.
                    if (!FFHelper.EqualsString(item.CssClass, "img"))
                    {
                        continue;
                    }
                    foreach (HtmlElement imgHe in item.GetElementsByTagName("img"))
                    {
                        if (string.IsNullOrEmpty(imgHe.GetAttributeString("onerror", string.Empty)))
                        {
                            continue;
                        }
                        HouseImage hi = PerDataExtracter.ParseHouseImageByImageHtmlElement(imgHe);
                        data.AddPictureByHouseImage(hi);
                    }
                }
            }
        }
    }
}
