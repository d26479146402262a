/*
 * Parses a gb2312 detail page into a HouseData by cutting text between fixed markers. GetSellData
 * and GetRentData both call the instance GetData, which wraps the browser in a CollectContext and
 * passes this object to the static GetData. The rent or sale type comes from the breadcrumb text.
 * Most fields are read from the block between the "appraise" marker and "house-explain", or from
 * the whole page when that block is absent. Fitment, age, orientation, facilities, description and
 * images are read only when context.IsBrowser holds.
 */
using Openlab.Utils;
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace HouseClient.WebInfoExtracter.Website
{
    public class HzfdcSpiderForBrowser : HouseData
    {
        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }
        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }
        public static void GetData(CollectContext context, HouseData data)
        {
            //类型判断
            string dataTypeArea = string.Empty;
            // The type is set only when the breadcrumb div is found. Without it, DataType keeps
            // whatever value the HouseData already had.
            if (context.Html.TrySubString1("\"g breadcrumb\"", "</div>", out dataTypeArea))
            {
                if (dataTypeArea.Contains("出租"))
                {
                    data.DataType = HouseDataType.RentData;
                }
                else
                {
                    data.DataType = HouseDataType.SellData;
                }
            }


            //因为只有这个站点是提取这个
            string infoHtml = context.Html;
            string slice;
            // infoHtml starts as the full page, so every lookup below still has text to search
            // when the block markers are missing.
            if (context.Html.TrySubString1("\"appraise\"", "house-explain", out slice))
            {
                infoHtml = slice;
            }

            //取值
            string title = string.Empty;
            // The title is the text between the first ">" and the next "<" in the block, that is,
            // the text right after the tag carrying the "appraise" marker.
            if (infoHtml.TrySubString1(">", "<", out title))
            {
                data.Title = title.ClearHTML();
            }

            // Rent is tried first, and the total-price label only when no rent label exists, so at
            // most one price is parsed per page.
            string priceStr = string.Empty;
            //租金：<span class="yellow xx16"><strong>面议</strong></span>
            if (infoHtml.TrySubString1("租金：", "</span>", out priceStr))
            {
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }//价格：<strong>150万</strong>
            else if (infoHtml.TrySubString1("总价：", "</span>", out priceStr))
            {
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }

            string areaStr = string.Empty;
            // The area slice stops at the first capital "M" after the label, so a value written as
            // "89M²" gives "89".
            if (infoHtml.TrySubString1("面积：", "M", out areaStr))
            {
                PerDataExtracter.TryParseBuildArea(areaStr, ref data);
            }

            string structStr = string.Empty;
            if (infoHtml.TrySubString1("房型：", "</span>", out structStr))
            {               
                PerDataExtracter.TryParseHouseType1(structStr, ref data);

            }

            string houseFloorStr = string.Empty;
            if (infoHtml.TrySubString1("楼层：", "</li>", out houseFloorStr))
            {
                PerDataExtracter.TryParseHouseFloor(houseFloorStr, ref data);
            }

            string tmp = string.Empty;
            if (infoHtml.TrySubString1("区域：", "</li>", out tmp))
            {
                // Each &nbsp; is turned into ";" before the tags are stripped so it can serve as
                // the separator: "西湖&nbsp;文三" gives Wymc "西湖" and CommName "文三".
                tmp = tmp.Replace("&nbsp;", ";");
                tmp = tmp.ClearHTML();
                // Empty pieces from repeated &nbsp; are dropped, so "西湖&nbsp;&nbsp;文三" still gives
                // two entries. Any third or later piece is ignored.
                string[] tmp2 = tmp.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (tmp2.Length > 0)
                {
                    data.Wymc = tmp2[0];
                }
                if (tmp2.Length > 1)
                {
                    data.CommName = tmp2[1];
                }
            }
            if (infoHtml.TrySubString1("小区所属：", "</li>", out tmp))
            {
                data.AreaName = tmp.ClearHTML();
            }
            //<span>地址：杭州高新开发区(滨江)科技大道与江南大道交叉口科技大道</span>
            if (infoHtml.TrySubString1("地址：", "</li>", out tmp))
            {
                data.Address = tmp.ClearHTML();
            }

            string customerArea = string.Empty;
            // The contact name is searched across the whole page, not the block. The kept part
            // runs from after the first ">" up to the next "<".
            if (context.Html.TrySubString1("\"name tc\"", "<", out customerArea))
            {
                string cust = string.Empty;
                if (customerArea.TrySubString1(">", "", out cust))
                {
                    data.CustomerData.Customer = cust.ClearHTML();
                }
            }

            string custTel = string.Empty;
            // Unlike the name, the phone is searched in infoHtml, and the same cut after ">" gives
            // the text of the element with class "tel2 arial".
            if (infoHtml.TrySubString1("\"tel2 arial\"", "<", out custTel))
            {
                string cust = string.Empty;
                if (custTel.TrySubString1(">", "", out cust))
                {
                    data.CustomerData.CustomerTel = cust.ClearHTML();
                }
            }

            if (context.IsBrowser)
            {
                string fitment=string.Empty;
                if (infoHtml.TrySubString1("装修情况：", "</li>", out fitment))
                {
                    data.FitmentType = fitment.ClearHTML();
                }

                string year = string.Empty;
                if (infoHtml.TrySubString1("龄：", "</li>", out year))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(year);
                }

                string tryToward = string.Empty;
                if (infoHtml.TrySubString1("朝向：", "</li>", out tryToward))
                {
                    data.HouseOri = tryToward.ClearHTML();
                }

                //<span>设施：暖气 水电 煤气 洗衣机 热水器 卫生间 空调 电视 写字台 床 沙发 衣柜 冰箱)</span>
                string equipment = string.Empty;
                if (infoHtml.TrySubString1("设施：", "</li>", out equipment))
                {
                    // Facilities are split on single spaces without stripping tags. Each piece,
                    // including empty ones from double spaces, is appended to RentData.HouseHave
                    // whatever the data type.
                    data.RentData.HouseHave.AddRange(equipment.Split(' '));
                }
                //描述
                //<div class="explain">
                HtmlElement explainDiv = null;
                // Content is set from the "explain" div. A "summary-cont" div is then appended to
                // it, or, if that div is missing, top-level children of the first div whose class
                // contains "conbox1".
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,TryGetHEByTagEnum.CSSClass, "div","explain", ref explainDiv))
                {
                    data.Content = explainDiv.HTML;
                }
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CSSClass, "div", "summary-cont", ref explainDiv))
                {
                    data.Content += explainDiv.HTML;
                }
                else if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CSSClassContains, "div", "conbox1", ref explainDiv))
                {
                    // The conbox1 markup is reparsed into its own document and walked in order.
                    // The walk stops at the first element with class "hxt". Only elements whose
                    // parent's parent is the new document are appended, so children already inside
                    // an appended element's HTML are not added again.
                    var elements = HtmlDocument.Create(explainDiv.HTML);
                    foreach (var item in elements.AllElements)
                    {
                        if (item.CssClass.EqualsString("hxt"))
                        {
                            break;
                        }
                        if (item.Parent == null || item.Parent.Parent != elements)
                        {
                            continue;
                        }
                        data.Content += item.HTML;
                    }
                }

                //图片
                HtmlElement picdiv = null;
                // The "hxt" div only gates image collection. The images themselves are every img
                // in the whole document, each turned into a HouseImage by
                // ParseHouseImageByImageHtmlElement.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,TryGetHEByTagEnum.CSSClass, "div","hxt", ref picdiv))
                {
                    List<HtmlElement> houseImgs = context.HtmlDocument.GetElementsByTagName("img");
                    foreach (HtmlElement houseImgEle in houseImgs)
                    {
                        data.AddPictureByHouseImage( PerDataExtracter.ParseHouseImageByImageHtmlElement(houseImgEle));
                    }
                }
            }
        }
    }
}
