/*
 * Parses one sale detail page laid out in the fourth template into a HouseData record. Text fields
 * are cut from the page source, mostly from an info block that starts at the inforTxt marker, and
 * either go to PerDataExtracter parsers or are stored after tag stripping. When the page was
 * loaded in a browser it also reads the villa flag and villa fields, orientation, fitment,
 * facilities, traffic, description and pictures, the last three from the live DOM. Later steps
 * overwrite fields set by earlier ones, so the block order decides which value is kept.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class PrivilinBrowser_House_Sell_Template4
    {
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            string html = context.Html;

            #region 捕获标题
            string titleHTML = string.Empty;
            // The title is the h1 after the title marker, and only the text after the first > is
            // kept so the tag's attributes are dropped before tags are cleared.
            if (FFHelper.TrySubString1(html, "\"title\"", "</h1>", out titleHTML))
            {
                if (FFHelper.TrySubString1(titleHTML, ">", "", out titleHTML))
                {
                    data.Title = FFHelper.ClearHTML(titleHTML);
                }
            }
            #endregion
            string basicInfoHTML = string.Empty;
            // The info block ends at the bookTel marker, and pages without it fall back to the
            // tool marker. Every labelled field up to the agent form is searched in this block,
            // not in the whole page.
            if (!FFHelper.TrySubString1(html, "\"inforTxt\"", "\"bookTel\"", out basicInfoHTML))
            {
                FFHelper.TrySubString1(html, "\"inforTxt\"", "\"tool\"", out basicInfoHTML);
            }
            #region 捕获价格
            string priceHTML = string.Empty;
            // Price text stops at the ten-thousand unit, so only the number before it reaches
            // TryParsePrice.
            if (FFHelper.TrySubString1(basicInfoHTML, "价：", "万", out priceHTML))
            {
                PerDataExtracter.TryParsePrice(priceHTML, ref data);
            }
            #endregion
            #region 捕获面积
            string buildAreaHTML = string.Empty;
            // Area stops at the ㎡ sign here, while layout and floor below stop at the closing dd
            // tag.
            if (FFHelper.TrySubString1(basicInfoHTML, "积：", "㎡", out buildAreaHTML))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaHTML, ref data);
            }
            #endregion
            #region 捕获户型
            string houseTypeHTML = string.Empty;
            if (FFHelper.TrySubString1(basicInfoHTML, "型：", "</dd>", out houseTypeHTML))
            {
                PerDataExtracter.TryParseHouseType1(houseTypeHTML, ref data);
            }
            #endregion
            #region 捕获楼层
            string houseFloorHTML = string.Empty;
            if (FFHelper.TrySubString1(basicInfoHTML, "层：", "</dd>", out houseFloorHTML))
            {
                PerDataExtracter.TryParseHouseFloor(houseFloorHTML, ref data);
            }
            #endregion

            #region 维基关系数据
            {
                //维基数据
                string wikiInfoHTML = string.Empty;
                // The project-name label is tried first and the district label only if it fails.
                // Either way, the names inside half-width parentheses are split on closing anchor
                // tags, so "(<a>A</a><a>B</a>)" becomes "A;B;" and then Wymc A and CommName B.
                if (FFHelper.TrySubString1(basicInfoHTML, "楼盘名称：", "</dt>", out wikiInfoHTML)
                    || FFHelper.TrySubString1(basicInfoHTML, "区：", "</dt>", out wikiInfoHTML))
                {
                    if (FFHelper.TrySubString1(wikiInfoHTML, "(", ")", out wikiInfoHTML))
                    {
                        wikiInfoHTML = wikiInfoHTML.Replace("</a>", ";");
                        wikiInfoHTML = FFHelper.ClearHTML(wikiInfoHTML);
                        // RemoveEmptyEntries drops the empty piece after the last ;, so "A;B;"
                        // gives two names, not three.
                        string[] spliteStrings = wikiInfoHTML.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        if (spliteStrings.Length > 0)
                        {
                            data.Wymc = spliteStrings[0];
                        }
                        if (spliteStrings.Length > 1)
                        {
                            data.CommName = spliteStrings[1];
                        }
                    }
                }
                // AreaName is first taken from the project-name row, cut before any half-width (.
                // The district passes below overwrite it when their label is found.
                if (FFHelper.TrySubString1(basicInfoHTML, "楼盘名称：", "</dt>", out wikiInfoHTML))
                {
                    wikiInfoHTML = FFHelper.ClearHTML(wikiInfoHTML);
                    if (FFHelper.ContainsString(wikiInfoHTML, "("))
                    {
                        if (FFHelper.TrySubString1(wikiInfoHTML, "", "(", out wikiInfoHTML))
                        { }
                    }
                    data.AreaName = wikiInfoHTML;
                }
                // Same district parsing as template 3, with full-width parentheses and anchor
                // splitting. It runs after the half-width pass, so when both match, these names
                // are the ones kept.
                if (FFHelper.TrySubString1(basicInfoHTML, "区：", "</dt>", out wikiInfoHTML))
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
                // Cuts the cleared district text before the first (, then （, then [, so "X（Y）"
                // becomes "X". The result replaces the project-name AreaName.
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
                // Address is the cleared text after the address label, cut before any [.
                if (FFHelper.TrySubString1(basicInfoHTML, "址：", "</dt>", out wikiInfoHTML))
                {
                    wikiInfoHTML = FFHelper.ClearHTML(wikiInfoHTML);
                    if (FFHelper.ContainsString(wikiInfoHTML, "["))
                    {
                        FFHelper.TrySubString1(wikiInfoHTML, "", "[", out wikiInfoHTML);
                    }
                    data.Address = wikiInfoHTML;
                }
            }
            #endregion
            #region 捕获中介信息
            {
                #region Web捕获中介信息
                {
                    string customerFormHTML = string.Empty;
                    // Agent name and phone are read from the PostForm inputs in the full page, not
                    // the info block. Leftover = and quote characters are stripped from each value
                    // cut.
                    if (FFHelper.TrySubString1(html, "\"PostForm\"", "</form>", out customerFormHTML))
                    {
                        string customerHTML = string.Empty;
                        if (FFHelper.TrySubString1(customerFormHTML, "\"AgentName\"", "/>", out customerHTML))
                        {
                            if (FFHelper.TrySubString1(customerHTML, "value", 3, "\"", out customerHTML))
                            {
                                data.CustomerData.Customer = FFHelper.ClearHtmlAndStrings(customerHTML, "=", "\"");
                            }
                        }
                        string customerTelHTML = string.Empty;
                        if (FFHelper.TrySubString1(customerFormHTML, "\"AgentTel\"", "/>", out customerTelHTML))
                        {
                            if (FFHelper.TrySubString1(customerTelHTML, "value", 3, "\"", out customerTelHTML))
                            {
                                data.CustomerData.CustomerTel = FFHelper.ClearHtmlAndStrings(customerTelHTML, "=", "\"");
                            }
                        }
                    }
                }
                #endregion
            }
            #endregion
            #region 捕获数据类型
            {
                #region Browser捕获房源子类型
                // Villa detection runs only in browser mode and searches the whole page for the
                // property type row. It only ever raises SubType to Villa, and it must run before
                // the villa block, which tests SubType.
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
                // Villa fields are read only when the step above, or the caller, set SubType to
                // Villa.
                if (data.SubType == HouseDataSubType.Villa)
                {
                    string villaInfoHTML = string.Empty;
                    if (FFHelper.TrySubString1(basicInfoHTML, "建筑形式：", "</dd>", out villaInfoHTML))
                    {
                        data.VillaData.BuildeType = FFHelper.ClearHTML(villaInfoHTML);
                    }
                    if (FFHelper.TrySubString1(basicInfoHTML, "厅 结 构：", "</dd>", out villaInfoHTML))
                    {
                        data.VillaData.RoomType = FFHelper.ClearHTML(villaInfoHTML);
                    }
                    if (FFHelper.TrySubString1(basicInfoHTML, "进门朝向：", "</dd>", out villaInfoHTML))
                    {
                        // Entry orientation goes into the common HouseOri field, and the general
                        // orientation read further down overwrites it whenever that label is
                        // found.
                        data.HouseOri = FFHelper.ClearHTML(villaInfoHTML);
                    }
                    string basementSizeHTML = string.Empty;
                    // Basement size is the number before the square-metre unit, so "80平米(x)" gives
                    // 80. float.TryParse stores 0 when the text is not a number.
                    if (FFHelper.TrySubString1(basicInfoHTML, "地下室面积：", "</dd>", out basementSizeHTML))
                    {
                        basementSizeHTML = FFHelper.ClearHTML(basementSizeHTML);
                        if (FFHelper.TrySubString1(basementSizeHTML, "", "平米", out basementSizeHTML))
                        {
                            float.TryParse(basementSizeHTML, out data.VillaData.BasementSize);
                        }
                    }
                    string basementTypeHTML = string.Empty;
                    // The same basement row is read a second time for the type inside half-width
                    // parentheses, so the example above gives "x".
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
                    // Garage and parking counts are the integers before the count unit, and
                    // int.TryParse leaves 0 in the field on unreadable text.
                    if (FFHelper.TrySubString1(basicInfoHTML, "车库数量：", "</dd>", out carStoreCountHTML))
                    {
                        carStoreCountHTML = FFHelper.ClearHTML(carStoreCountHTML);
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
                        // Facilities are split on ASCII commas only, empty pieces are kept, and
                        // the items are appended to any already in HaveList.
                        data.VillaData.HaveList.AddRange(haveListHTML.Split(','));
                    }
                }
                #endregion

                #region 捕获租赁数据
                {
                    string houseAgeHTML = string.Empty;
                    // The build year is the text before the year character, turned into HouseAge
                    // by ParseHouseYear.
                    if (FFHelper.TrySubString1(basicInfoHTML, "代：", "年", out houseAgeHTML))
                    {
                        data.HouseAge = PerDataExtracter.ParseHouseYear(houseAgeHTML);
                    }
                    string houseOriHTML = string.Empty;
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
                    // Unlike the other fields in this block, these facilities are searched in the
                    // whole page and then appended to RentData.HouseHave.
                    if (FFHelper.TrySubString1(context.Html, "配套设施：", "</dt>", out houseHaveHTML))
                    {
                        houseHaveHTML = FFHelper.ClearHTML(houseHaveHTML);
                        data.RentData.HouseHave.AddRange(houseHaveHTML.Split(','));
                    }
                }
                #endregion

                #region 捕获交通
                HtmlElement trafficHE = null;
                // Each li in the houseTip list is appended with a leading comma, and the first
                // character is then dropped. Items "A" and "B" on an empty Traffic give ",A,B" and
                // then "A,B".
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Id, "ul", "houseTip", ref trafficHE))
                {
                    List<HtmlElement> traffics = trafficHE.GetElementsByTagName("li");
                    foreach (HtmlElement traffic in traffics)
                    {
                        data.Traffic += "," + traffic.Text;
                    }
                    if (!string.IsNullOrEmpty(data.Traffic) && data.Traffic.Length > 0)
                    {
                        data.Traffic = data.Traffic.Substring(1);
                    }
                }
                #endregion

                #region 捕获详细内容
                HtmlElement houseContentHE = null;
                // Content keeps the raw HTML of the hsPro-pos block with the houseTip list's HTML
                // removed, so the traffic lines are not repeated in the description.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "hsPro-pos", ref houseContentHE))
                {
                    data.Content = houseContentHE.HTML;
                    HtmlElement trafficElement2 = null;
                    if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Id, "ul", "houseTip", ref trafficElement2))
                    {
                        data.Content = FFHelper.ClearStrings(data.Content, trafficElement2.HTML);
                    }
                }
                #endregion

                // haveImages and isFirst are shared by all three image passes. A URL already taken
                // by an earlier pass is skipped, and only the first image taken across all passes
                // is forced into HouseTypeImages.
                List<string> haveImages = new List<string>();
                bool isFirst = true;
                #region 捕获 图片
                HtmlElement imageHE = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "hsPic-pos", ref imageHE))
                {
                    foreach (HtmlElement item in imageHE.GetElementsByTagName("img"))
                    {
                        HtmlElement imageElement = item;
                        HouseImage image = new HouseImage();
                        // srcN is the fallback when src is empty, and the dedupe key is whichever
                        // of the two was used.
                        image.Image = imageElement.GetAttributeString("src", "");
                        if (string.IsNullOrEmpty(image.Image))
                        {
                            image.Image = imageElement.GetAttributeString("srcN", "");
                        }
                        if (haveImages.Contains(image.Image))
                        {
                            continue;
                        }
                        else
                        {
                            haveImages.Add(image.Image);
                        }
                        string imageAlt = imageElement.GetAttributeString("alt", "");
                        // After the first image, an image counts as a floor plan when its alt has
                        // the 型 character or its raw src contains houseinfo, so a srcN-only image
                        // is judged by alt alone. All others go to Images as building info.
                        if (isFirst)
                        {
                            image.ImageType = HouseImageEnum.HouseType;
                            data.HouseTypeImages.Add(image);
                            isFirst = false;
                        }
                        else if (FFHelper.ContainsString(imageAlt, "型")
                            || FFHelper.ContainsString(imageElement.GetAttributeString("src", ""), "houseinfo"))
                        {
                            image.ImageType = HouseImageEnum.HouseType;
                            data.HouseTypeImages.Add(image);
                        }
                        else
                        {
                            image.ImageType = HouseImageEnum.HouseBuildInfo;
                            data.Images.Add(image);
                        }
                    }
                }
                // The fy-img container is tried by id first and the jdt floatl class only if it is
                // missing. Images here are classified the same way as in the pass above.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Id, "div", "fy-img", ref imageHE)
                    || OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "jdt floatl", ref imageHE))
                {
                    foreach (HtmlElement item in imageHE.GetElementsByTagName("img"))
                    {
                        HtmlElement imageElement = item;
                        HouseImage image = new HouseImage();
                        image.Image = imageElement.GetAttributeString("src", "");
                        if (string.IsNullOrEmpty(image.Image))
                        {
                            image.Image = imageElement.GetAttributeString("srcN", "");
                        }
                        if (haveImages.Contains(image.Image))
                        {
                            continue;
                        }
                        else
                        {
                            haveImages.Add(image.Image);
                        }
                        string imageAlt = imageElement.GetAttributeString("alt", "");
                        if (isFirst)
                        {
                            image.ImageType = HouseImageEnum.HouseType;
                            data.HouseTypeImages.Add(image);
                            isFirst = false;
                        }
                        else if (FFHelper.ContainsString(imageAlt, "型")
                            || FFHelper.ContainsString(imageElement.GetAttributeString("src", ""), "houseinfo"))
                        {
                            image.ImageType = HouseImageEnum.HouseType;
                            data.HouseTypeImages.Add(image);
                        }
                        else
                        {
                            image.ImageType = HouseImageEnum.HouseBuildInfo;
                            data.Images.Add(image);
                        }
                    }
                }
                // The last pass scans every img in the page but keeps only those whose HTML
                // contains detailimgiserror.
                foreach (HtmlElement item in context.HtmlDocument.GetElementsByTagName("img"))
                {
                    HtmlElement imageElement = item;
                    if (!FFHelper.ContainsString(imageElement.HTML, "detailimgiserror"))
                    {
                        continue;
                    }
                    HouseImage image = new HouseImage();
                    image.Image = imageElement.GetAttributeString("src", "");
                    if (string.IsNullOrEmpty(image.Image))
                    {
                        // With no src, the URL is taken from the first single-quoted text in the
                        // onerror attribute.
                        string onErrorString = imageElement.GetAttributeString("onerror", "");
                        FFHelper.TrySubString1(onErrorString, "'", "'", out onErrorString);
                        image.Image = onErrorString;
                    }
                    if (haveImages.Contains(image.Image))
                    {
                        continue;
                    }
                    else
                    {
                        haveImages.Add(image.Image);
                    }
                    // Unlike the earlier passes, an image here with no alt and no floor-plan hint
                    // goes to AreaImages as a community picture rather than to Images.
                    string imageAlt = imageElement.GetAttributeString("alt", "");
                    if (isFirst)
                    {
                        image.ImageType = HouseImageEnum.HouseType;
                        data.HouseTypeImages.Add(image);
                        isFirst = false;
                    }
                    else if (FFHelper.ContainsString(imageAlt, "型")
                        || FFHelper.ContainsString(imageElement.GetAttributeString("src", ""), "houseinfo"))
                    {
                        image.ImageType = HouseImageEnum.HouseType;
                        data.HouseTypeImages.Add(image);
                    }
                    else if (!string.IsNullOrEmpty(imageAlt))
                    {
                        image.ImageType = HouseImageEnum.HouseBuildInfo;
                        data.Images.Add(image);
                    }
                    else
                    {
                        image.ImageType = HouseImageEnum.Community;
                        data.AreaImages.Add(image);
                    }
                }
                #endregion 
            }
            #endregion
        }

    }
}
