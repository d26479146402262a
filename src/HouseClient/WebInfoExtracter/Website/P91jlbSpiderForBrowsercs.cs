/*
 * Extracts one listing's details from a gb2312-decoded page into a HouseData. The two overrides go
 * to the instance GetData, which builds a CollectContext and calls the static GetData on itself.
 * The listing type is set by whichever price label is found, and nearly every field is read from
 * the basic-info block between the "propinfo" and "content" markers. Fitment, orientation, build
 * year, description and pictures are only read when context.IsBrowser holds.
 */
using System.Collections.Generic;
using System.Text;
using Openlab.Utils;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class P91jlbSpiderForBrowsercs : HouseData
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
            //标题
            string title = string.Empty;
            // The h1 is located through its propInfoTitle attribute, so the first cut still holds
            // the rest of the opening tag. The second cut starts after that tag's '>' and leaves
            // only the heading text before HTML is cleared.
            if (FFHelper.TrySubString1(context.Html, "\"propInfoTitle\"", "</h1>", out title))
            {
                if (FFHelper.TrySubString1(title, ">", "", out title))
                {
                    data.Title = FFHelper.ClearHTML(title);
                }
            }
            //基本信息
            string sBasicInfo = string.Empty;
            FFHelper.TrySubString1(context.Html, "\"propinfo\"", "\"content\"", out sBasicInfo);

            //价格
            string price = string.Empty;
            // The sale label is checked first, and the rent label is tried only when it is
            // missing. When neither matches, DataType keeps its earlier value and no price is
            // parsed.
            if (FFHelper.TrySubString1(sBasicInfo, "价：", "</span>", out price))
            {
                data.DataType = HouseDataType.二手房;
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            else if (FFHelper.TrySubString1(sBasicInfo, "金：", "</span>", out price))
            {
                data.DataType = HouseDataType.租房;
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            //面积
            string area = string.Empty;
            // Area and house type end at the first '<', so any markup that follows is excluded.
            if (FFHelper.TrySubString1(sBasicInfo, "积：", "<", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            //户型
            string sHouseType = string.Empty;
            if (FFHelper.TrySubString1(sBasicInfo, "型：", "<", out sHouseType))
            {
                PerDataExtracter.TryParseHouseType1(sHouseType, ref data);
            }

            //楼层
            string floor = string.Empty;
            if (FFHelper.TrySubString1(sBasicInfo, "楼层：", "</li>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            //小区
            string address = string.Empty;
            if (FFHelper.TrySubString1(sBasicInfo, "小区：", "</li>", out address))
            {
                address = FFHelper.ClearHTML(address);
                // After tags are stripped, parentheses and the map-link text are removed so that
                // AreaName holds only the estate name.
                data.AreaName = FFHelper.ClearStrings(address, "(", ")", "地图");
            }
            //详细地址
            if (FFHelper.TrySubString1(sBasicInfo, "地址：", "</li>", out address))
            {
                data.Address = FFHelper.ClearHTML(address);
            }

            //联系信息
            string sContact = string.Empty;
            // The phone sits in the element carrying the "number" attribute. Cutting after its
            // first '>' drops the tag's remaining attributes, and the HTML-cleared value is what
            // CustomerTel ends up holding.
            if (FFHelper.TrySubString1(sBasicInfo, "\"number\"", "</b>", out sContact))
            {
                if (FFHelper.TrySubString1(sContact, ">", "", out sContact))
                {
                    data.CustomerData.CustomerTel = sContact;
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(sContact);
                }
            }
            if (FFHelper.TrySubString1(sBasicInfo, "\"prop_new_line\"", "</a>", out sContact))
            {
                // The name is the text between the first '>' and the next '<' inside the
                // prop_new_line anchor.
                if (FFHelper.TrySubString1(sContact, ">", "<", out sContact))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(sContact);
                }
            }

            if (context.IsBrowser)
            {
                //装修类型
                string fitmentType = string.Empty;
                if (FFHelper.TrySubString1(sBasicInfo, "装修：", "</li>", out fitmentType))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentType);
                }
                //朝向
                string HouseOri = string.Empty;
                if (FFHelper.TrySubString1(sBasicInfo, "朝向：", "</li>", out HouseOri))
                {
                    data.HouseOri = FFHelper.ClearHTML(HouseOri);
                }
                //建造年代
                string HouseAge = string.Empty;
                if (FFHelper.TrySubString1(sBasicInfo, "年代：", "</li>", out HouseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(HouseAge);
                }

                //详细信息
                HtmlElement divContent = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.AttributeValue, "div", "propDescValue_p", ref divContent))
                {
                    data.Content = divContent.HTML;
                }

                //图片
                List<HtmlElement> tds = context.HtmlDocument.GetElementsByTagName("div");
                foreach (HtmlElement divParent in tds)
                {
                    if (FFHelper.EqualsString(divParent.CssClass, "propPic"))
                    {
                        HtmlElement img = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(divParent, "img", ref img))
                        {
                            HouseImage Image = new HouseImage();
                            // A relative src is resolved against the listing page URL.
                            Image.Image = FFHelper.GetAbsoluteUrl(img.GetAttributeString("src", string.Empty), context.PageUrl);
                            data.AddPictureByHouseImage(Image);
                        }
                    }
                }
            }
        }
    }
}
