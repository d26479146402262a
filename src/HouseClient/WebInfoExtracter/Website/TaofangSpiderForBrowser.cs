/*
 * Fills a HouseData from a listing page. The class is itself a HouseData: GetSellData and
 * GetRentData both wrap the browser in a CollectContext with UTF-8 and pass this object to the
 * static GetData. That static method decides rent or sale from the URL and reads the title, a
 * detail block, breadcrumbs and agent fields. It reads fitment, orientation, age, facilities,
 * description and photos only when IsBrowser holds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    public class TaofangSpiderForBrowser : HouseData
    {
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
            // Encoding.UTF8 is always passed to CollectContext, and the parsed fields land on this
            // instance.
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // Rent versus sale comes from the URL, not from which override was called. Any URL
            // containing 'zufang' is Rent, and every other URL is Sell.
            if(FFHelper.ContainsString(context.PageUrl,"zufang"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            //标题
            string h3Str = string.Empty;
            // The title is cut from the title tag up to '_' with TrySubString3, unlike the other
            // lookups.
            if (FFHelper.TrySubString3(context.Html, "<title>", "_", out h3Str))
            {
                data.Title = FFHelper.ClearHTML(h3Str);
            }

            //价格
            string xqStr = string.Empty;
            // The return value is ignored, so the later xqStr lookups run on whatever the out
            // parameter holds and search only the detail-r to mfoot block.
            FFHelper.TrySubString1(context.Html, "\"detail-r\"", "\"mfoot\"", out xqStr);

            string tmp1 = string.Empty;
            if (FFHelper.TrySubString1(xqStr, "￥", "</em>", out tmp1))
            {
                PerDataExtracter.TryParsePrice(tmp1, ref data);
            }

            //户型
            string tmp3 = string.Empty;
            if (FFHelper.TrySubString1(xqStr, "型：", "</span>", out tmp3))
            {
                PerDataExtracter.TryParseHouseType1(tmp3, ref data);
            }

            //面积
            string tmp2 = string.Empty;
            if (FFHelper.TrySubString1(xqStr, "积：", "㎡", out tmp2))
            {
                PerDataExtracter.TryParseBuildArea(tmp2, ref data);
            }

            //楼层
            string tmp4 = string.Empty;
            if (FFHelper.TrySubString1(xqStr, "层：", "</span>", out tmp4))
            {
                PerDataExtracter.TryParseHouseFloor(tmp4, ref data);
            }

            //区域
            string tmp5 = string.Empty;
            if (FFHelper.TrySubString1(xqStr, "区：", "</a>", out tmp5))
            {
                tmp5 = FFHelper.ClearHTML(tmp5);
                data.AreaName = tmp5;
            }

            //楼盘名,小区名
            if (FFHelper.TrySubString1(context.Html, "\"crumbs-links\"", "</p>", out tmp5))
            {
                if (FFHelper.TrySubString1(tmp5, ">", "", out tmp5))
                {
                    tmp5 = tmp5.Replace("</a>", ";");
                    tmp5 = FFHelper.ClearHtmlAndStrings(tmp5, "&raquo", "二手房", "租房");
                    string[] names = tmp5.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    // Each '</a>' becomes ';', and ClearHtmlAndStrings also strips '&raquo' and
                    // the two category words. Pieces at index 2 and 3 go to Wymc and CommName. For
                    // example, five crumbs give pieces 0 to 4, and the third and fourth are used;
                    // with three pieces, CommName stays unchanged.
                    if (names.Length > 2)
                    {
                        data.Wymc = names[2];
                    }
                    if (names.Length > 3)
                    {
                        data.CommName = names[3];
                    }
                }
            }

            //地址
            if (FFHelper.TrySubString1(xqStr, "址：", "</span>", out tmp5))
            {
                tmp5 = FFHelper.ClearHTML(tmp5);
                data.Address = tmp5;
            }

            string tmpTel = string.Empty;
            // Phone and agent name are searched in the whole page, not in xqStr.
            if (FFHelper.TrySubString1(context.Html, "电话：", "</em>", out tmpTel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(tmpTel);
            }
            if (FFHelper.TrySubString1(context.Html, "\"agent-name\"", "</span>", out tmpTel))
            {
                if (FFHelper.TrySubString1(tmpTel, ">", "", out tmpTel))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(tmpTel);
                }
            }

            if (context.IsBrowser)
            {
                //装修程度
                string tmpZx = string.Empty;
                if (FFHelper.TrySubString1(xqStr, "修：", "</span>", out tmpZx))
                {
                    data.FitmentType = FFHelper.ClearHTML(tmpZx);
                }

                //朝向
                string tmpCx = string.Empty;
                if (FFHelper.TrySubString1(xqStr, "向：", "</span>", out tmpCx))
                {
                    data.HouseOri = FFHelper.ClearHTML(tmpCx);
                }

                //年代
                string tmpNd = string.Empty;
                if (FFHelper.TrySubString1(xqStr, "年代：", "</span>", out tmpNd))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(tmpNd);
                }

                //配套设施
                string tmpSs = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "设施：", "</p>", out tmpSs))
                {
                    tmpSs = FFHelper.ClearHTML(tmpSs);
                    // Facilities are split on '、' and backslash with empty pieces removed, then
                    // appended to RentData.HouseHave.
                    data.RentData.HouseHave.AddRange(tmpSs.Split(new char[] { '、', '\\' }, StringSplitOptions.RemoveEmptyEntries));
                }

                //房源分析
                HtmlElement fywj = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Q_ClassIntoAntherTag, "div", "description", ref fywj))
                {
                    // fywj is both the search root and the ref output, so after this lookup it is
                    // the mbody div inside the description div. Content is set only when this
                    // inner lookup succeeds.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(fywj,TryGetHEByTagEnum.Q_Class,"div","mbody",ref fywj))
                    {
                        // A fixed closing sentence is removed from the description HTML with
                        // ClearStrings before it is stored.
                        data.Content = FFHelper.ClearStrings(fywj.HTML, "联系我时，请说是在淘房网上看到的，谢谢。");
                    }
                }

                HtmlElement fyxj = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Q_Class, "div", "detail-info de-photos", ref fyxj))
                {
                    List<HtmlElement> imgs = fyxj.GetElementsByTagName("img");
                    foreach (HtmlElement img in imgs)
                    {
                        HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
        }
    }
}
