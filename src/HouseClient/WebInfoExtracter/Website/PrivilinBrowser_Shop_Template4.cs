/*
 * Fills a HouseData from a shop listing page. It reads the title, then a block between the
 * inforTxt and tool markers holding price or rent, area, layout, floor, names, area name and
 * address, and then an agent block. When IsBrowser holds, it also reads property type, age,
 * orientation, fitment, facilities, description and pictures. Each field is written only when its
 * markers are found. Pictures come from two sources: img tags anywhere in the page carrying
 * detailimgiserror, sorted by alt text into three lists, and the thumbnail div, whose images go
 * through AddPictureByHouseImage.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils.Html;
namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 预览器采集，房天下商铺模板,出租的格式
    /// </summary>
    public class PrivilinBrowser_Shop_Template4
    {
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            string h = context.Html;
            string tmp = string.Empty;
            if (FFHelper.TrySubString1(h, "\"title\"", "</h1>", out tmp))
            {
                if (FFHelper.TrySubString1(tmp, ">", "", out tmp))
                {
                    //标题
                    data.Title = FFHelper.ClearHTML(tmp);
                }
            }
            string jgStr = string.Empty;
            // jgStr holds the inforTxt-to-tool block. Most detail fields, and the later IsBrowser
            // lookups for age, orientation and fitment, search only inside it.
            if (FFHelper.TrySubString1(h, "\"inforTxt\"", "\"tool\"", out jgStr))
            {
                //价格
                string tmp1 = string.Empty;
                if (FFHelper.TrySubString1(jgStr, "价：", "万", out tmp1))
                {
                    PerDataExtracter.TryParsePrice(tmp1, ref data);
                }
                // Both the sale label ending at '万' and the rent label ending at '元' are tried. If
                // both are present, TryParsePrice runs twice on the same data, with the rent
                // second.
                if (FFHelper.TrySubString1(jgStr, "金：", "元", out tmp1))
                {
                    PerDataExtracter.TryParsePrice(tmp1, ref data);
                }


                //面积
                string tmp2 = string.Empty;
                if (FFHelper.TrySubString1(jgStr, "面积：", "㎡", out tmp2))
                {
                    PerDataExtracter.TryParseBuildArea(tmp2, ref data);
                }

                //户型
                string tmp3 = string.Empty;
                // The layout label includes the preceding '>', and the value is parsed by
                // TryParseHouseType1, not the TryParseHouseType2 used by the house sale template.
                if (FFHelper.TrySubString1(jgStr, ">型：", "</dd>", out tmp3))
                {
                    PerDataExtracter.TryParseHouseType1(tmp3, ref data);
                }

                //楼层
                string tmp4 = string.Empty;
                if (FFHelper.TrySubString1(jgStr, "层：", "</dd>", out tmp4))
                {
                    PerDataExtracter.TryParseHouseFloor(tmp4, ref data);
                }

                //楼盘名,小区名
                string tmp5 = string.Empty;
                // The '||' tries the shop-name label only when the building-name label is missing.
                // Inside the parentheses, each '</a>' becomes ';', so the split gives the first
                // name to Wymc and the second to CommName.
                if (FFHelper.TrySubString1(jgStr, "楼盘名称：", "</dt>", out tmp5) || FFHelper.TrySubString1(jgStr, "商铺名称：", "</dt>", out tmp5))
                {
                    if (FFHelper.TrySubString1(tmp5, "(", ")", out tmp5))
                    {
                        tmp5 = tmp5.Replace("</a>", ";");
                        tmp5 = FFHelper.ClearHTML(tmp5);
                        string[] names = tmp5.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        if (names.Length > 0)
                        {
                            data.Wymc = names[0];
                        }
                        if (names.Length > 1)
                        {
                            data.CommName = names[1];
                        }
                    }
                }

                //区域
                if (FFHelper.TrySubString1(jgStr, "楼盘名称：", "</dt>", out tmp5) || FFHelper.TrySubString1(jgStr, "商铺名称：", "</dt>", out tmp5))
                {
                    tmp5 = FFHelper.ClearHTML(tmp5);
                    // When the cleaned label text contains '(', it is cut again with an empty
                    // start marker and '(' as the end. The if body is empty, so tmp5 takes
                    // whatever the out parameter holds, whether or not the call reports success.
                    if (FFHelper.ContainsString(tmp5, "("))
                    {
                        if (FFHelper.TrySubString1(tmp5, "", "(", out tmp5))
                        { }
                    }
                    data.AreaName = tmp5;
                }

                //地址
                if (FFHelper.TrySubString1(jgStr, "址：", "</dt>", out tmp5))
                {
                    tmp5 = FFHelper.ClearHTML(tmp5);
                    data.Address = tmp5; //地址
                }
            }

            string agentStr = string.Empty;
            // Agent name and mobile are searched inside the agentInf block ending at '</div>'. The
            // page-wide mobilecode fallback is tried only when this block exists but has no '机：'
            // label.
            if (FFHelper.TrySubString1(h, "\"agentInf\"", "</div>", out agentStr))
            {
                string tmp1 = string.Empty;
                if (FFHelper.TrySubString1(agentStr, "人：", "</", out tmp1))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(tmp1); //经纪人姓名
                }

                string tmp2 = string.Empty;
                if (FFHelper.TrySubString1(agentStr, "机：", "</", out tmp2))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(tmp2);
                }
                else
                {
                    if (FFHelper.TrySubString1(h, "\"mobilecode\"", "</", out tmp2))
                    {
                        if (FFHelper.TrySubString1(tmp2, ">", "", out tmp2))
                        {
                            data.CustomerData.CustomerTel = FFHelper.ClearHTML(tmp2); //经纪人电话
                        }
                    }
                }
            }


            if (context.IsBrowser)
            {
                string xxkx = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "物业类型：", "</dd>", out xxkx))
                {
                    // A property type containing '别墅' sets SubType to House_Sell_Villa, overriding
                    // the House_Rent_Shop value that PrivilinBrowser_Shop set before calling this
                    // method.
                    if (FFHelper.ContainsString(xxkx, "别墅"))
                    {
                        data.SubType = HouseDataSubType.House_Sell_Villa;
                    }
                }
                
                string fwnl = string.Empty;
                if (FFHelper.TrySubString1(jgStr, "代：", "年", out fwnl))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(fwnl);
                }

                string fwcx = string.Empty;
                if (FFHelper.TrySubString1(jgStr, "向：", "</dd>", out fwcx))
                {
                    data.HouseOri = FFHelper.ClearHTML(fwcx);
                }

                string zxcd = string.Empty;
                if (FFHelper.TrySubString1(jgStr, "修：", "</dd>", out zxcd))
                {
                    zxcd = FFHelper.ClearHTML(zxcd);
                    if (FFHelper.ContainsString(zxcd, "("))
                    {
                        // This uses the same cut as the area name: fitment text is reduced with
                        // '(' as the end marker, and the return value is ignored.
                        FFHelper.TrySubString1(zxcd, "", "(", out zxcd);
                    }
                    data.FitmentType = zxcd;
                }

                string fwss = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "配套设施：", "</dt>", out fwss))
                {
                    fwss = FFHelper.ClearHTML(fwss);
                    data.RentData.HouseHave.AddRange(fwss.Split(new char[] { ',' }));
                }

                HtmlElement fywj = null;
                // Content keeps the raw HTML of the hsPro-pos div, which is located with
                // Q_ClassIntoAntherTag.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Q_ClassIntoAntherTag, "div", "hsPro-pos", ref fywj))
                {
                    data.Content = fywj.HTML;
                }

                // Scans every img in the page, not only the listing block. Only those whose HTML
                // contains detailimgiserror are collected, and they go straight into the lists
                // without AddPictureByHouseImage.
                List<HtmlElement> imgs  = context.HtmlDocument.GetElementsByTagName("img");
                foreach(HtmlElement img0 in imgs)
                {
                    HtmlElement img = img0;
                    if(FFHelper.ContainsString(img.HTML,"detailimgiserror"))
                    {
                        string alt = img.GetAttributeString("alt","");

                        HouseImage imgData = new HouseImage();

                        // An alt containing '型' files the src as a floor-plan image, and any other
                        // non-empty alt files it as a house photo. With no alt, the URL is taken
                        // from the single-quoted text in the onerror attribute and filed as an
                        // area image.
                        if(FFHelper.ContainsString(alt,"型"))
                        {
                            imgData.Image = img.GetAttributeString("src", "");
                            imgData.ImageType = HouseImageEnum.House_Type_Image;
                            data.HouseTypeImages.Add(imgData);
                        }
                        else if(!string.IsNullOrEmpty(alt))
                        {
                            imgData.Image = img.GetAttributeString("src","");
                            imgData.ImageType = HouseImageEnum.House_House_Image;
                            data.Images.Add(imgData);
                        }
                        else
                        {
                            string onError = img.GetAttributeString("onerror", "");
                            FFHelper.TrySubString1(onError, "'", "'", out onError);
                            imgData.Image = onError;
                            imgData.ImageType = HouseImageEnum.House_Area_Image;
                            data.AreaImages.Add(imgData);
                        }
                    }
                }
                HtmlElement fyxjsy = null;
                List<HtmlElement> imgs1 = null;
                // Thumbnail images are added through AddPictureByHouseImage, separately from the
                // three lists filled above.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Q_Class, "div", "thumbnail",ref fyxjsy))
                {
                    imgs1 = fyxjsy.GetElementsByTagName("img");
                    foreach (HtmlElement img in imgs1)
                    {
                        HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
        }
    }
}
