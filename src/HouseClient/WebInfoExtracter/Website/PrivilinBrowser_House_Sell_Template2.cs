/*
 * Fills a HouseData record, passed by reference, from one sale-listing page layout. It first cuts
 * an info block out of the page HTML and then runs a fixed series of marker-based substring
 * lookups on that block, and sometimes on the whole page. Each cut piece goes to a
 * PerDataExtracter parser or to ClearHTML, and the result is written into data. Later lookups
 * overwrite fields set by earlier ones, so the order of the regions decides which source wins. The
 * steps gated on context.IsBrowser also read the parsed context.HtmlDocument, for the description
 * block and the images.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Extracts a sale listing laid out as the second page template.
    /// </summary>
    public class PrivilinBrowser_House_Sell_Template2
    {
        /// <summary>
        /// data is filled in place. A field is written only when its markers are found, so a field
        /// with no match keeps whatever value the caller put there. List fields such as the
        /// facility lists and image lists are appended to, never cleared.
        /// </summary>
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            // html holds the same string as context.Html, and the later lookups use the two names
            // interchangeably.
            string html = context.Html;

            // When both cuts fail, basicInfoHTML stays empty. Every lookup on it then fails, and
            // only the title, agent form, sub-type, description and image steps can still set
            // fields.
            string basicInfoHTML = string.Empty;
            // The info block is taken from "base_info" to "clear", otherwise from "first" to the
            // info end marker. If neither exists, it stays empty.
            if (!FFHelper.TrySubString1(html, "\"base_info\"", "\"clear\"", out basicInfoHTML))
            {
                FFHelper.TrySubString1(html, "\"first\"", "<!--info end-->", out basicInfoHTML);
            }
            #region 捕获标题
            string titleHTML = string.Empty;
            // The title is found by three nested cuts, each keeping what follows its marker. For
            // example, `"ewm"…<h1 class="t">Nice flat</h1>` gives ` class="t">Nice flat` after
            // "<h1" and then "Nice flat" after ">".
            if (FFHelper.TrySubString1(context.Html, "\"ewm\"", "</h1>", out titleHTML))
            {
                if (FFHelper.TrySubString1(titleHTML, "<h1", "", out titleHTML))
                {
                    if (FFHelper.TrySubString1(titleHTML, ">", "", out titleHTML))
                    {
                        data.Title = FFHelper.ClearHTML(titleHTML);
                    }
                }
            }
            // If the "txt floatl" span exists, it overrides the h1 title found above.
            if (FFHelper.TrySubString1(context.Html, "\"txt floatl\"", "</span>", out titleHTML))
            {
                if (FFHelper.TrySubString1(titleHTML, ">", "", out titleHTML))
                {
                    data.Title =FFHelper.ClearHTML(titleHTML);
                }
            }
            #endregion
            #region 捕获价格
            string priceHTML = string.Empty;
            // Only the text between the price label and the "万" unit reaches TryParsePrice, which
            // writes its result into data itself.
            if (FFHelper.TrySubString1(basicInfoHTML, "价：", "万", out priceHTML))
            {
                PerDataExtracter.TryParsePrice(priceHTML, ref data);
            }
            #endregion
            #region 捕获户型
            string houseTypeHTML = string.Empty;
            // The "</span>型：" form is tried first, so the layout row whose label ends in a span
            // wins over any other "型：" text earlier in the block.
            if (FFHelper.TrySubString1(basicInfoHTML, "</span>型：", "</dd>", out houseTypeHTML)
                || FFHelper.TrySubString1(basicInfoHTML, "型：", "</dd>", out houseTypeHTML))
            {
                PerDataExtracter.TryParseHouseType1(houseTypeHTML, ref data);
            }
            #endregion
            #region 捕获面积
            string buildAreaHTML = string.Empty;
            // The cut runs to the end of the cell, so any unit or markup after the number is part
            // of the text given to TryParseBuildArea.
            if (FFHelper.TrySubString1(basicInfoHTML, "积：", "</dd>", out buildAreaHTML))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaHTML, ref data);
            }
            #endregion
            #region 捕获楼层
            string houseFloorHTML = string.Empty;
            // A label written as "层数：" does not contain "层：", because "数" sits between the two
            // characters. Such a page falls through to the second branch, which keeps only a floor
            // count.
            if (FFHelper.TrySubString1(basicInfoHTML, "层：", "</dd>", out houseFloorHTML))
            {
                PerDataExtracter.TryParseHouseFloor(houseFloorHTML, ref data);
            }
            else if (FFHelper.TrySubString1(basicInfoHTML, "层数：", "层", out houseFloorHTML))
            {
                // For example, "层数：18层" is cut before the next "层" to give "18", so FloorNum
                // becomes 18. No other floor detail is set on this path.
                houseFloorHTML = FFHelper.ClearHTML(houseFloorHTML);
                // On a parse failure, FloorNum becomes 0.
                int.TryParse(houseFloorHTML, out data.HouseFloor.FloorNum);
            }
            #endregion
            #region 捕获维基关系数据
            {
                string wikiInfoHTML = string.Empty;
                // The ASCII-parenthesised part of the project-name row holds links. The first link
                // text becomes Wymc and the second becomes CommName, and any further links are
                // ignored.
                if (FFHelper.TrySubString1(basicInfoHTML, "楼盘名称：", "</dt>", out wikiInfoHTML))
                {
                    if (FFHelper.TrySubString1(wikiInfoHTML, "(", ")", out wikiInfoHTML))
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
                // The same row is read again for AreaName. After the tags are stripped, the text
                // is cut before "(" and then before "[", so "X(Y)[Z]" gives "X".
                if (FFHelper.TrySubString1(basicInfoHTML, "楼盘名称：", "</dt>", out wikiInfoHTML))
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
                // These "区：" passes run after the "楼盘名称：" ones and overwrite Wymc, CommName and
                // AreaName whenever they match.
                if (FFHelper.TrySubString1(basicInfoHTML, "区：", "</dt>", out wikiInfoHTML))
                {
                    // This pass looks only for ASCII parentheses. A district row that uses
                    // full-width ones leaves Wymc and CommName as the project-name pass set them.
                    if (FFHelper.TrySubString1(wikiInfoHTML, "(", ")", out wikiInfoHTML))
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
                // Unlike the project-name pass, this AreaName pass also cuts at the full-width
                // "（", so "X（Y）" gives "X".
                if (FFHelper.TrySubString1(basicInfoHTML, "区：", "</dt>", out wikiInfoHTML))
                {
                    wikiInfoHTML = FFHelper.ClearHTML(wikiInfoHTML);
                    if (FFHelper.ContainsString(wikiInfoHTML, "("))
                    {
                        FFHelper.TrySubString1(wikiInfoHTML, "", "(", out wikiInfoHTML);
                    }
                    if (FFHelper.ContainsString(wikiInfoHTML, "（"))
                    {
                        FFHelper.TrySubString1(wikiInfoHTML, "", "（", out wikiInfoHTML);
                    }
                    if (FFHelper.ContainsString(wikiInfoHTML, "["))
                    {
                        FFHelper.TrySubString1(wikiInfoHTML, "", "[", out wikiInfoHTML);
                    }
                    data.AreaName = wikiInfoHTML;
                }
            }
            #endregion
            #region 捕获中介信息
            {
                #region Web捕获中介信息
                {
                    string customerFormHTML = string.Empty;
                    // The agent name comes from the input tagged "AgentName" inside the post form.
                    // The form region is cut separately here and again for the phone number.
                    if (FFHelper.TrySubString1(html, "\"PostForm\"", "</form>", out customerFormHTML))
                    {
                        string customerHTML = string.Empty;
                        // The value is read only up to the following "name=", which assumes value
                        // comes before name inside the input tag.
                        if (FFHelper.TrySubString1(customerFormHTML, "\"AgentName\"", "name=", out customerHTML))
                        {
                            // The text between `value="` and the next quote is the name. It is
                            // trimmed, for example `value=" Li "` gives "Li".
                            if (FFHelper.TrySubString1(customerHTML, "value=\"", "\"", out customerHTML))
                            {
                                data.CustomerData.Customer = customerHTML.Trim();
                            }
                        }
                    }
                    string customerTelHTML = string.Empty;
                    if (FFHelper.TrySubString1(html, "\"PostForm\"", "</form>", out customerTelHTML))
                    {
                        if (FFHelper.TrySubString1(customerTelHTML, "\"AgentTel\"", "name=", out customerTelHTML))
                        {
                            if (FFHelper.TrySubString1(customerTelHTML, "value=\"", "\"", out customerTelHTML))
                            {
                                // The phone number is stored exactly as cut, without the Trim
                                // applied to the name.
                                data.CustomerData.CustomerTel = customerTelHTML;
                            }
                        }
                    }
                    // The phone and name spans in the info block override the form values when
                    // they are present.
                    if (FFHelper.TrySubString1(basicInfoHTML, "\"phone-bg\"", "</span>", out customerTelHTML))
                    {
                        if (FFHelper.TrySubString1(customerTelHTML, ">", "", out customerTelHTML))
                        {
                            data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTelHTML);
                        }
                    }
                    // customerTelHTML is reused here as scratch text. The span's inner text, with
                    // tags stripped, replaces the agent name taken from the form.
                    if (FFHelper.TrySubString1(basicInfoHTML, "\"name floatl\"", "</span>", out customerTelHTML))
                    {
                        if (FFHelper.TrySubString1(customerTelHTML, ">", "", out customerTelHTML))
                        {
                            data.CustomerData.Customer = FFHelper.ClearHTML(customerTelHTML);
                        }
                    }

                }
                #endregion
            }
            #endregion
            #region 捕获数据类型
            {
                #region Browser捕获房源子类型
                // The sub-type is read from the whole page, not from the info block. It is only
                // ever set to Villa and never cleared, so a sub-type set before this call survives
                // when the row is missing or names another type.
                if (context.IsBrowser)
                {
                    string wyTypeHTML = string.Empty;
                    if (FFHelper.TrySubString1(context.Html, "物业类型：", "</dd>", out wyTypeHTML))
                    {
                        if (FFHelper.ContainsString(wyTypeHTML, "别墅"))
                        {
                            data.SubType = HouseDataSubType.Villa;
                        }
                    }
                }
                #endregion
            }
            #endregion
            #region Browser 捕获信息
            if (context.IsBrowser)
            {
                #region 捕获别墅数据
                // The villa fields depend on the sub-type step above, or on a sub-type already
                // present in data before the call.
                if (data.SubType == HouseDataSubType.Villa)
                {
                    string villaInfoHTML = string.Empty;
                    if (FFHelper.TrySubString1(basicInfoHTML, "建筑形式：", "</dd>", out villaInfoHTML))
                    {
                        data.VillaData.BuildeType = FFHelper.ClearHTML(villaInfoHTML);
                    }
                    // The label must match exactly, including the spaces between its characters.
                    if (FFHelper.TrySubString1(basicInfoHTML, "厅 结 构：", "</dd>", out villaInfoHTML))
                    {
                        data.VillaData.RoomType = FFHelper.ClearHTML(villaInfoHTML);
                    }
                    if (FFHelper.TrySubString1(basicInfoHTML, "进门朝向：", "</dd>", out villaInfoHTML))
                    {
                        // This value can be overwritten by the later "向：" lookup, because "进门朝向："
                        // itself contains "向：".
                        data.HouseOri = FFHelper.ClearHTML(villaInfoHTML);
                    }
                    string basementSizeHTML = string.Empty;
                    // The basement row is read twice: the number before "平米" is the size, and the
                    // parenthesised part is the type. For example, "120平米(半地下)" gives 120 and
                    // "半地下".
                    if (FFHelper.TrySubString1(basicInfoHTML, "地下室面积：", "</dd>", out basementSizeHTML))
                    {
                        basementSizeHTML = FFHelper.ClearHTML(basementSizeHTML);
                        if (FFHelper.TrySubString1(basementSizeHTML, "", "平米", out basementSizeHTML))
                        {
                            // float.TryParse writes 0 when the text is not a number, so a
                            // malformed size replaces any earlier value.
                            float.TryParse(basementSizeHTML, out data.VillaData.BasementSize);
                        }
                    }
                    string basementTypeHTML = string.Empty;
                    // The cut here works on text already stripped of tags, and only ASCII
                    // parentheses are matched.
                    if (FFHelper.TrySubString1(basicInfoHTML, "地下室面积：", "</dd>", out basementTypeHTML))
                    {
                        basementTypeHTML = FFHelper.ClearHTML(basementTypeHTML);
                        if (FFHelper.TrySubString1(basementTypeHTML, "(", ")", out basementTypeHTML))
                        {
                            data.VillaData.BasementType = basementTypeHTML;
                        }
                    }
                    string gardenSizeHTML = string.Empty;
                    if (FFHelper.TrySubString1(basicInfoHTML, "花园面积：", "</dd>", out gardenSizeHTML))
                    {
                        gardenSizeHTML = FFHelper.ClearHTML(gardenSizeHTML);
                        if (FFHelper.TrySubString1(gardenSizeHTML, "", "平米", out gardenSizeHTML))
                        {
                            float.TryParse(gardenSizeHTML, out data.VillaData.GardenSize);
                        }
                    }
                    string carStoreCountHTML = string.Empty;
                    if (FFHelper.TrySubString1(basicInfoHTML, "车库数量：", "</dd>", out carStoreCountHTML))
                    {
                        carStoreCountHTML = FFHelper.ClearHTML(carStoreCountHTML);
                        // The count is the text before "个", so "2个" gives 2. A value that is not a
                        // number stores 0.
                        if (FFHelper.TrySubString1(carStoreCountHTML, "", "个", out carStoreCountHTML))
                        {
                            int.TryParse(carStoreCountHTML, out data.VillaData.CarStoreCount);
                        }
                    }
                    string carParkingPlaceCountHTML = string.Empty;
                    if (FFHelper.TrySubString1(basicInfoHTML, "车位数量：", "</dd>", out carParkingPlaceCountHTML))
                    {
                        carParkingPlaceCountHTML = FFHelper.ClearHTML(carParkingPlaceCountHTML);
                        if (FFHelper.TrySubString1(carParkingPlaceCountHTML, "", "个", out carParkingPlaceCountHTML))
                        {
                            int.TryParse(carParkingPlaceCountHTML, out data.VillaData.CarParkingPlace);
                        }
                    }
                    string haveListHTML = string.Empty;
                    if (FFHelper.TrySubString1(basicInfoHTML, "配套设施：", "</dt>", out haveListHTML))
                    {
                        haveListHTML = FFHelper.ClearHTML(haveListHTML);
                        // Items are split on ASCII commas only and appended. An empty row adds one
                        // empty string, and text using other separators stays as one item.
                        data.VillaData.HaveList.AddRange(haveListHTML.Split(','));
                    }
                }
                #endregion

                #region 捕获租赁数据
                {
                    string houseAgeHTML = string.Empty;
                    // When there is no "年" after the label, the whole cell up to "</dd>" is passed
                    // to the parser.
                    if (FFHelper.TrySubString1(basicInfoHTML, "代：", "年", out houseAgeHTML)
                        || FFHelper.TrySubString1(basicInfoHTML, "代：", "</dd>", out houseAgeHTML))
                    {
                        // When "年" follows the label, only the text before it is parsed, so
                        // "代：2005年" passes "2005" to ParseHouseYear.
                        data.HouseAge = PerDataExtracter.ParseHouseYear(houseAgeHTML);
                    }

                    string houseOriHTML = string.Empty;
                    // The first "向：" in the block may be the villa's entrance row, in which case
                    // the same text is written to HouseOri again.
                    if (FFHelper.TrySubString1(basicInfoHTML, "向：", "</dd>", out houseOriHTML))
                    {
                        data.HouseOri = FFHelper.ClearHTML(houseOriHTML);
                    }
                    string fitmentTypeHTML = string.Empty;
                    if (FFHelper.TrySubString1(basicInfoHTML, "修：", "</dd>", out fitmentTypeHTML))
                    {
                        data.FitmentType = FFHelper.ClearHTML(fitmentTypeHTML);
                    }
                    string houseHaveHTML = string.Empty;
                    // This lookup runs on the whole page, so the same facilities row can fill both
                    // RentData.HouseHave and VillaData.HaveList.
                    if (FFHelper.TrySubString1(context.Html, "配套设施：", "</dt>", out houseHaveHTML))
                    {
                        houseHaveHTML = FFHelper.ClearHTML(houseHaveHTML);
                        data.RentData.HouseHave.AddRange(houseHaveHTML.Split(','));
                    }
                }
                #endregion 

                #region 捕获详细内容
                // The first lookup matches by class, and the second matches by id.
                HtmlElement houseContentHE = null;
                // "describe mt10" is tried before plain "describe". Only the first matching block
                // is stored.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "describe mt10", ref houseContentHE)
                    || OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Id, "div", "describe", ref houseContentHE))
                {
                    // The element's HTML, markup included, is stored as the description.
                    data.Content = houseContentHE.HTML;
                }
                #endregion
                #region 捕获图片

                List<HtmlElement> imageEles = context.HtmlDocument.GetElementsByTagName("img");
                foreach (HtmlElement item in imageEles)
                {
                    HtmlElement imageElement = item;
                    // A missing attribute yields the empty default, and the image is then skipped.
                    string onerrorString = imageElement.GetAttributeString("onerror", string.Empty);
                    // Only images carrying an onerror handler are taken as listing photos.
                    if (string.IsNullOrEmpty(onerrorString)){
                        continue;
                    }
                    // The image is built from the element, and AddPictureByHouseImage decides
                    // which list it joins.
                    HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(imageElement );
                    data.AddPictureByHouseImage(image);
                }

                string imgInfo2 = string.Empty;
                // The script text is searched from "imgJson2" up to the closing script tag. Each
                // value found between the key marker and the next single quote is taken as an
                // image URL.
                if (FFHelper.TrySubString1(context.Html, "imgJson2", "</script>", out imgInfo2))
                {
                    List<string> imgurls = FFHelper.Split(imgInfo2, "bimg:'", "'");
                    // Tries the unquoted key form first. The quoted key form is used only when the
                    // first yields no URL.
                    if (imgurls.Count == 0)
                    {
                        imgurls = FFHelper.Split(imgInfo2, "bimg':'", "'");
                    }
                    foreach (string item in imgurls)
                    {
                        HouseImage image = new HouseImage();
                        image.Image = item;
                        // Every URL from the script goes to the community images, with no
                        // de-duplication against the photos above.
                        image.ImageType = HouseImageEnum.Community;
                        // These images are appended to AreaImages, so running the method twice on
                        // one record adds them twice.
                        data.AreaImages.Add(image);
                    }
                }
                #endregion
            }
            #endregion
        }
    }
}
