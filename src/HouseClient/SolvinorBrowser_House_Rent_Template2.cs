/*
 * Fills a HouseData record from a rental listing detail page, mixing element lookups by tag and
 * class with substring searches over the raw HTML. Each field is set only when its marker or
 * element is found, so a missing marker leaves that field as it was. Price, area, room layout,
 * floor and build year go to PerDataExtracter parsers, while most text fields are cleaned with
 * FFHelper. Two private helpers pull every "big" image URL out of a script string and file each
 * one into the image list that matches its type.
 */
using System;
using System.Collections.Generic;
using HouseClient.WebInfoExtracter;
using Openlab.Utils.Html;

namespace HouseClient
{
    public class SolvinorBrowser_House_Rent_Template2
    {
        /// <summary>
        /// Each block below is independent and writes to the caller's HouseData through the ref
        /// parameter, so one failed lookup never stops the ones after it.
        /// </summary>
        public static void GetDetailResult(HouseClient.WebInfoExtracter.CollectContext context, ref HouseData data)
        {
            HtmlElement element = null;

            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "h3", "fl", ref element))
            {
                data.Title = element.Text.Trim();
            }
            string html = string.Empty;
            // The breadcrumb marker is tried first, and "content" is the fallback; either way the
            // text runs only to the first "</div>" after the marker.
            if (FFHelper.TrySubString1(context.Html, "\"p_1180 p_crumbs\"", "</div>", out html) ||
                           FFHelper.TrySubString1(context.Html, "\"content\"", "</div>", out html))
            {
                // The text is cut again after the first '>', which drops the rest of the opening
                // tag whose class attribute matched.
                if (FFHelper.TrySubString1(html, ">", "", out html))
                {
                    // The "&gt;" breadcrumb separators become '-' so that Split yields one segment
                    // per crumb. Any '-' already inside a crumb name adds extra segments and
                    // shifts the fields below.
                    html = html.Replace("&gt;", "-");
                    // Tags and the literal "租房" are removed before splitting, so that word cannot
                    // appear inside a segment.
                    html = FFHelper.ClearHtmlAndStrings(html, "租房");
                    string[] str = html.Split('-');
                    // Segments 0 and 1 are skipped. For "A-B-C-D-E", Wymc becomes "C", CommName
                    // "D" and AreaName "E"; a shorter crumb such as "A-B-C" sets only Wymc, and
                    // the length checks keep the indexes in range.
                    if (str.Length > 2) data.Wymc = str[2];
                    if (str.Length > 3) data.CommName = str[3];
                    if (str.Length > 4) data.AreaName = str[4];
                }
            }
            HtmlElement divEle = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "pinfo", ref divEle))
            {
                string divHtml = divEle.HTML;
                string temp1 = string.Empty;
                // Either label, "租价" or "租金", marks the price, and the text from the label to
                // "</dd>" goes to the price parser.
                if (FFHelper.TrySubString1(divHtml, "租价", "</dd>", out temp1) ||FFHelper.TrySubString1(divHtml, "租金", "</dd>", out temp1))
                {
                    HouseClient.WebInfoExtracter.PerDataExtracter.TryParsePrice(temp1, ref data);
                }
                string temp2 = string.Empty;
                if (FFHelper.TrySubString1(divHtml, "面积", "</dd>", out temp2))
                {
                    HouseClient.WebInfoExtracter.PerDataExtracter.TryParseBuildArea(temp2, ref data);
                }
                string temp3 = string.Empty;
                if (FFHelper.TrySubString1(divHtml, "房型", "</dd>", out temp3))
                {
                    HouseClient.WebInfoExtracter.PerDataExtracter.TryParseHouseType1(temp3, ref data);
                }
                string temp4 = string.Empty;
                if (FFHelper.TrySubString1(divHtml, "楼层", "</dd>", out temp4))
                {
                    HouseClient.WebInfoExtracter.PerDataExtracter.TryParseHouseFloor(temp4, ref data);
                }
                string temp5 = string.Empty;
                if (FFHelper.TrySubString1(divHtml, "装修", "</dd>", out temp5))
                {
                    data.FitmentType = FFHelper.ClearHTML(temp5);
                }
                string temp6 = string.Empty;
                if (FFHelper.TrySubString1(divHtml, "朝向", "</dd>", out temp6))
                {
                    data.HouseOri = FFHelper.ClearHTML(temp6);
                }
            }
            string temp7 = string.Empty;
            // This search runs over the whole document, not just the pinfo div, and matches the
            // exact "<dt>" markup.
            if (FFHelper.TrySubString1(context.HtmlDocument.HTML, "<dt>建造年代</dt>", "</dd>", out temp7))
            {
                temp7 = FFHelper.ClearHTML(temp7);
                // For a range such as "2005-2008", only "2005", the part before the first '-',
                // reaches ParseHouseYear.
                if (FFHelper.ContainsString(temp7, "-"))
                {
                    FFHelper.TrySubString1(temp7, "", "-", out temp7);
                }

                data.HouseAge = HouseClient.WebInfoExtracter.PerDataExtracter.ParseHouseYear(temp7);
            }
            string temp8 = string.Empty;
            if (FFHelper.TrySubString1(context.HtmlDocument.HTML, "<dt>地址</dt>", "</dd>", out temp8))
            {
                // The "(地图)" link text is stripped along with the tags.
                data.Address = FFHelper.ClearHtmlAndStrings(temp8, "(地图)");
            }
            HtmlElement char3 = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ClassContains, "div", "propContent", ref char3))
            {
                // The raw inner HTML is stored, not the plain text.
                data.Content = char3.HTML;
            }
            HtmlElement trueEle = context.HtmlDocument.GetElementById("broker_true_name");
            // GetElementById can return null when the page has no broker name, so the guard is
            // needed.
            if (trueEle != null)
            {
                data.CustomerData.Customer = trueEle.Text;
            }
            HtmlElement element2 = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "strong", "phone", ref element2))
            {
                data.CustomerData.CustomerTel = element2.Text.Trim();
            }

            HtmlElement imgElement = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "picCon", ref imgElement))
            {
                List<HtmlElement> imgElements = imgElement.GetElementsByTagName("img");
                foreach (HtmlElement item in imgElements)
                {
                    HouseImage image = new HouseImage();

                    // data-src is read first and src is the fallback; an img with neither
                    // attribute still adds an image with an empty URL.
                    image.Image = item.GetAttributeString("data-src", string.Empty);
                    if (string.IsNullOrEmpty(image.Image))
                    {
                        image.Image = item.GetAttributeString("src", string.Empty);
                    }

                    data.AddPictureByHouseImage(image);
                }
            }
        }

        /// <summary>
        /// The loop scans for each "big":" marker, takes the text up to the next quote, and starts
        /// the following search from that closing quote, so no value is read twice. It stops once
        /// IndexOf returns -1.
        /// </summary>
        private static void LoadImageType(string imgJS, HouseImageEnum houseImageEnum, ref HouseData data)
        {
            int index = 0;
            int startIndex = 0;
            string strEncode = "\"big\":\"";
            string strEnd = "\"";

            while (index > -1)
            {
                index = imgJS.IndexOf(strEncode, startIndex);
                if (index > -1)
                {
                    startIndex = imgJS.IndexOf(strEnd, index + strEncode.Length);

                    if (startIndex > index)
                    {
                        string content = imgJS.Substring(index + strEncode.Length, startIndex - index - strEncode.Length);
                        // Backslashes from JSON escaping are removed, so "a\/b.jpg" becomes
                        // "a/b.jpg".
                        content = FFHelper.ClearStrings(content, "\\");
                        LoadImageItem(content, houseImageEnum, ref data);
                    }
                }
            }
        }
        /// <summary>
        /// Sends the image to the list for its type; an enum value not listed in the switch is
        /// dropped without being added anywhere.
        /// </summary>
        private static void LoadImageItem(string item, HouseImageEnum houseImageEnum, ref HouseData data)
        {
            HouseImage houseImage = new HouseImage();
            houseImage.Image = item;
            houseImage.ImageType = houseImageEnum;

            switch (houseImageEnum)
            {
                case HouseImageEnum.PrivateImage:
                    data.Images.Add(houseImage);
                    break;
                case HouseImageEnum.HouseTypeImage:
                    data.HouseTypeImages.Add(houseImage);
                    break;
                case HouseImageEnum.AreaImage:
                    data.AreaImages.Add(houseImage);
                    break;
            }
        }
    }
}
