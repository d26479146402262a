/*
 * Reads one listing from a detail page through a UTF-8 CollectContext and fills a HouseData
 * object; both overrides run the same path. Most fields are cut by label from the block between
 * the baseinfo and houseuser markers, and the contact details from the block between housetel and
 * clear. Whether the listing is for sale or for rent is set by which price label is found. The
 * shared-rent flag, fitment, age, description and pictures are read from the DOM only when
 * IsBrowser is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient;
using System.Windows.Forms;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 365Hf（卖) 解释类
    /// </summary>
    public class NMG365hfSpiderForBrowser : HouseData
    {
        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }



        /// <summary>
        /// 采集入口
        /// </summary>
        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, System.Text.Encoding.UTF8);
            NMG365hfSpiderForBrowser.GetData(context, this);
        }

        /// <summary>
        /// 采集入口
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            //缩小要解析的html范围   
            string housediv = string.Empty;
            // Narrows the later lookups to this block. The result is not checked, so the lookups
            // below run on whatever this call leaves in housediv.
            context.Html.TrySubString1("\"baseinfo\"", "\"houseuser\"", out housediv);
            string title = string.Empty;
            if (context.Html.TrySubString1("\"houseTit\"", "<div", out title))
            {
                // The title is the part of the houseTit fragment cut from its first '>', with tags
                // removed.
                if (title.TrySubString1(">", "", out title))
                {
                    data.Title = title.ClearHTML();
                }
            }

            string price = string.Empty;
            if (housediv.TrySubString1("报价：", "万", out price))
            {
                data.DataType = HouseDataType.ToSell;
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            // Both price labels are tried. On a page that has both, this one runs second, so
            // DataType ends as ToRent and the rent price is parsed last.
            if (housediv.TrySubString1("租金价格：", "元", out price))
            {
                data.DataType = HouseDataType.ToRent;
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            string otherCollection = string.Empty;
            if (housediv.TrySubString1("面积：", "</p>", out otherCollection))
            {
                otherCollection = otherCollection.ClearHTML();
                string[] housetype = otherCollection.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string temp in housetype)
                {
                    // Each dash-separated piece is classified on its own: layout pieces with 室, 厅
                    // or 卫 markers go to TryParseHouseType1, pieces with ㎡ go to the area parser,
                    // and anything else is ignored.
                    if (temp.ContainsString("室", "厅", "卫"))
                    {
                        PerDataExtracter.TryParseHouseType1(temp, ref data);
                    }
                    else if (temp.ContainsString("㎡"))
                    {
                        PerDataExtracter.TryParseBuildArea(temp, ref data);
                    }
                    
                }
            }

            string floor = string.Empty;
            if (housediv.TrySubString1("层：", "</p>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            string commarea = string.Empty;
            if (housediv.TrySubString1("小区：", "</p>", out commarea))
            {
                commarea = commarea.ClearHTML();
                string area = string.Empty;
                // A bracketed prefix holds the district. For example, "【新城区】某花园" gives Wymc "新城"
                // (with 区 removed) and AreaName "某花园". Without brackets, the whole text becomes
                // AreaName.
                if (commarea.TrySubString1("【", "】", out area))
                {
                    data.Wymc = area.ClearHtmlAndStrings("区");
                    commarea.TrySubString1("】", "", out area);
                    data.AreaName = area;
                    
                }
                else
                {
                    data.AreaName = commarea;
                }
            }

            if (housediv.TrySubString1("址：", "</p>", out commarea))
            {
                data.Address = commarea.ClearHtmlAndStrings("查看地图");
            }

            string customertel = string.Empty;
            // The contact name and phone are searched only inside this block; this result is not
            // checked either.
            context.Html.TrySubString1("\"housetel\"", "\"clear\"", out customertel);
            string customer = string.Empty;
            if (customertel.TrySubString1("人：", "</div>", out customer))
            {
                data.CustomerData.Customer = customer.ClearHTML();
            }
            string tel = string.Empty;
            if (customertel.TrySubString1("\"tel\"", "</div>", out tel))
            {
                if (tel.TrySubString1(">", "", out tel))
                {
                    data.CustomerData.CustomerTel = tel.ClearHTML();
                }
            }
            if (context.IsBrowser)
            {
                if (data.DataType == HouseDataType.ToRent)
                {
                    // A rent listing is marked Alone only when the page contains an explicit
                    // 是否合租：否; otherwise RentType is left as it was.
                    if (context.Html.ContainsString("是否合租：否"))
                    {
                        data.RentData.RentType = RentType.Alone;
                    }
                }
                string fitment = string.Empty;
                if (housediv.TrySubString1("装修情况：", "</div>", out fitment))
                {
                    data.FitmentType = fitment.ClearHTML();
                }
                string housage = string.Empty;
                if (housediv.TrySubString1("年代：", "</div>", out housage))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(housage);
                }
                HtmlElement imgDiv = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.byCss, "div", "test", ref imgDiv))
                {
                    data.Content = imgDiv.HTML;
                }
                // Only the first img in each div with class tw2 is taken, and its path is resolved
                // against the fixed site root rather than the page URL.
                foreach (HtmlElement div in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    if (div.CssClass.EqualsString("tw2"))
                    {
                        List<HtmlElement> listimg = div.GetElementsByTagName("img");
                        if (listimg.Count > 0)
                        {
                            HouseImage houseimg = PerDataExtracter.ParseHouseImageByImageHtmlElement(listimg[0]);
                            houseimg.Image = houseimg.Image.GetAbsoluteUrl("http://www.365hf.com/");
                            data.AddPictureByHouseImage(houseimg);
                        }
                    }
                }

            }
        }
    }
}
