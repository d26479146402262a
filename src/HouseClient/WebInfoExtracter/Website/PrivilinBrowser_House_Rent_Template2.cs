/*
 * Extracts a residential rent listing in layout 2 into a HouseData object. GetDetailResult cuts
 * the page HTML between fixed marker strings with FFHelper, then parses each piece through
 * PerDataExtracter or copies its text into data's fields. A field stays as it was when its marker
 * is missing. The local htmlcodetmpInfo first holds the info block, used for price, summary,
 * furnishings, community and agent, and is then reused for the house block, used for address,
 * layout and rent type. The description and photos are read only when the context comes from a
 * browser.
 */
using System;
using HouseClient;
using Openlab.Utils.Html;
using System.Collections.Generic;

namespace HouseClient.WebInfoExtracter.Website
{
    public class PrivilinBrowser_House_Rent_Template2
    {
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            #region Title

            var titleTmpStr = string.Empty;

            // The title is the text after <p> in the "title" part of the houseInfo block, with
            // markup cleared. The trims keep the text between "]" and 发布时间 or 更新时间, and then the
            // text before 房源编号. For example, "[整租] 阳光两居 发布时间…" becomes " 阳光两居 ".
            if (FFHelper.TrySubString1(context.Html, "\"houseInfo\"", "</dt>", out titleTmpStr))
            {
                if (FFHelper.TrySubString1(titleTmpStr, "\"title\"", "", out titleTmpStr))
                {
                    if (FFHelper.TrySubString1(titleTmpStr, "<p>", "", out titleTmpStr))
                    {
                        data.Title = FFHelper.ClearHTML(titleTmpStr);

                        if (data.Title.Contains("]") && data.Title.Contains("发布时间"))
                        {
                            FFHelper.TrySubString1(data.Title, "]", "发布时间", out data.Title);
                        }

                        if (data.Title.Contains("]") && data.Title.Contains("更新时间"))
                        {
                            FFHelper.TrySubString1(data.Title, "]", "更新时间", out data.Title);
                        }

                        if (data.Title.Contains("房源编号"))
                        {
                            FFHelper.TrySubString1(data.Title, "", "房源编号", out data.Title);
                        }
                    }
                }
            }


            // A "title mt5" paragraph, when present, replaces whatever title was found above.
            if (FFHelper.TrySubString1(context.Html, "\"title mt5\"", "</p>", out titleTmpStr))
            {
                if (FFHelper.TrySubString1(titleTmpStr, ">", "", out titleTmpStr))
                {
                    data.Title = FFHelper.ClearHTML(titleTmpStr);
                }
            }

            #endregion

            string htmlcodetmpInfo = string.Empty;
            // The info block ends at class=clear or, failing that, at the quoted "clear" class.
            // The sections that follow search only inside it.
            if (!FFHelper.TrySubString1(context.Html, "\"info floatr\"", "class=clear", out htmlcodetmpInfo))
            {
                FFHelper.TrySubString1(context.Html, "\"info floatr\"", "\"clear\"", out htmlcodetmpInfo);
            }


            #region Price
            var priceTmpStr = string.Empty;
            if (FFHelper.TrySubString1(htmlcodetmpInfo, "\"num red\"", "元", out priceTmpStr) 
                || FFHelper.TrySubString1(htmlcodetmpInfo, "\"num org\"", "元", out priceTmpStr))
            {
                if (FFHelper.TrySubString1(priceTmpStr, ">", "", out priceTmpStr))
                {
                    PerDataExtracter.TryParsePrice(priceTmpStr, ref data);
                }
            }
            #endregion

            #region Private

            var pivateTmpStr = string.Empty;

            FFHelper.TrySubString1(htmlcodetmpInfo, "房屋概况：", "</span>", out pivateTmpStr);
            // Each '-' piece goes to the first test it passes, in the order area, 装修, 层,
            // direction. For "85㎡-精装修-6/18层-南北", "85" goes to TryParseBuildArea, "精装修" becomes
            // FitmentType, "6/18" goes to TryParseHouseFloor and "南北" becomes HouseOri. A piece
            // such as "南向3层" counts as a floor.
            foreach (var item in pivateTmpStr.Split('-'))
            {
                var cItem = item;
                if (cItem.ContainsString("㎡") || cItem.ContainsString("平米"))
                {
                    var cStr = string.Empty;
                    if (!FFHelper.TrySubString1(cItem, "", "㎡", out cStr))
                    {
                        FFHelper.TrySubString1(cItem, "", "平米", out cStr);
                    }
                    PerDataExtracter.TryParseBuildArea(cStr, ref data);
                }
                else if (cItem.ContainsString("装修"))
                {
                    data.FitmentType = cItem;
                }
                else if (cItem.ContainsString("层"))
                {
                    var cStr = string.Empty;
                    if (FFHelper.TrySubString1(cItem, "", "层", out cStr))
                    {
                        PerDataExtracter.TryParseHouseFloor(cStr, ref data);
                    }
                }
                else if (cItem.ContainsString("东") || cItem.ContainsString("南")
                    || cItem.ContainsString("西") || cItem.ContainsString("北"))
                {
                    data.HouseOri = cItem;
                }
            }

            #endregion

            #region 家具家电
            var jiajuTmpstr = string.Empty;
            // Both the 家具家电 and 生活配置 lists are appended to HouseHave, split on the ASCII comma
            // only. Entries are not de-duplicated, and an empty cleared string adds one empty
            // entry.
            if (FFHelper.TrySubString1(htmlcodetmpInfo, "家具家电：", "</li>", out jiajuTmpstr))
            {
                jiajuTmpstr = FFHelper.ClearHtmlAndStrings(jiajuTmpstr, new string[] { "暂无信息" });
                data.RentData.HouseHave.AddRange(jiajuTmpstr.Split(','));
            }
            if (FFHelper.TrySubString1(htmlcodetmpInfo, "生活配置：", "</li>", out jiajuTmpstr))
            {
                jiajuTmpstr = FFHelper.ClearHtmlAndStrings(jiajuTmpstr, new string[] { "暂无信息" });
                data.RentData.HouseHave.AddRange(jiajuTmpstr.Split(','));
            }
            #endregion

            var commTmpStr = string.Empty;
            // Anchors between 区： and [ are read by position into AreaName, Wymc and CommName.
            // Missing anchors leave those fields unchanged.
            if (FFHelper.TrySubString1(htmlcodetmpInfo, "区：", "[", out commTmpStr))
            {
                var commTmpList = FFHelper.SplitByHtmlElement(commTmpStr, "a");
                if (commTmpList.Count > 0)
                {
                    data.AreaName = commTmpList[0];
                }
                if (commTmpList.Count > 1)
                {
                    data.Wymc = commTmpList[1];
                }
                if (commTmpList.Count > 2)
                {
                    data.CommName = commTmpList[2];
                }
            }

            #region 房产经纪人
            var jjrTmpStr = string.Empty;
            // The phone number is cut from the text before the "name marker and the agent's name
            // from the text after it. Both pass through ClearHTML.
            if (FFHelper.TrySubString1(htmlcodetmpInfo, "\"phoneBg", "</p>", out jjrTmpStr))
            {
                string jjr2Str = string.Empty;
                if (FFHelper.TrySubString1(jjrTmpStr, "", "\"name", out jjr2Str))
                {
                    if (FFHelper.TrySubString2(jjr2Str, "", "<", out jjr2Str))
                    {
                        if (FFHelper.TrySubString1(jjr2Str, ">", "", out jjr2Str))
                        {
                            data.CustomerData.CustomerTel = FFHelper.ClearHTML(jjr2Str);
                        }
                    }
                }
                string jjr3Str = string.Empty;
                if (FFHelper.TrySubString1(jjrTmpStr, "\"name", "", out jjr3Str))
                {
                    if (FFHelper.TrySubString2(jjr3Str, ">", "", out jjr3Str))
                    {
                        data.CustomerData.Customer = FFHelper.ClearHTML(jjr3Str);
                    }
                }

            }
            #endregion

            #region 房源信息
            // From here on htmlcodetmpInfo holds the Huxing floatl list, so later lookups,
            // including the 整租 test, search that block. The layout label must match "户 型：" with
            // its space.
            FFHelper.TrySubString1(context.Html, "\"Huxing floatl\"", "</ul>", out htmlcodetmpInfo);
            if (FFHelper.TrySubString1(htmlcodetmpInfo, "址：", "</li>", out commTmpStr))
            {
                data.Address = FFHelper.ClearHTML(commTmpStr);
            }
            if (FFHelper.TrySubString1(htmlcodetmpInfo, "户 型：", "</li>", out commTmpStr))
            {
                PerDataExtracter.TryParseHouseType1(commTmpStr, ref data);
            }
            #endregion

            // Any house block text lacking 整租 is recorded as 合租.
            if (FFHelper.ContainsString(htmlcodetmpInfo, "整租"))
            {
                data.RentData.RentType = RentType.整租;
            }
            else
            {
                data.RentData.RentType = RentType.合租;
            }

            #region 房源描述
            if (context.IsBrowser)
            {
                HtmlElement detailcontent_he = null;
                // Content keeps the div's HTML, markup included.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.tagname_classvalue, "div", "Introduce floatr", ref detailcontent_he))
                {
                    data.Content = detailcontent_he.HTML;
                }
            }
            #endregion

            //图片
            #region 图片
            #region IsBrowser
            if (context.IsBrowser)
            {
                var tmpStr = string.Empty;
                // Script photos: the text between "Products": and }; is split into entries, and
                // the first quoted string in each entry is its URL. Entries mentioning 户型 become
                // floor plans, entries mentioning 小区 become community images, and all others
                // become house photos.
                if (FFHelper.TrySubString1(context.Html, "\"Products\":", "};", out tmpStr))
                {
                    var tmpList = FFHelper.Split(tmpStr, "{\"PhotoUrl\":", "}");
                    foreach (var item in tmpList)
                    {
                        var cItem = item;

                        var image100Str = string.Empty;

                        FFHelper.TrySubString1(cItem, "\"", "\"", out image100Str);

                        HouseImage cImg = new HouseImage();
                        cImg.Image = image100Str;
                        if (cItem.ContainsString("户型"))
                        {
                            cImg.ImageType = HouseImageEnum.户型图;
                            data.HouseTypeImages.Add(cImg);
                        }
                        else if (cItem.ContainsString("小区"))
                        {
                            cImg.ImageType = HouseImageEnum.小区图;
                            data.AreaImages.Add(cImg);
                        }
                        else
                        {
                            cImg.ImageType = HouseImageEnum.房屋图;
                            data.Images.Add(cImg);
                        }
                    }
                }

                #region imgList2
                HtmlElement imgList_he = null;
                // Photos from the img01 divs under imgList are classified by the same text test.
                // They are appended after the script photos without checking for URLs already
                // added.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.tagname_idvalue, "div", "imgList", ref imgList_he))
                {
                    foreach (HtmlElement item in imgList_he.GetElementsByTagName("div"))
                    {
                        if (item.CssClass.EqualsString("img01"))
                        {
                            HtmlElement imgImg_he = null;

                            if (OpenlabHtmlHelper.TryGetHtmlElement(item, TryGetHEByTagEnum.tagname_namevalue, "img", "ImgList", ref imgImg_he))
                            {
                                string thisImage = imgImg_he.GetAttributeString("src", "");

                                var cImg = new HouseImage();
                                cImg.Image = thisImage;

                                if (item.HTML.ContainsString("户型"))
                                {
                                    cImg.ImageType = HouseImageEnum.户型图;
                                    data.HouseTypeImages.Add(cImg);
                                }
                                else if (item.HTML.ContainsString("小区"))
                                {
                                    cImg.ImageType = HouseImageEnum.小区图;
                                    data.AreaImages.Add(cImg);
                                }
                                else
                                {
                                    cImg.ImageType = HouseImageEnum.房屋图;
                                    data.Images.Add(cImg);
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            #endregion
            #endregion
        }
    }
}
