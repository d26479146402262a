/*
 * Extracts one listing's fields from a loaded detail page by cutting text between fixed labels in
 * the page HTML and writing the results into a HouseData object. The instance entry wraps the
 * WebBrowser in a UTF-8 CollectContext and hands itself to the static GetData. That method picks a
 * parser from words in the page URL: let-out and for-sale pages share one parser, while
 * wanted-to-buy and wanted-to-rent pages each have their own near-identical parser. Fields that
 * need the live DOM, such as description, house age and pictures, are read only when the context
 * reports IsBrowser. SubImageSrc pulls quoted image paths out of a script block.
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
    /// 房产大巴扎（卖) 解释类
    /// </summary>
    public class FcdbzSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sell and rent requests both run the same GetData, because the kind of listing is decided
        /// from the page URL, not from which override was called.
        /// </summary>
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
            // The page text is read as UTF-8, and this object is passed as the HouseData target,
            // so the static overload fills this same instance.
            CollectContext context = new CollectContext(browser, System.Text.Encoding.UTF8);
            FcdbzSpiderForBrowser.GetData(context, this);
        }

        /// <summary>
        /// 采集入口
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            // The checks run in this order and stop at the first match, so a URL containing "let"
            // goes to the let-out parser even if it also contains "buy" or "rent". The buy and
            // rent branches leave DataType untouched, and a URL matching none of the four words
            // fills nothing.
            if (context.PageUrl.Contains("let"))
            {
                data.DataType = HouseDataType.ToRent;
                FcdbzSpiderForBrowser.GetRentDetailResult(context, data);
            }
            else if (context.PageUrl.Contains("sale"))
            {
                data.DataType = HouseDataType.ToSell;
                FcdbzSpiderForBrowser.GetSellDetailResult(context, data);
            }
            else if (context.PageUrl.Contains("buy"))
            {
                FcdbzSpiderForBrowser.GetToBuyDetailResult(context, data);
            }
            else if (context.PageUrl.Contains("rent"))
            {
                FcdbzSpiderForBrowser.GetToHireDetailResult(context, data);
            }
        }

        #region 出租的解析函数
        /// <summary>
        /// 租房详细
        /// </summary>
        private static void GetRentDetailResult(CollectContext context, HouseData data)
        {
            string title = string.Empty;
            // The title is the text from <title> up to the site suffix; if either marker is
            // missing, Title is left unset.
            if (context.Html.TrySubString1("<title>", "- 房产大巴扎", out title))
            {
                data.Title = title;
            }

            string price = string.Empty;
            // The let-out price label is tried first and the for-sale label only as a fallback,
            // which is what lets GetSellDetailResult reuse this parser for sale pages.
            if (context.Html.TrySubString1("租金价格：", "</span>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            else if (context.Html.TrySubString1("出售价格：", "</span>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            string otherCollection = string.Empty;
            if (context.Html.TrySubString1("房屋户型：", "</li>", out otherCollection))
            {
                // Non-breaking spaces become dashes so the layout and the area can be split apart.
                // For example, "3室2厅&nbsp;120㎡" becomes "3室2厅-120㎡" and splits into "3室2厅" and
                // "120㎡".
                otherCollection = otherCollection.Replace("&nbsp;", "-");
                otherCollection = otherCollection.ClearHTML();
                string[] housetype = otherCollection.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                if (housetype.Length > 0)
                {
                    // When the first piece already holds ㎡ there is no layout, so that piece is
                    // read as the area; otherwise it is the layout, and the second piece, if any,
                    // is the area.
                    if (housetype[0].Contains("㎡"))
                    {
                        PerDataExtracter.TryParseBuildArea(housetype[0], ref data);
                    }
                    else
                    {
                        PerDataExtracter.TryParseHouseType2(housetype[0], ref data);
                    }
                }
                if (housetype.Length > 1)
                {
                    PerDataExtracter.TryParseBuildArea(housetype[1], ref data);
                }
            }
            string floor = string.Empty;
            if (context.Html.TrySubString1("楼层：", "</li>", out floor))
            {
                floor = floor.ClearHTML();
                // Turns text such as "在5层共18层" into "5层/18层", so TryParseHouseFloor receives a
                // current/total form.
                floor = floor.Replace("在", "");
                floor = floor.Replace("共", "/");
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            string commaddr = string.Empty;
            if (context.Html.TrySubString1("域：", "<form", out commaddr))
            {
                commaddr = commaddr.ClearHTML();
                string[] comm_addr = commaddr.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                // The dash-separated pieces map by position: one piece sets Wymc, two also set
                // CommName, and three also set AreaName; four or more pieces set none of them.
                if (comm_addr.Length == 1)
                {
                    data.Wymc = comm_addr[0];
                }
                if (comm_addr.Length == 2)
                {
                    data.Wymc = comm_addr[0];
                    data.CommName = comm_addr[1];
                }
                if (comm_addr.Length == 3)
                {
                    data.Wymc = comm_addr[0];
                    data.CommName = comm_addr[1];
                    data.AreaName = comm_addr[2];
                }
            }


            // This reuses commaddr. The address ends at </li>, and the map-link text is stripped
            // from it.
            if (context.Html.TrySubString1("址：", "</li>", out commaddr))
            {
                commaddr = commaddr.ClearHtmlAndStrings("地图定位");
                data.Address = commaddr;
            }

            string customer = string.Empty;
            if (context.Html.TrySubString1("人：", "</li>", out customer))
            {
                // Drops the half-width bracketed 个人 marker so that only the contact name is kept.
                customer = customer.ClearHtmlAndStrings("(", "个人", ")");
                data.CustomerData.Customer = customer;
            }
            string tel = string.Empty;
            if (context.Html.TrySubString1("联系电话：", "</span>", out tel))
            {
                // Some pages show the phone number as an image. In that case only the image src is
                // kept, made absolute against the page URL, and CustomerTel is left unset.
                if (tel.Contains("img"))
                {
                    if (tel.TrySubString1("src=\"", "\"", out tel))
                    {
                        data.CustomerData.CustomerTelImgUrl = tel.GetAbsoluteUrl(context.PageUrl);
                    }
                }
                else
                {
                    data.CustomerData.CustomerTel = tel.ClearHTML();
                }
            }
            if (context.IsBrowser)
            {
                string custfitmchar = string.Empty;
                // The 龄： field carries extra details in full-width brackets, split on the
                // full-width comma. Index 0 is skipped, index 1 is the fitment and index 2 the
                // orientation. For example, "（砖混，精装修，南北）" gives FitmentType "精装修" and HouseOri
                // "南北".
                if (context.Html.TrySubString1("龄：", "</dd>", out custfitmchar))
                {
                    if (custfitmchar.TrySubString1("（", "）", out custfitmchar))
                    {
                        string[] fitm = custfitmchar.Split('，');
                        if (fitm.Length > 1)
                        {
                            data.FitmentType = fitm[1];
                        }
                        if (fitm.Length > 2)
                        {
                            data.HouseOri = fitm[2];
                        }
                    }
                }
                string housage = string.Empty;
                // This uses the same label but cuts at 年, so only the year part reaches
                // ParseHouseYear.
                if (context.Html.TrySubString1("龄：", "年", out housage))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(housage);
                }

                HtmlElement imgDiv = null;
                // The description is the raw HTML of the first font element whose CSS class is
                // font-size-14.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.byCss, "font", "font-size-14", ref imgDiv))
                {
                    data.Content = imgDiv.HTML;
                }
                string ImgClass = string.Empty;
                if (context.Html.TrySubString1("MainTopRoll.addItem", "</script>", out ImgClass))
                {
                    // Picture paths sit in the script as quoted strings that follow a comma. Only
                    // those containing "item" are kept, and they are stored as found, without
                    // being resolved against the page URL.
                    List<string> allImgUrl = SubImageSrc(ImgClass, ",\"", "\"");
                    foreach (string imgsrc in allImgUrl)
                    {
                        if (imgsrc.ContainsString("item"))
                        {
                            HouseImage houseImg = new HouseImage();
                            houseImg.Image = imgsrc;
                            data.AddPictureByHouseImage(houseImg);
                        }
                    }
                }
            }
        }
        #endregion

        #region 出售的解析函数
        /// <summary>
        /// 出售详细
        /// </summary>
        private static void GetSellDetailResult(CollectContext context, HouseData data)
        {
            // Sale pages share the let-out layout; the price fallback in GetRentDetailResult reads
            // the for-sale label.
            FcdbzSpiderForBrowser.GetRentDetailResult(context, data);
        }
        #endregion

        #region 求购解析函数
        /// <summary>
        /// 求购详细
        /// </summary>
        private static void GetToBuyDetailResult(CollectContext context, HouseData data)
        {
            //出售价格
            string pricestr = string.Empty;
            // The price is parsed with float.TryParse directly, so any unit text left after
            // ClearHTML makes the parse fail, and Price keeps its previous value.
            if (context.Html.TrySubString1("价：", "</b>", out pricestr))
            {
                pricestr = pricestr.ClearHTML();
                float price = 0;
                if (float.TryParse(pricestr, out price))
                {
                    data.Price = price;
                }
            }

            //建面
            string bulidarea = string.Empty;
            // The area text runs from the label to the first dash after it.
            if (context.Html.TrySubString1("积：", "-", out bulidarea))
            {
                bulidarea = bulidarea.ClearHTML();
                float _buildaera = 0;
                if (float.TryParse(bulidarea, out _buildaera))
                {
                    data.BuildArea = _buildaera;
                }
            }

            //户型
            string housetypestr = string.Empty;
            if (context.Html.TrySubString1("型：", "</dd>", out housetypestr))
            {
                housetypestr = housetypestr.ClearHTML();
                HouseType housetype = new HouseType();
                // ParsePriviLin fills a fresh HouseType, which then replaces whatever HouseType
                // the data already held.
                housetype.ParsePriviLin(housetypestr);
                data.HouseType = housetype;
            }
            string preAddress = string.Empty;
            //区域
            if (context.Html.TrySubString1("域：", "</dd>", out preAddress))
            {
                data.Wymc = preAddress.ClearHTML();
            }

            //小区
            if (context.Html.TrySubString1("小区名称：", "</dd>", out preAddress))
            {
                data.CommName = preAddress.ClearHTML();
            }

            if (context.Html.TrySubString1("址：", "</dd>", out preAddress))
            {
                preAddress = preAddress.ClearHTML();
                preAddress = preAddress.ClearStrings("(", "查看地图", ")");
                // The street address is kept only when it differs from the community name, so the
                // name is not repeated in the combined address built below.
                if (!preAddress.EqualsString(data.CommName))
                {
                    data.Address = preAddress;
                }
            }
            // Joins region, community and street with dashes and overwrites Address. For example,
            // Wymc "A", CommName "B" and Address "C" give "A-B-C". With Wymc empty the result
            // starts with a dash, and with all three empty Address is not overwritten.
            preAddress = string.Empty;
            if (!string.IsNullOrEmpty(data.Wymc))
            {
                preAddress += data.Wymc;
            }
            if (!string.IsNullOrEmpty(data.CommName))
            {
                preAddress += "-" + data.CommName;
            }
            if (!string.IsNullOrEmpty(data.Address))
            {
                preAddress += "-" + data.Address;
            }
            if (!string.IsNullOrEmpty(preAddress))
            {
                data.Address = preAddress;
            }

            //联系人
            string customer = string.Empty;
            if (context.Html.TrySubString1("人：", "</li>", out customer))
            {
                customer = customer.ClearHTML();
                // This uses full-width brackets, unlike the half-width ones in the let-out parser,
                // and HTML is cleared again after they are removed.
                customer = customer.ClearStrings("（", "个人", "）");
                data.CustomerData.Customer = customer.ClearHTML();
            }

            //联系电话
            string tel = string.Empty;
            // Phone handling matches the let-out parser: an image src becomes CustomerTelImgUrl,
            // and plain text becomes CustomerTel.
            if (context.Html.TrySubString1("联系电话：", "</span>", out tel))
            {
                if (tel.Contains("img"))
                {
                    if (tel.TrySubString1("src=\"", "\"", out tel))
                    {
                        data.CustomerData.CustomerTelImgUrl = tel.GetAbsoluteUrl(context.PageUrl);
                    }
                }
                else
                {
                    data.CustomerData.CustomerTel = tel.ClearHTML();
                }
            }
        }
        #endregion

        #region 求租解析函数
        /// <summary>
        /// 求租详细
        /// </summary>
        private static void GetToHireDetailResult(CollectContext context, HouseData data)
        {
            //租金
            string pricestr = string.Empty;
            // These are the same steps as GetToBuyDetailResult, except that the price is cut from
            // the 金： label instead of 价：.
            if (context.Html.TrySubString1("金：", "</b>", out pricestr))
            {
                pricestr = pricestr.ClearHTML();
                float price = 0;
                if (float.TryParse(pricestr, out price))
                {
                    data.Price = price;
                }
            }

            //建面
            string bulidarea = string.Empty;
            if (context.Html.TrySubString1("积：", "-", out bulidarea))
            {
                bulidarea = bulidarea.ClearHTML();
                float _buildaera = 0;
                if (float.TryParse(bulidarea, out _buildaera))
                {
                    data.BuildArea = _buildaera;
                }
            }

            //户型
            string housetypestr = string.Empty;
            if (context.Html.TrySubString1("型：", "</dd>", out housetypestr))
            {
                housetypestr = housetypestr.ClearHTML();
                HouseType housetype = new HouseType();
                housetype.ParsePriviLin(housetypestr);
                data.HouseType = housetype;
            }
            string preAddress = string.Empty;
            //区域
            if (context.Html.TrySubString1("域：", "</dd>", out preAddress))
            {
                data.Wymc = preAddress.ClearHTML();
            }

            //小区
            if (context.Html.TrySubString1("小区名称：", "</dd>", out preAddress))
            {
                data.CommName = preAddress.ClearHTML();
            }

            if (context.Html.TrySubString1("址：", "</dd>", out preAddress))
            {
                preAddress = preAddress.ClearHTML();
                preAddress = preAddress.ClearStrings("(", "查看地图", ")");
                if (!preAddress.EqualsString(data.CommName))
                {
                    data.Address = preAddress;
                }
            }
            preAddress = string.Empty;
            if (!string.IsNullOrEmpty(data.Wymc))
            {
                preAddress += data.Wymc;
            }
            if (!string.IsNullOrEmpty(data.CommName))
            {
                preAddress += "-" + data.CommName;
            }
            if (!string.IsNullOrEmpty(data.Address))
            {
                preAddress += "-" + data.Address;
            }
            if (!string.IsNullOrEmpty(preAddress))
            {
                data.Address = preAddress;
            }

            //联系人
            string customer = string.Empty;
            if (context.Html.TrySubString1("人：", "</li>", out customer))
            {
                customer = customer.ClearHTML();
                customer = customer.ClearStrings("（", "个人", "）");
                data.CustomerData.Customer = customer.ClearHTML();
            }

            //联系电话
            string tel = string.Empty;
            if (context.Html.TrySubString1("联系电话：", "</span>", out tel))
            {
                if (tel.Contains("img"))
                {
                    if (tel.TrySubString1("src=\"", "\"", out tel))
                    {
                        data.CustomerData.CustomerTelImgUrl = tel.GetAbsoluteUrl(context.PageUrl);
                    }
                }
                else
                {
                    data.CustomerData.CustomerTel = tel.ClearHTML();
                }
            }

        }
        #endregion

        #region 帮助函数
        /// <summary>
        /// 截取字符集合
        /// </summary>
        public static List<string> SubImageSrc(string source, string bSpite, string eSpite)
        {
            List<string> stringlist = new List<string>();
            int i = 0;
            int end = 0;
            // Each pass finds the next start marker at or after end, takes the text up to the
            // following end marker, and searches again from that end marker. Empty pieces are
            // skipped. For example, the source x,"a.jpg",1,"b.jpg" with markers ," and " yields
            // a.jpg and then b.jpg, and the loop stops once IndexOf returns -1.
            while (i > -1)
            {
                i = source.IndexOf(bSpite, end);
                if (i > 0)
                {
                    end = source.IndexOf(eSpite, i + bSpite.Length);
                    if (end > 0)
                    {
                        string image = source.Substring(i + bSpite.Length, end - i - bSpite.Length);
                        if (!string.IsNullOrEmpty(image))
                        {
                            stringlist.Add(image);
                        }
                    }
                }
            }
            return stringlist;
        }
        #endregion
    }
}
