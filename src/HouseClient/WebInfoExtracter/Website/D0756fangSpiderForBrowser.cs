/*
 * Reads one listing detail page into a HouseData by cutting text between fixed markers in the raw
 * HTML. The sale and rent browser overrides both call GetData(browser), which wraps the WebBrowser
 * in a UTF-8 CollectContext and calls the static GetData with this object as the target; the
 * static form also accepts a context built elsewhere. Most fields come from the slice between the
 * "infos_" and "informations" markers, while title and contact data come from the whole page.
 * Decoration, orientation, age, description and images are read only when the context reports
 * IsBrowser.
 */
using System.Text;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class D0756fangSpiderForBrowser : HouseData
    {
        #region IHouseData 成员

        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        #endregion

        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            string tempStr = string.Empty;

            //标题
            if (FFHelper.TrySubString1(context.Html, "\"house_name\"", "<", out tempStr))
            {
                if (FFHelper.TrySubString1(tempStr, ">", "", out tempStr))
                {
                    data.Title = FFHelper.ClearHTML(tempStr);
                }
            }

            string infosHtml = string.Empty;
            // The result of this cut is not checked; the field lookups below search only
            // infosHtml, so a label that appears outside that block is not picked up.
            FFHelper.TrySubString1(context.Html, "\"infos_\"", "\"informations", out infosHtml);
            //价格
            if (FFHelper.TrySubString1(infosHtml, "金：", "元", out tempStr))
            {
                PerDataExtracter.TryParsePrice(tempStr, ref data);
                data.DataType = HouseDataType.RentData;
            }
            if (FFHelper.TrySubString1(infosHtml, "\"money\"", "万", out tempStr))
            {
                if (FFHelper.TrySubString1(tempStr, ">", "", out tempStr))
                {
                    PerDataExtracter.TryParsePrice(tempStr, ref data);
                    data.DataType = HouseDataType.SellData;
                }
            }

            //面积
            if (FFHelper.TrySubString1(infosHtml, "积：", "㎡", out tempStr))
            {
                PerDataExtracter.TryParseBuildArea(tempStr, ref data);
            }

            //户型
            if (FFHelper.TrySubString1(infosHtml, "户型：", "</li>", out tempStr))
            {
                PerDataExtracter.TryParseHouseType1(tempStr, ref data);
            }
            //楼层
            if (FFHelper.TrySubString1(infosHtml, "层：", "</li>", out tempStr))
            {
                PerDataExtracter.TryParseHouseFloor(tempStr, ref data);
            }

            //区域
            if (FFHelper.TrySubString1(infosHtml, "区域：", "</li>", out tempStr))
            {
                data.Wymc = FFHelper.ClearHTML(tempStr);
            }
            //小区
            if (FFHelper.TrySubString1(infosHtml, "小区：", "</li>", out tempStr))
            {
                data.AreaName = FFHelper.ClearHTML(tempStr);
            }

            //地址
            if (FFHelper.TrySubString1(infosHtml, "地址：", "</li>", out tempStr))
            {
                data.Address = FFHelper.ClearHtmlAndStrings(tempStr, "地图");
            }



            //经纪人
            string customer = string.Empty;
            // Contact name and phone come from the tehui_title and tehui_content elements anywhere
            // in the page, each trimmed to the text after the tag's '>'.
            if (FFHelper.TrySubString1(context.Html, "\"tehui_title\"", "<", out customer))
            {
                if (FFHelper.TrySubString1(customer, ">", "", out customer))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                }
            }
            //联系电话
            string customerTel = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"tehui_content\"", "<", out customerTel))
            {
                if (FFHelper.TrySubString1(customerTel, ">", "", out customerTel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
                }
            }

            //浏览器方式
            if (context.IsBrowser)
            {
                string decorate = string.Empty;
                if (FFHelper.TrySubString1(infosHtml, "装修情况：", "</li>", out decorate))
                {
                    data.FitmentType = FFHelper.ClearHTML(decorate);
                }

                string face = string.Empty;
                if (FFHelper.TrySubString1(infosHtml, "朝向：", "</li>", out face))
                {
                    data.HouseOri = FFHelper.ClearHTML(face);
                }

                string age = string.Empty;
                // The year text before 年 is turned into HouseAge by ParseHouseYear.
                if (FFHelper.TrySubString1(infosHtml, "建筑年代：", "年", out age))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(age);
                }
                //描述
                HtmlElement HE介绍 = null;
                // The description is the li matched by AllClass on fangyuanmiaoshu; its HTML is
                // kept minus the 房源描述 heading text.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.AllClass, "li", "fangyuanmiaoshu", ref HE介绍))
                {
                    data.Content = FFHelper.ClearStrings(HE介绍.HTML, "房源描述");
                }

                // Images are gathered from every div whose class equals content, with each src
                // made absolute against the page URL.
                foreach (HtmlElement HE图片列表 in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    if (FFHelper.EqualsString(HE图片列表.CssClass, "content"))
                    {
                        foreach (HtmlElement imgHE in HE图片列表.GetElementsByTagName("img"))
                        {
                            HouseImage houseImage = new HouseImage();
                            houseImage.Image = FFHelper.GetAbsoluteUrl(imgHE.GetAttributeString("src", ""), context.PageUrl);

                            //屏蔽个人发布小区图片
                            if (FFHelper.ContainsString(houseImage.Image, "fyUsers"))
                            {
                                continue;
                            }
                            string altStr = imgHE.GetAttributeString("alt", "");

                            // Order matters here: alt text mentioning 户型 files the image as a
                            // floor plan first, then URLs containing yEstate become community
                            // images, and everything else is interior. For example, a yEstate
                            // image whose alt contains 户型 counts as a floor plan.
                            if (FFHelper.ContainsString(altStr, "户型"))
                            {
                                houseImage.ImageType = HouseImageEnum.户型图;
                                data.HouseTypeImages.Add(houseImage);
                                continue;
                            }

                            if (FFHelper.ContainsString(houseImage.Image, "yEstate"))
                            {
                                houseImage.ImageType = HouseImageEnum.小区图;
                                data.AreaImages.Add(houseImage);
                                continue;
                            }

                            houseImage.ImageType = HouseImageEnum.室内图;
                            data.Images.Add(houseImage);
                        }
                    }
                }
            }
        }
    }
}
