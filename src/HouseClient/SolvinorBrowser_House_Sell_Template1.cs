/*
 * Fills a HouseData record from a sale listing page held in a CollectContext, using both the raw
 * HTML string (context.Html) and its parsed element tree (context.HtmlDocument). Each field is
 * found by a container class, an id or a label. It is then written straight into the record or
 * passed to PerDataExtracter parsers that write into the same ref record. The steps do not depend
 * on each other, so a missing element only leaves its own fields as they were. HouseAge is written
 * twice, and the whole-page match near the end wins over the one in the info block. Images are
 * sorted into three lists by which "picCon" container holds them.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Openlab.Utils.Html;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.Website;

namespace HouseClient
{
    /// <summary>
    /// Holds a single static template and keeps no state; every result goes into the HouseData
    /// passed by the caller.
    /// </summary>
    public class SolvinorBrowser_House_Sell_Template1
    {
        /// <summary>
        /// context.Html and context.HtmlDocument must describe the same page, because some fields
        /// come from string searches and others from element lookups. data.CustomerData, Images,
        /// HouseTypeImages and AreaImages are dereferenced directly, so the caller must create them
        /// first.
        /// </summary>
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            //标题
            HtmlElement title = null;
            // The title comes from the first h3 whose class contains "fl", with surrounding
            // whitespace trimmed.
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TAG_CSS_CONTAIN, "h3", "fl", ref title))
            {
                data.Title = title.Text.Trim();
            }

            //描述
            string str = string.Empty;
            // The breadcrumb comes from the first of two containers that matches. After "&gt;"
            // becomes "-" and the "二手房" word is removed, pieces 2, 3 and 4 are taken as Wymc,
            // CommName and AreaName. For example, "a-b-c-d-e" gives c, d and e.
            if (FFHelper.TrySubString1(context.Html, @"""p_1180 p_crumbs""", "</div>", out str) ||
                FFHelper.TrySubString1(context.Html, @"""content""", "</div>", out str))
            {
                // Keeps only what follows the first ">" in the matched text, so the rest of the
                // container's opening tag is not counted as a breadcrumb piece.
                if (FFHelper.TrySubString1(str, ">", "", out str))
                {
                    str = str.Replace("&gt;", "-");
                    str = FFHelper.ClearHtmlAndStrings(str, new string[] { "二手房" });
                    string[] strs = str.Split('-');
                    if (strs.Length > 2)
                    {
                        data.Wymc = strs[2];
                    }
                    if (strs.Length > 3)
                    {
                        data.CommName = strs[3];
                    }
                    if (strs.Length > 4)
                    {
                        data.AreaName = strs[4];
                    }
                }
            }

            //基本信息
            HtmlElement div1 = null;
            // Every label in this block is searched only inside the prop_infor div's HTML, so the
            // same words elsewhere on the page are not picked up here.
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TAG_ID, "div", "prop_infor", ref div1))
            {
                string basicStr = div1.HTML;

                //总价
                string price = string.Empty;
                // The price runs from the 售价 label up to the 万 unit, so TryParsePrice receives the
                // number without its unit.
                if (FFHelper.TrySubString1(basicStr, "售价", "万", out price))
                {
                    PerDataExtracter.TryParsePrice(price, ref data);
                }

                //面积
                string area = string.Empty;
                // The area runs from the 面积 label up to the 平 unit and goes to TryParseBuildArea
                // the same way.
                if (FFHelper.TrySubString1(basicStr, "面积", "平", out area))
                {
                    PerDataExtracter.TryParseBuildArea(area, ref data);
                }

                //房型
                string housetype = string.Empty;
                // Room layout, floor, fitment, orientation and build year each run from their
                // label to the closing </dd> of the same item. Fitment and orientation are stored
                // as plain text after ClearHTML.
                if (FFHelper.TrySubString1(basicStr, "房型", "</dd>", out housetype))
                {
                    PerDataExtracter.TryParseHouseType1(housetype, ref data);
                }

                //楼层
                string floor = string.Empty;
                if (FFHelper.TrySubString1(basicStr, "楼层", "</dd>", out floor))
                {
                    PerDataExtracter.TryParseHouseFloor(floor, ref data);
                }

                //实际情况
                string fitment = string.Empty;
                if (FFHelper.TrySubString1(basicStr, "装修", "</dd>", out fitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitment);
                }

                //朝向
                string directoin = string.Empty;
                if (FFHelper.TrySubString1(basicStr, "朝向", "</dd>", out directoin))
                {
                    data.HouseOri = FFHelper.ClearHTML(directoin);
                }
                //使用年限
                string years = string.Empty;
                // HouseAge is set here from the build-year text in this block and is replaced
                // further down when a build-year item is present.
                if (FFHelper.TrySubString1(basicStr, "建造年代", "</dd>", out years))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(years);
                }

                //地址
                string address = string.Empty;
                // The whole <dt>地址</dt> tag is matched, so a bare 地址 word elsewhere in the block
                // is not taken. The "(地图)" text is then stripped from the value.
                if (FFHelper.TrySubString1(basicStr, @"<dt>地址</dt>", "</dd>", out address))
                {
                    address = FFHelper.ClearHtmlAndStrings(address, new string[] { "(地图)" });
                    data.Address = address;
                }
            }

            //描述
            HtmlElement content = null;
            // Content keeps the raw HTML of the pro_detail div, not plain text.
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TAG_CSS_CONTAIN, "div", "pro_detail", ref content))
            {
                data.Content = content.HTML;

                HtmlElement content2 = null;
                // The extra-info lookup is scoped to the pro_detail element, and when that div is
                // found its HTML is cut out of the content.
                if (OpenlabHtmlHelper.TryGetHtmlElement(content, TryGetHEByTagEnum.TAG_CSS_CONTAIN, "div", "text-mute extra-info", ref content2))
                {
                    data.Content = FFHelper.ClearStrings(content.HTML, new string[] { content2.HTML });
                }

                // Removes the listing-number label together with the text after it up to the next
                // tag. For example, "房源编号：123<br>" loses "房源编号：123".
                if (FFHelper.ContainsString(data.Content, @"房源编号"))
                {
                    string str1 = string.Empty;
                    FFHelper.TrySubString1(data.Content, "房源编号", "<", out str1);

                    str1 = @"房源编号" + str1;

                    data.Content = FFHelper.ClearStrings(data.Content, new string[] { str1 });
                }
            }

            //经纪人
            HtmlElement broker = context.HtmlDocument.GetElementById("broker_true_name");
            // The broker name is read by element id and stored untrimmed, unlike the phone below,
            // which is trimmed.
            if (broker != null)
            {
                data.CustomerData.Customer = broker.Text;
            }

            //电话
            HtmlElement tel = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TAG_CSS_CONTAIN, "div", "broker_icon broker_tel dark_grey", ref tel))
            {
                data.CustomerData.CustomerTel = tel.Text.Trim();
            }

            //建筑年份
            string HouseAge = string.Empty;
            // This search covers the whole page, not just prop_infor, and overwrites the earlier
            // HouseAge when it matches. A range such as "2005-2008" is cut to the part before the
            // dash, "2005", before parsing.
            if (FFHelper.TrySubString1(context.Html, @"建造年代</dt>", "</dd>", out HouseAge))
            {
                HouseAge = FFHelper.ClearHTML(HouseAge);
                if (FFHelper.ContainsString(HouseAge, "-"))
                {
                    FFHelper.TrySubString1(HouseAge, "", "-", out HouseAge);
                }
                data.HouseAge = PerDataExtracter.ParseHouseYear(HouseAge);
            }

            // This flag is true only while the first picCon div is handled. Its images become
            // interior or house-type shots, and every later picCon div feeds AreaImages.
            bool isFirst = true;

            //获取图片
            foreach (HtmlElement div in context.HtmlDocument.GetElementsByTagName("div"))
            {
                if (FFHelper.EqualsString(div.CssClass, "picCon"))
                {
                    int ImageCounts = 0;
                    List<HtmlElement> imgsDiv = div.GetElementsByTagName("img");
                    foreach (HtmlElement img in imgsDiv)
                    {

                        // Only img tags whose HTML mentions data-src are considered. src is read
                        // when data-src is empty, and any URL without the 600x450 size marker is
                        // skipped.
                        if (FFHelper.ContainsString(img.HTML, @"data-src"))
                        {
                            string imageUrl = string.Empty;
                            imageUrl = img.GetAttributeString("data-src", "");
                            if (string.IsNullOrEmpty(imageUrl))
                            {
                                imageUrl = img.GetAttributeString("src", "");
                            }

                            if (!FFHelper.ContainsString(imageUrl, @"600x450"))
                                continue;

                            HouseImage houseImg = new HouseImage();
                            houseImg.Image = imageUrl;
                            if (isFirst)
                            {
                                // ImageCounts counts kept images but is compared with the count of
                                // all img tags, so the last image reaches HOUSE_TYPE only when
                                // every img qualifies. With 5 imgs all kept, images 1 to 4 go to
                                // Images and the 5th goes to HouseTypeImages. With 3 of 5 kept,
                                // all 3 are interior.
                                ImageCounts++;
                                if (ImageCounts < imgsDiv.Count)
                                {
                                    houseImg.ImageType = HouseImageEnum.INTERIOR;
                                    data.Images.Add(houseImg);
                                }
                                else
                                {
                                    houseImg.ImageType = HouseImageEnum.HOUSE_TYPE;
                                    data.HouseTypeImages.Add(houseImg);
                                }

                            }
                            else
                            {
                                houseImg.ImageType = HouseImageEnum.SUBDISTRICT;
                                data.AreaImages.Add(houseImg);
                            }
                        }
                    }

                    // The flag is cleared after the first picCon div whether or not any image was
                    // kept from it.
                    if (isFirst)
                    {
                        isFirst = false;
                    }
                }
            }
        }
    }
}
