/*
 * Reads one sale or rent listing page into a HouseData. Both override entry points wrap the
 * browser in a UTF-8 CollectContext and pass this object to the static GetData, which can also be
 * called with any context and target. GetData decides sale or rent from the page URL. It reads
 * title, price, size, layout, floor, breadcrumb, estate, address and contact from the raw HTML.
 * Only for a browser context does it also add fitment, year, orientation, description and
 * pictures.
 */
using System;
using System.Text;
using System.Windows.Forms;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    [ClassCategory(ClassCategoryEnum.DefaultSite)]
    [EditClass(EditClassEnum.Preanhamu)]
    public class HualongxiangSpiderForBrowser : HouseData
    {
        #region Express

        /// <summary>
        /// Both overrides run the same GetData, so the data type comes from the URL and not from
        /// which override was called.
        /// </summary>
        public override void GetSellData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            this.GetData(browser);
        }
         
        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        { 
            // A URL containing "esf" marks a sale listing, and any other URL is treated as rent.
            if (context.PageUrl.Contains("esf"))
            {
                data.DataType = HouseDataType.SaleData;
            }
            else
            {
                data.DataType = HouseDataType.RentData;
            }

            #region Title

            string tmp =string.Empty;
            if( FFHelper.TrySubString1(context.Html,"left_title icon","</span>",out tmp))
            {
                // The span text is cut at ">" with TrySubString3 and then stripped of tags before
                // it becomes the title.
                if (FFHelper.TrySubString3(tmp, ">", "", out tmp))
                {
                    tmp = FFHelper.ClearHTML(tmp);

                    data.Title = tmp;
                }
            }
            #endregion

            #region 草根1

            string chtml = string.Empty;
            // chtml is the detail block between these two markers; the price, size, layout, floor,
            // estate and address lookups search only inside it, as do the later fitment, year and
            // orientation lookups.
            FFHelper.TrySubString1(context.Html, "fr house_detail", "oc tac mb15", out chtml);

            tmp = string.Empty;
            // The rent and sale price labels are both tried, so a page carrying both ends up with
            // the sale price, which is parsed second.
            if (FFHelper.TrySubString1(chtml, "租金：", "</li>", out tmp))
            {
                PerDataExtracter.TryParsePrice(tmp, ref data);
            }
             
            if (FFHelper.TrySubString1(chtml, "售价：", "</li>", out tmp))
            {
                PerDataExtracter.TryParsePrice(tmp, ref data);
            }

            tmp = string.Empty;
            if (FFHelper.TrySubString1(chtml, "面积：", "</span>", out tmp))
            {
                PerDataExtracter.TryParseBuildArea(tmp, ref data);
            }

            tmp = string.Empty;
            if (FFHelper.TrySubString1(chtml, "户型：", "</span>", out tmp))
            {
                PerDataExtracter.TryParseHouseType1(tmp, ref data);
            }

            tmp = string.Empty;
            if (FFHelper.TrySubString1(chtml, "楼层：", "</span>", out tmp))
            {
                PerDataExtracter.TryParseHouseFloor(tmp, ref data);
            }
             
            tmp = string.Empty;
            // The breadcrumb is the "current_nav" list from its first ">" onward, and its first
            // two items are skipped. For "Home-Rent-District-Town-Estate", the five items set Wymc
            // to District, CommName to Town and AreaName to Estate; three or four items set only
            // the leading fields.
            if (FFHelper.TrySubString1(context.Html, "\"current_nav\"", "</ul>", out tmp))
            {
                if (FFHelper.TrySubString1(tmp, ">", "", out tmp))
                {
                    tmp = tmp.Replace("&gt;","-");
                    tmp = FFHelper.ClearHTML(tmp);
                    // The breadcrumb is split on "-", with "&gt;" turned into "-" first. Any "-"
                    // inside a name shifts the item count and can skip the assignment.
                    string[] items = tmp.Split('-');
                    if (items.Length == 3)
                    {
                        data.Wymc = items[2];
                    }
                    if(items.Length == 4)
                    {
                        data.Wymc = items[2];
                        data.CommName = items[3];
                    }
                    if (items.Length == 5)
                    {
                        data.Wymc = items[2];
                        data.CommName = items[3];
                        data.AreaName = items[4];
                    }
                }
            }
             
            // The estate label, when present, replaces any AreaName taken from the breadcrumb.
            if (FFHelper.TrySubString1(chtml, "小区：", "</li>", out tmp))
            {
                data.AreaName = FFHelper.ClearHTML(tmp);
            }

            // The address runs to the next "<", and the full-width brackets and 地图 are removed
            // from it.
            if (FFHelper.TrySubString1(chtml, "地址：", "<", out tmp))
            {
                data.Address = FFHelper.ClearHtmlAndStrings(tmp, "（", "地图", "）");
            }
             
            string phtml = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "联系人：", "</li>", out phtml))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(phtml);
            }

            tmp = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "咨询电话：", "</em>", out tmp))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(tmp);
            }
            #endregion

            // The fields below are read only when the context comes from a browser.
            if (context.IsBrowser)
            {
                #region 草根２
                
                tmp = string.Empty;
                if (FFHelper.TrySubString1(chtml, "装修：", "</span>", out tmp))
                {
                    data.FitmentType = FFHelper.ClearHTML(tmp);
                }
                tmp = string.Empty;
                if (FFHelper.TrySubString1(chtml, "年代：", "</span>", out tmp))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(tmp);
                }
                tmp = string.Empty;
                if (FFHelper.TrySubString1(chtml, "朝向：", "</span>", out tmp))
                {
                    data.HouseOri = FFHelper.ClearHTML(tmp);
                }
                #endregion

                #region Html
                HtmlElement he = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByCssClass, "div", "text_content", ref he))
                {
                    data.Content = he.HTML;
                }
                #endregion

                #region Images
                // he is still the text_content div, or null when it was not found. Only its img
                // elements whose HTML contains "hualongxiang" are added as pictures.
                if (he != null)
                {
                    foreach (HtmlElement item in he.GetElementsByTagName("img"))
                    {
                        if (item.HTML.ContainsString("hualongxiang"))
                        {
                            data.AddPictureByHouseImage(PerDataExtracter.ParseHouseImageByImageHtmlElement(item));
                        }
                    }
                }
                #endregion
            }
        }

        #endregion
    }
}
