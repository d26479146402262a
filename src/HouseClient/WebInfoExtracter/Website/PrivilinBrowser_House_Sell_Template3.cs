/*
 * Parses one sale detail page laid out in the third template into a HouseData record. Most fields
 * are cut from labelled snippets of the page text and passed to PerDataExtracter parsers. The
 * estate and area names come from the district row. Pictures are read from the live DOM only when
 * the page was loaded in a browser, and fields whose label is not found keep their previous value.
 */
using System.Collections.Generic;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class PrivilinBrowser_House_Sell_Template3
    {
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            string html = context.Html;
            // Narrows html to the block between the gray9 mt15 and clear markers, and price,
            // layout, area, floor and district below are searched in html as narrowed here.
            FFHelper.TrySubString1(html, "\"gray9 mt15\"", "\"clear\"", out html);
            #region 捕获标题
            string titleHTML = string.Empty;
            // The title sits outside that block, so it is read from the full page text.
            if (FFHelper.TrySubString1(context.Html, "\"title clearfix\"", "</h2>", out titleHTML))
            {
                // Keeps only what follows the first >, dropping the heading tag's attributes,
                // before tags and the extra phrase are stripped.
                if (FFHelper.TrySubString1(titleHTML, ">", "", out titleHTML))
                {
                    titleHTML = FFHelper.ClearHtmlAndStrings(titleHTML, "业主委托");
                    data.Title = titleHTML;
                }
            }
            #endregion
            #region 捕获价格
            string priceHTML = string.Empty;
            if (FFHelper.TrySubString1(html, "价：", "万", out priceHTML)){
                PerDataExtracter.TryParsePrice(priceHTML, ref data);
            }
            #endregion
            #region 捕获户型
            string houseTypeHTML = string.Empty;
            if (FFHelper.TrySubString1(html, "型：", "</dd>", out houseTypeHTML))
            {
                PerDataExtracter.TryParseHouseType1(houseTypeHTML, ref data);
            }
            #endregion
            #region 捕获面积
            string buildAreaHTML = string.Empty;
            if (FFHelper.TrySubString1(html, "积：", "</dd>", out buildAreaHTML)){
                PerDataExtracter.TryParseBuildArea(buildAreaHTML, ref data);
            }
            #endregion
            #region 捕获楼层
            string houseFloorHTML = string.Empty;
            if (FFHelper.TrySubString1(html, "层：", "</dd>", out houseFloorHTML)){
                PerDataExtracter.TryParseHouseFloor(houseFloorHTML, ref data);
            }
            #endregion
            #region 捕获维基关系数据
            {
                string wikiInfoHTML = string.Empty;
                // First pass over the district row takes the linked names inside full-width
                // parentheses: Wymc from the first link and CommName from the second, and a single
                // link sets only Wymc.
                if (FFHelper.TrySubString1(html, "区：", "</dt>", out wikiInfoHTML))
                {
                    if (FFHelper.TrySubString1(wikiInfoHTML, "（", "）", out wikiInfoHTML))
                    {
                        List<string> commwys = FFHelper.SplitByHtmlElement(wikiInfoHTML, "a");
                        if (commwys.Count > 0)
                        {
                            data.Wymc = commwys[0];
                        }
                        if (commwys.Count > 1)
                        {
                            data.CommName = commwys[1];
                        }
                    }
                }
                // Second pass over the same row strips tags and cuts before any half-width ( or [,
                // so text like "X(Y)[Z]" leaves "X" as AreaName.
                if (FFHelper.TrySubString1(html, "区：", "</dt>", out wikiInfoHTML))
                {
                    wikiInfoHTML = FFHelper.ClearHTML(wikiInfoHTML);
                    if (FFHelper.ContainsString(wikiInfoHTML, "("))
                    {
                        FFHelper.TrySubString1(wikiInfoHTML, "", "(", out wikiInfoHTML);
                    }
                    if (FFHelper.ContainsString(wikiInfoHTML, "["))
                    {
                        FFHelper.TrySubString1(wikiInfoHTML, "", "[", out wikiInfoHTML);
                    }
                    data.AreaName = wikiInfoHTML;
                }
            }
            #endregion
            #region Browser捕获 图片
            // Pictures need the DOM, so when the page is plain text this step is skipped and no
            // images are added.
            if (context.IsBrowser)
            {
                HtmlElement houseimage_Container = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Id, "div", "fy-img",ref houseimage_Container))
                {
                    List<HtmlElement> imageEles = houseimage_Container.GetElementsByTagName("img");
                    foreach (HtmlElement item in imageEles)
                    {
                        HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(item);
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
            #endregion
        }
    }
}
