/*
 * Reads one sale detail page, already parsed into context.HtmlDocument, and writes what it finds
 * into the HouseData the caller passes by ref. GetDetailResult works in page order: title and
 * breadcrumb, then the labelled pairs of the info block, the build year, the description, the
 * broker contact and the two picture tabs. Later steps overwrite fields set by earlier ones, so
 * the info block's location and estate labels replace the breadcrumb values when present.
 * LoadImageType pulls image URLs out of a script text and hands each one to LoadImageItem, which
 * files it by type.
 */
using System;
using System.Collections.Generic;
using HouseClient.WebInfoExtracter;
using Openlab.Utils.Html;
namespace HouseClient
{
    /// <summary>
    /// Fills a HouseData from an Solvinor sale detail page. Each field is read only when its marker
    /// is found, so a missing section leaves that field as it was rather than failing the whole
    /// page.
    /// </summary>
    [ClassCategory(ClassCategoryEnum.SolvinorSite)]
    [EditClass(EditClassEnum.SolvinorSite)]
    public class SolvinorBrowser_House_Sell_Template2
    {
        /// <summary>
        /// Scalar fields are overwritten by each later match, while the three picture lists are
        /// only appended to and never cleared here.
        /// </summary>
        public static void GetDetailResult(HouseClient.WebInfoExtracter.CollectContext context, ref HouseData data)
        {
            // he is set back to null before each lookup, so every TryGetHtmlElement call starts
            // from no element rather than from the one found before.
            HtmlElement he = null;
            // The title is the trimmed text of the h3 matched by its class value "fl".
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByCssClass, "h3", "fl", ref he))
            {
                data.Title = he.Text.Trim();
            }
            he = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByCssClass, "div", "p_1180 p_crumbs", ref he))
            {
                List<HtmlElement> hes = he.GetElementsByTagName("a");
                // The last three breadcrumb links are taken as region, district and estate, in
                // that order. With fewer than three links these fields are left as they were, and
                // a change in breadcrumb depth shifts every field.
                if (hes.Count >= 3)
                {
                    data.Wymc = hes[hes.Count - 3].Text.Trim();
                    data.CommName = hes[hes.Count - 2].Text.Trim();
                    data.AreaName = hes[hes.Count - 1].Text.Trim(); 
                }
            }

            #region 详细信息

            he = null;
            // The value for each label in the pinfo div runs from the label to the next "</dd>",
            // so the tags in between reach the parsers or are removed with ClearHTML.
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByCssClass, "div", "pinfo", ref he))
            {
                string html = he.HTML;
                string tmp = string.Empty;
                if (FFHelper.TrySubString1(html, "售价", "</dd>", out tmp))
                {
                    PerDataExtracter.TryParsePrice(tmp, ref data);
                }
                tmp = string.Empty;
                if (FFHelper.TrySubString1(html, "面积", "</dd>", out tmp))
                {
                    PerDataExtracter.TryParseBuildArea(tmp, ref data);
                }
                tmp = string.Empty;
                if (FFHelper.TrySubString1(html, "房型", "</dd>", out tmp))
                {
                    PerDataExtracter.TryParseHouseType1(tmp, ref data);
                }
                tmp = string.Empty;
                if (FFHelper.TrySubString1(html, "楼层", "</dd>", out tmp))
                {
                    PerDataExtracter.TryParseHouseFloor(tmp, ref data);
                }
                tmp = string.Empty;
                if (FFHelper.TrySubString1(html, "装修", "</dd>", out tmp))
                {
                    data.FitmentType = FFHelper.ClearHTML(tmp);
                }
                tmp = string.Empty;
                if (FFHelper.TrySubString1(html, "朝向", "</dd>", out tmp))
                {
                    data.HouseOri = FFHelper.ClearHTML(tmp);
                }
                tmp = string.Empty;
                // The estate name is taken only when the value holds a full-width "（":
                // "Garden（East Gate）" gives "Garden", which replaces the breadcrumb's AreaName.
                // Without that bracket, AreaName keeps its breadcrumb value.
                if (FFHelper.TrySubString1(html, "小区", "</dd>", out tmp))
                {
                    tmp = FFHelper.ClearHTML(tmp);
                    if (FFHelper.ContainsString(tmp, "（"))
                    {
                        if (FFHelper.TrySubString1(tmp, "", "（", out tmp))
                        {
                            data.AreaName = tmp;
                        }
                    }
                }
                tmp = string.Empty;
                // The first anchor piece of the location replaces Wymc and the second replaces
                // CommName; with only one piece, only Wymc changes.
                if (FFHelper.TrySubString1(html, "位置", "</dd>", out tmp))
                {

                    List<string> hes = FFHelper.SplitByHtmlElement(tmp, "a");
                    if (hes.Count > 0)
                    {
                        data.Wymc = hes[0];
                    }
                    if (hes.Count > 1)
                    {
                        data.CommName = hes[1];
                    }  
                }

                tmp = string.Empty;
                // The address is searched in the whole document from its dt label, but only when
                // the pinfo div was found, and "(地图)" is removed along with the tags.
                if (FFHelper.TrySubString1(context.HtmlDocument.HTML, "<dt>地址</dt>", "</dd>", out tmp))
                {
                    data.Address = FFHelper.ClearHtmlAndStrings(tmp, "(地图)");
                }

            }
            string age = string.Empty;
            // The build year is looked up on the whole page whether or not pinfo was found. A
            // range keeps its first part, so "1998-2002" becomes "1998" before ParseHouseYear
            // runs.
            if (FFHelper.TrySubString1(context.HtmlDocument.HTML, "<dt>建造年代</dt>", "</dd>", out age))
            {
                age = FFHelper.ClearHTML(age);
                if (FFHelper.ContainsString(age, "-"))
                {
                    FFHelper.TrySubString1(age, "", "-", out age);
                }
                data.HouseAge = PerDataExtracter.ParseHouseYear(age);
            }

            he=null;
            // ByCssClassContains matches a div whose class includes "propContent", and its raw
            // HTML becomes the description.
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByCssClassContains, "div", "propContent", ref he))
            {
                data.Content = he.HTML;
            }
            #endregion

            #region 联系方式

            he = context.HtmlDocument.GetElementById("broker_true_name");
            if (he != null)
            { 
                data.CustomerData.Customer = he.Text;
            }

            he = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByCssClass, "strong", "phone", ref he))
            {
                data.CustomerData.CustomerTel = he.Text.Trim();
            }
            #endregion
 
            #region 图片

            // images records each URL already filed from the first tab, so a repeated picture is
            // added only once.
            List<string> images = new List<string>();
            he = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByCssClass, "div", "tabscon tnow", ref he))
            {
                HtmlElement he2 = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(he, TryGetHEByTagEnum.ByCssClass, "div", "picCon", ref he2))
                {
                    // i counts every img, repeats included, so only the last img can become a
                    // floor-plan picture. With three imgs, the first two go to Images and the
                    // third to HouseTypeImages; if that third URL repeats an earlier one, no
                    // floor-plan picture is added.
                    int i = 0;
                    List<HtmlElement> hes = he2.GetElementsByTagName("img");
                    foreach (HtmlElement item in hes)
                    {
                        HtmlElement sub = item;
                        i++;
                        HouseImage image = new HouseImage();
                        // data-src is preferred, and src is used only when data-src is absent or
                        // empty.
                        image.Image = sub.GetAttributeString("data-src", string.Empty);
                        if (string.IsNullOrEmpty(image.Image))
                        {
                            image.Image = sub.GetAttributeString("src", string.Empty);
                        }
                        if (images.Contains(image.Image) == false)
                        {
                            images.Add(image.Image);
                            if (i == hes.Count)
                            {
                                image.ImageType = HouseImageEnum.HousTypeEnum;
                                data.HouseTypeImages.Add(image);
                            }
                            else
                            {
                                image.ImageType = HouseImageEnum.HouseImageEnum;
                                data.Images.Add(image);
                            }
                        }
                    }
                }
            }
            he = null;
            // Every picture in the second tab goes to AreaImages, without the repeat check used
            // for the first tab.
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByCssClass, "div", "tabscon next", ref he))
            {
                HtmlElement he2 = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(he, TryGetHEByTagEnum.ByCssClass, "div", "picCon", ref he2))
                {
                    List<HtmlElement> hes = he2.GetElementsByTagName("img");
                    foreach (HtmlElement item in hes)
                    {
                        HtmlElement sub = item;
                        HouseImage image = new HouseImage();
                        image.Image = sub.GetAttributeString("data-src", string.Empty);
                        if (string.IsNullOrEmpty(image.Image))
                        {
                            image.Image = sub.GetAttributeString("src", string.Empty);
                        }
                        image.ImageType = HouseImageEnum.AreaEnum;
                        data.AreaImages.Add(image);
                    }
                }
            }
            #endregion
 
        }
         
        /// <summary>
        /// Scans a script text for each "big":" entry and adds the quoted value with backslashes
        /// removed. The loop stops when no further key is found after j, or at an opening quote with
        /// no closing quote.
        /// </summary>
        private static void LoadImageType(string imgJS, HouseImageEnum houseImageEnum, ref HouseData data)
        {
            int i = 0;
            int j = 0;
            string p0 = "\"big\":\"";
            string p1 = "\"";
            while (i > -1)
            {
                i = imgJS.IndexOf(p0, j);
                if (i > -1)
                {
                    // The closing quote is searched for from just past the key, and j then starts
                    // the next key search, so entries are read left to right without overlap.
                    j = imgJS.IndexOf(p1, i + p0.Length);
                    if (j > i)
                    {
                        // The value lies between the key and its closing quote, so
                        // "big":"a\/b.jpg" yields a/b.jpg once the backslashes are removed.
                        string value = imgJS.Substring(i + p0.Length, j - i - p0.Length);
                        value = FFHelper.ClearStrings(value, "\\");
                        LoadImageItem(value, houseImageEnum, ref data);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        private static void LoadImageItem(string item, HouseImageEnum houseImageEnum, ref HouseData data)
        {
            HouseImage image = new HouseImage();
            image.Image = item;
            image.ImageType = houseImageEnum;
            // houseImageEnum picks the list; any other enum value builds the image but adds it
            // nowhere.
            switch (houseImageEnum)
            {
                case HouseImageEnum.HouseImageEnum:
                    data.Images.Add(image); 
                    break;
                case HouseImageEnum.HousTypeEnum:
                    data.HouseTypeImages.Add(image);
                    break;
                case HouseImageEnum.AreaEnum:
                    data.AreaImages.Add(image);
                    break;
                default:
                    break;
            }
        }

    }
}
