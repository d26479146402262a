/*
 * Extracts listing fields from a detail page into HouseData. The sub type comes from the URL, and
 * rent versus sale comes from which price label is present. The instance overrides wrap the
 * browser in a UTF-8 CollectContext and fill this object, and the static GetData works on any
 * context. Most fields are cut from the attribute block between attribute_div and content_title,
 * while title, description and photos come from the full page. Fitment, facilities, description
 * and photos are read only for browser-backed contexts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;
using System.Windows.Forms;
using Openlab.Utils;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    public class XiaomayiSpiderForBrowser : HouseData
    {
        #region Methods

        public override void GetSellData(WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            GetData(browser);
        }

        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, System.Text.Encoding.UTF8);

            GetData(context, this);
        }

        /// <summary>
        /// 用WebBrowser抓取资料的共有方法
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        public static void GetData(CollectContext context, HouseData data)
        {
            // dianmian is checked before xiezilou, so a URL containing both gets DianMian. ZhuZhai
            // is the fallback for all other URLs.
            if (context.PageUrl.ContainsString("dianmian"))
            {
                data.SubType = HouseDataSubType.DianMian;
            }
            else if (context.PageUrl.ContainsString("xiezilou"))
            {
                data.SubType = HouseDataSubType.ShowCase;
            }
            else
            {
                data.SubType = HouseDataSubType.ZhuZhai;
            }

            //标题
            string title = string.Empty;
            if (context.Html.TrySubString1("info_title", "</h1>", out title))
            {
                // The title is the text after the h1 opening tag inside the info_title block,
                // stored without HTML cleaning.
                if (title.TrySubString1("<h1>", "", out title))
                {
                    data.Title = title;
                }
            }

            //价格
            string xiaoFang = string.Empty;
            // Every field from price through facilities is read only from this attribute block.
            context.Html.TrySubString1("attribute_div", "content_title", out xiaoFang);

            string price = string.Empty;
            // DataType is set only from the price label: 金： means rent, and 价： or 格： means sale.
            // With none of these labels, DataType and the price are left unchanged.
            if (xiaoFang.TrySubString1("金：", "</span>", out price))//租赁
            {
                data.DataType = HouseDataType.RentData;
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            else if (xiaoFang.TrySubString1("价：", "</span>", out price) || xiaoFang.TrySubString1("格：", "</span>", out price))//出售
            {
                data.DataType = HouseDataType.SellData;
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            //面积
            string buildArea = string.Empty;
            if (xiaoFang.TrySubString1("积：", "</span>", out buildArea))
            {
                PerDataExtracter.TryParseBuildArea(buildArea, ref data);
            }

            //户型
            string houseType = string.Empty;
            if (xiaoFang.TrySubString1("型：", "</dt>", out houseType))
            {
                PerDataExtracter.TryParseHouseType1(houseType, ref data);
            }

            //楼层
            string floorStr = string.Empty;
            if (xiaoFang.TrySubString1("层：", "</dt>", out floorStr))
            {
                PerDataExtracter.TryParseHouseFloor(floorStr, ref data);
            }

            //区域、物业、小区
            string area = string.Empty;
            if (xiaoFang.TrySubString1("域：", "</dt>", out area))
            {
                // &nbsp; separates the parts, so it becomes ';' before tags are stripped. For
                // "A&nbsp;B", Wymc is A and CommName is B, and empty pieces are dropped.
                area = area.Replace("&nbsp;", ";").ClearHTML();
                string[] areaArr = area.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (areaArr.Length > 0)
                {
                    data.Wymc = areaArr[0];
                }
                if (areaArr.Length > 1)
                {
                    data.CommName = areaArr[1];
                }
            }

            if (xiaoFang.TrySubString1("名称：", "</dt>", out area))
            {
                data.AreaName = area.ClearHTML();
            }

            if (xiaoFang.TrySubString1("址：", "</dt>", out area))
            {
                data.Address = area.ClearHTML();
            }

            //联系人
            string customer = string.Empty;
            if (xiaoFang.TrySubString1("人：", "</span>", out customer))
            {
                data.CustomerData.Customer = customer.ClearHtmlAndStrings("(个人)");
            }

            //联系电话
            string tel = string.Empty;
            // Cleaned text longer than 20 characters makes the cut be retried from the narrower
            // 电话：</em> marker before the phone is stored.
            if (xiaoFang.TrySubString1("电话：", "</i>", out tel))
            {
                tel = tel.ClearHTML();
                if (tel.Length > 20)
                {
                    if (xiaoFang.TrySubString1("电话：</em>", "</i>", out tel))
                    {
                        tel = tel.ClearHTML();
                    }
                }
                data.CustomerData.CustomerTel = tel;
            }

            if (context.IsBrowser)
            {
                //装修程度
                string fitmentType = string.Empty;
                if (xiaoFang.TrySubString1("装修程度：", "</dt>", out fitmentType))
                {
                    data.FitmentType = fitmentType.ClearHTML();
                }

                //设施
                string sheShi = string.Empty;
                if (xiaoFang.TrySubString1("设施：", "</dt>", out sheShi))
                {
                    sheShi = sheShi.ClearHTML();
                    // Facilities on this site are split on '/' and appended to HouseHave.
                    data.RentData.HouseHave.AddRange(sheShi.Split(new char[] { '/' }));
                }
                //房屋描述
                HtmlElement eleDesc = null;
                // The description keeps the div's HTML rather than plain text.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.AttrClass, "div", @"cc mt10 f14 info_content", ref eleDesc))
                {
                    data.Content = ((HtmlNode)eleDesc).HTML;
                }

                HtmlElement elePic = context.HtmlDocument.GetElementById("IPhotoList");

                if (elePic != null)
                {
                    foreach (HtmlElement eleImg in elePic.GetElementsByTagName("img"))
                    {
                        HouseImage houseImg = PerDataExtracter.ParseHouseImageByImageHtmlElement(eleImg);
                        // Image paths are resolved against the detail page URL, so relative src
                        // values become absolute.
                        houseImg.Image = houseImg.Image.GetAbsoluteUrl(context.PageUrl);
                        data.AddPictureByHouseImage(houseImg);
                    }
                }
            }

        }

        #endregion Methods
    }
}
