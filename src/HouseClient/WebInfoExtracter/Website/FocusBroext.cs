/*
 * Fills a FocusSpiderForBrowser from the HTML string of a listing page. Extract is the entry
 * point: it builds a short-lived instance that holds the target and the parsed document, sets the
 * data type and calls BindData. BindData then walks known div blocks by class name: attribute
 * paragraphs for price, layout, area, decoration, orientation and floor; list items for community,
 * district and address; the houseInfo element for rent facilities and description; photo blocks;
 * and contact blocks. Fields whose blocks are missing keep their earlier values.
 */
using System;
using System.Collections.Generic;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class FocusBroext
    {
        #region 字段
        /// <summary>
        /// Per-call state that Extract sets once before BindData reads it; each Extract call uses a
        /// new instance.
        /// </summary>
        private FocusSpiderForBrowser _houseData;
        private HtmlDocument _htmlDocument;
        #endregion

        public static void Extract(FocusSpiderForBrowser houseData, HouseDataType type, string html)
        {
            FocusBroext broext = new FocusBroext();
            broext._houseData = houseData;
            broext._htmlDocument = HtmlDocument.Create(html);

            // Any type other than RentData is treated as sale; both branches then run the same
            // BindData.
            if (type == HouseDataType.RentData)
            {
                broext._houseData.DataType = HouseDataType.RentData;
                broext.BindData();
            }
            else
            {
                broext._houseData.DataType = HouseDataType.SellData;
                broext.BindData();
            }
        }

        private void BindData()
        {
            // The title comes from the document's title element, trimmed.
            _houseData.Title = _htmlDocument.TitleElement.Text.Trim();
            HtmlElement divElement = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(_htmlDocument, TryGetHEByTagEnum.CssClass, "div", "boxA clear", ref divElement))
            {
                foreach (HtmlElement pElement in divElement.GetElementsByTagName("p"))
                {
                    // Paragraphs are matched by label in a fixed order, so a paragraph containing
                    // several labels is handled by the first branch that matches. For example,
                    // text with both 户型 and 面积 sets only the layout.
                    if (FFHelper.ContainsString(pElement.Text, "售价") || FFHelper.ContainsString(pElement.Text, "租金"))
                    {
                        string StrText = pElement.Text;
                        // Text from the first '(' onward is cut off before the price is read, so a
                        // bracketed note does not reach GetPrice.
                        if (FFHelper.ContainsString(StrText, "("))
                        {
                            FFHelper.TrySubString1(StrText, "", "(", out StrText);
                        }
                        _houseData.Price = _houseData.GetPrice(HouseData.GetInfo(StrText));
                    }
                    else if (FFHelper.ContainsString(pElement.Text, "户型"))
                    {
                        _houseData.HouseType = new HouseType(HouseData.GetInfo(pElement.Text));
                        // For rent data, a layout line without 整租 marks the rental as 合租;
                        // otherwise RentType is left untouched.
                        if (_houseData.DataType == HouseDataType.RentData)
                        {
                            if (!pElement.Text.Contains("整租"))
                            {
                                _houseData.RentData.RentType = RentType.合租;
                            }
                        }

                    }
                    else if (FFHelper.ContainsString(pElement.Text, "面积"))
                    {
                        _houseData.BuildArea = _houseData.GetAreaSize(HouseData.GetInfo(pElement.Text));
                    }
                    else if (FFHelper.ContainsString(pElement.Text, "装修"))
                    {
                        _houseData.FitmentType = HouseData.GetInfo(pElement.Text);
                    }
                    else if (FFHelper.ContainsString(pElement.Text, "朝向"))
                    {
                        _houseData.HouseOri = HouseData.GetInfo(pElement.Text);
                    }
                    else if (FFHelper.ContainsString(pElement.Text, "楼层"))
                    {
                        string StrText = pElement.Text;
                        // Every 层 character is removed before GetInfo, and ParseFloor writes the
                        // floor and the floor count into HouseFloor through ref parameters.
                        string Strings = FFHelper.ClearStrings(StrText, "层");
                        _houseData.ParseFloor(HouseData.GetInfo(Strings), ref _houseData.HouseFloor.ProFloor, ref _houseData.HouseFloor.FloorNum);
                    }
                }
            }
            //获取区域、地址、小区名
            if (OpenlabHtmlHelper.TryGetHtmlElement(_htmlDocument, TryGetHEByTagEnum.CssClass, "div", "blockLA clear", ref divElement))
            {
                // Once the blockLA clear div is found, every li in the whole document is scanned,
                // not just those inside that div.
                foreach (HtmlElement liElement in _htmlDocument.GetElementsByTagName("li"))
                {
                    if (!string.IsNullOrEmpty(liElement.Text) && liElement.Text.Contains("小区："))
                    {
                        List<HtmlElement> AList = liElement.GetElementsByTagName("a");
                        // The community line must hold exactly three links, read in order as
                        // AreaName, Wymc and CommName; any other count leaves all three unset.
                        if (AList != null && AList.Count == 3)
                        {
                            _houseData.AreaName = AList[0].Text; //小区
                            _houseData.Wymc = AList[1].Text;     //区域 
                            _houseData.CommName = AList[2].Text; //小区名
                        }
                    }
                    else if (!string.IsNullOrEmpty(liElement.Text) && liElement.Text.Contains("地址："))
                    {
                        HtmlElement spanElement = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(liElement, "span", ref spanElement))
                        {
                            _houseData.Address = spanElement.Text; // 地址
                        }
                    }
                }
            }
            //获取图片类型，发布描述
            HtmlElement houseInfoElement = _htmlDocument.GetElementById("houseInfo");
            // Facilities and description are read only when the houseInfo element exists; for rent
            // data each span's text inside it is appended to HouseHave.
            if (houseInfoElement != null)
            {
                if (_houseData.DataType == HouseDataType.RentData)
                {
                    List<HtmlElement> spanList = houseInfoElement.GetElementsByTagName("span");
                    if (spanList != null)
                    {
                        foreach (HtmlElement spanElement in spanList)
                        {
                            _houseData.RentData.HouseHave.Add(spanElement.Text);
                        }
                    }
                }
                //发布描述
                if (OpenlabHtmlHelper.TryGetHtmlElement(_htmlDocument, TryGetHEByTagEnum.CssClass, "div", "jjrTxt", ref divElement))
                {
                    _houseData.Content = divElement.HTML;
                }
            }

            //获取图片
            HtmlElement imgDivElement = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(_htmlDocument, TryGetHEByTagEnum.CssClass, "div", "blockLD", ref imgDivElement))
            {
                List<HtmlElement> ImgHeList = imgDivElement.GetElementsByTagName("p");
                if (ImgHeList.Count > 0)
                {
                    foreach (HtmlElement refs in ImgHeList[0].GetElementsByTagName("img"))
                    {
                        HtmlElement imgElement = refs as HtmlElement;
                        HouseImage houseImage = new HouseImage();
                        // Photo URLs come from the data-url attribute, with an empty string when
                        // it is missing.
                        houseImage.Image = imgElement.GetAttributeString("data-url", string.Empty);
                        // The test looks at the whole blockLD HTML rather than each image: if
                        // houseUnitPic appears anywhere in it, every image in the first paragraph
                        // becomes a floor plan, and otherwise all of them are interior.
                        if (FFHelper.ContainsString(imgDivElement.HTML, "houseUnitPic"))
                        {
                            houseImage.ImageType = HouseImageEnum.户型图;
                            _houseData.HouseTypeImages.Add(houseImage);
                        }
                        else
                        {
                            houseImage.ImageType = HouseImageEnum.室内图;
                            _houseData.Images.Add(houseImage);
                        }
                    }
                }
                if (ImgHeList.Count > 1)
                {
                    // Images in the second paragraph are always filed as interior.
                    foreach (HtmlElement refs in ImgHeList[1].GetElementsByTagName("img"))
                    {
                        HtmlElement imgElement = refs as HtmlElement;
                        HouseImage houseImage = new HouseImage();
                        houseImage.Image = imgElement.GetAttributeString("data-url", string.Empty);
                        houseImage.ImageType = HouseImageEnum.室内图;
                        _houseData.Images.Add(houseImage);
                    }
                }
            }
            HtmlElement imgAreadivElement = null;
            // Every image under the focusInfo element, matched by AllClass, is filed as a
            // community image.
            if (OpenlabHtmlHelper.TryGetHtmlElement(_htmlDocument, TryGetHEByTagEnum.AllClass, "div", "focusInfo", ref imgAreadivElement))
            {
                foreach (HtmlElement area in imgAreadivElement.GetElementsByTagName("img"))
                {
                    HtmlElement imgArea = area as HtmlElement;
                    HouseImage ImgArea = new HouseImage();
                    ImgArea.Image = imgArea.GetAttributeString("data-url", string.Empty);
                    ImgArea.ImageType = HouseImageEnum.小区图;
                    _houseData.AreaImages.Add(ImgArea);
                }
            }
            //获取联系人相关
            if (OpenlabHtmlHelper.TryGetHtmlElement(_htmlDocument, TryGetHEByTagEnum.CssClass, "div", "phone", ref divElement))
            {
                // The phone is the full text of the phone div.
                _houseData.CustomerData.CustomerTel = divElement.Text;
            }
            // The name comes from the first h5 in blockRD; blockRA is tried only when blockRD is
            // missing, taking the text between 主： and the next '<'.
            if (OpenlabHtmlHelper.TryGetHtmlElement(_htmlDocument, TryGetHEByTagEnum.CssClass, "div", "blockRD", ref divElement))
            {
                HtmlElement h5Element = null;
                if (OpenlabHtmlHelper.TryGetTopHtmlElement(divElement, "h5", ref h5Element))
                {
                    _houseData.CustomerData.Customer = h5Element.Text;
                }
            }
            else if (OpenlabHtmlHelper.TryGetHtmlElement(_htmlDocument, TryGetHEByTagEnum.CssClass, "div", "blockRA", ref divElement))
            {
                string Customer = string.Empty;
                if (FFHelper.TrySubString1(divElement.HTML, "主：", "<", out Customer))
                {
                    _houseData.CustomerData.Customer = Customer;
                }
            }

        }
    }
}
