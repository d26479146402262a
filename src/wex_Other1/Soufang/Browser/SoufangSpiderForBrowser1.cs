/*
 * Fills a HouseData record from a rental or sale detail page already loaded in a WebBrowser.
 * GetSellData and GetRentData set the data type, take the title from the document title, and read
 * the content and the Wymc breadcrumb. They then walk the li items of two ul lists inside div
 * "property" and send each item, by its label text, to a small parser that keeps the text after
 * "：". Pictures come last, from ul "pic-info".
 */
using System;
using System.Linq;
using System.Windows.Forms;
using HouseClient;
using HouseClient.WebInfoExtracter;

namespace wex_Other1.Soufang.Browser
{
    /// <summary>
    /// 搜房网搜房客户端专用数据搜集器
    /// </summary>
    public class SoufangSpiderForBrowser1 : HouseData
    {
        #region GetData

        /// <summary>
        /// Keeps the document title up to its first "-", so "A-B-C" gives "A".
        /// </summary>
        private void GetTitle(string html)
        {
            string title = string.Empty;
            FFHelper.TrySubString1(html, string.Empty, "-", out title);
            this.Title = title;
        }

        private void GetContent(WebBrowser browser)
        {
            HtmlElement contentEle = null;
            if (DotNetHtmlHelper.TryGetTopElementByClass(browser.Document, "div", "house-detail", ref contentEle))
            {
                if (DotNetHtmlHelper.TryGetTopElementByClass(contentEle, "div", "bd", ref contentEle))
                {
                    this.Content = contentEle.InnerHtml;
                }
            }
        }

        /// <summary>
        /// Wymc is the trimmed text of the third breadcrumb li, and it is left unset when there are
        /// fewer than three items or that item is empty.
        /// </summary>
        private void GetWymc(WebBrowser browser)
        {
            HtmlElement eleCrumbs = null;
            if (DotNetHtmlHelper.TryGetTopElementByClass(browser.Document, "div", "crumbs", ref eleCrumbs))
            {
                HtmlElementCollection lis = eleCrumbs.GetElementsByTagName("li");
                if (lis != null && lis.Count >= 3 && !string.IsNullOrEmpty(lis[2].InnerText))
                {
                    this.Wymc = lis[2].InnerText.Trim();
                }
            }
        }

        private void GetHouseType(string html)
        {
            string houseType = string.Empty;
            // An empty end marker keeps everything after "：", so "户 型：3室2厅" passes "3室2厅" to
            // HouseType.
            FFHelper.TrySubString1(html, "：", string.Empty, out houseType);
            this.HouseType = new global::HouseClient.HouseType(houseType);
        }

        /// <summary>
        /// Sale prices are in 万元, so "售 价：350万元" yields 350. If the text does not parse, TryParse
        /// leaves 0 and Price becomes 0.
        /// </summary>
        private void GetPriceSell(string html)
        {
            // 3500.0
            float price = 0;
            string temp = string.Empty;
            FFHelper.TrySubString1(html, "：", "万元", out temp);
            float.TryParse(temp, out price);
            this.Price = price;
        }

        /// <summary>
        /// Rent stops at the first "元", so "租 金：1500元/月(整租)" yields 1500.
        /// </summary>
        private void GetPriceRent(string html)
        {
            float price = 0;
            string temp = string.Empty;
            FFHelper.TrySubString1(html, "：", "元", out temp);
            float.TryParse(temp, out price);
            this.Price = price;
        }

        /// <summary>
        /// Values below 99 are read as an age in years, so 10 gives the current year minus 10.
        /// Values from 99 to 1959, and text that fails to parse (0 is below 99, so it gives the
        /// current year minus 0), give the current year. Anything else is kept as a build year, so
        /// "建筑年代：1995年" gives 1995.
        /// </summary>
        private void GetHouseAge(string html)
        {
            int houseAge = 0;
            FFHelper.TrySubString1(html, "：", "年", out html);
            int.TryParse(html, out houseAge);
            if (houseAge < 99)
            {
                this.HouseAge = DateTime.Now.Year - houseAge;
            }
            else if (houseAge < 1960)
            {
                this.HouseAge = DateTime.Now.Year;
            }
            else
                this.HouseAge = houseAge;
        }

        /// <summary>
        /// Cuts the number before "平米", so "出租面积：15平米" gives 15, and a failed parse gives 0.
        /// </summary>
        private void GetBuildArea(string html)
        {
            float buildArea = 0;
            string temp = string.Empty;
            FFHelper.TrySubString4(html, "：", "平米", out temp);
            float.TryParse(temp, out buildArea);
            this.BuildArea = buildArea;
        }

        private void GetFloor(string html)
        {
            string temp = string.Empty;
            FFHelper.TrySubString1(html, "：", string.Empty, out temp);
            // The floor text, for example "15/18层", is parsed by HouseFloor.Create1.
            this.HouseFloor = global::HouseClient.HouseFloor.Create1(temp);
        }

        private void GetAddress(string html)
        {
            string temp = string.Empty;
            FFHelper.TrySubString1(html, "：", string.Empty, out temp);
            this.Address = temp;
        }

        private void GetAreaName(string html)
        {
            string temp = string.Empty;
            FFHelper.TrySubString1(html, "：", string.Empty, out temp);
            this.AreaName = temp;
        }

        private void GetFitmentType(string html)
        {
            string temp = string.Empty;
            FFHelper.TrySubString1(html, "：", string.Empty, out temp);
            this.FitmentType = temp;
        }

        private void GetHouseHave(string html)
        {
            string temp = string.Empty;
            FFHelper.TrySubString1(html, "：", string.Empty, out temp);
            // Facilities are split on commas into the HouseHave list, replacing any earlier list.
            this.RentData.HouseHave = FFHelper.ConvertToStringList(temp, ',');
        }

        private void GetRentType(string html)
        {
            // A page containing "整套出租" anywhere in the given text is WholeRent, and anything else
            // is NonWholeRent.
            this.RentData.RentType = html.Contains("整套出租") ? RentType.WholeRent : RentType.NonWholeRent;
        }

        /// <summary>
        /// Pictures are added from every li in the pic-info list.
        /// </summary>
        private void GetImages(WebBrowser browser)
        {
            // If the pic-info list is missing, no pictures are added. Each li is passed whole to
            // AddPicture.
            HtmlElement photoEle = null;
            if (DotNetHtmlHelper.TryGetTopElementByClass(browser.Document, "ul", "pic-info", ref photoEle))
            {
                HtmlElementCollection lis = photoEle.GetElementsByTagName("li");
                foreach (HtmlElement li in lis)
                {
                    this.AddPicture(li);
                }
            }
        }

        #endregion

        #region IBrowserSpiderData Members

        /// <summary>
        /// The title, content and Wymc are read before the attribute lists, and images are read
        /// last. Price, type and area come from ul "attr data", while address, estate name,
        /// fitment, floor and build year come from ul "attr". If div "property" is missing, only
        /// the title, content, Wymc and images are filled.
        /// </summary>
        public override void GetSellData(WebBrowser browser)
        {
            this.DataType = HouseDataType.Sell;

            this.GetTitle(browser.DocumentTitle);
            GetContent(browser);
            GetWymc(browser);

            HtmlElement eleWrapper = null, eleAttrData = null, eleAttr = null;
            if (DotNetHtmlHelper.TryGetTopElementByClass(browser.Document, "div", "property", ref eleWrapper))
            {
                if (DotNetHtmlHelper.TryGetTopElementByClass(eleWrapper, "ul", "attr data", ref eleAttrData))
                {
                    HtmlElementCollection lis = eleAttrData.GetElementsByTagName("li");
                    if (lis != null)
                    {
                        foreach (HtmlElement li in lis)
                        {
                            // Each li is matched to at most one parser, in the order of this
                            // if/else chain.
                            if (FFHelper.ContainsStringByClearSpace(li.InnerText, "售 价："))
                            {
                                this.GetPriceSell(li.InnerText);
                            }
                            else if (FFHelper.ContainsStringByClearSpace(li.InnerText, "户 型："))
                            {
                                this.GetHouseType(li.InnerText);
                            }
                            else if (FFHelper.ContainsStringByClearSpace(li.InnerText, "建筑面积："))
                            {
                                this.GetBuildArea(li.InnerText);
                                // Usable area is a fixed 10 less than the build area whenever the
                                // build area is above 10. For example, 95 gives 85, while 10 or 8
                                // are kept unchanged.
                                this.UseArea = (this.BuildArea > 10) ? this.BuildArea - 10 : this.BuildArea;
                            }
                        }
                    }
                }

                if (DotNetHtmlHelper.TryGetTopElementByClass(eleWrapper, "ul", "attr", ref eleAttr))
                {
                    HtmlElementCollection lis = eleAttr.GetElementsByTagName("li");
                    if (lis != null)
                    {
                        foreach (HtmlElement li in lis)
                        {
                            if (FFHelper.ContainsStringByClearSpace(li.InnerText, "地 址："))
                            {
                                this.GetAddress(li.InnerText);
                            }
                            else if (FFHelper.ContainsStringByClearSpace(li.InnerText, "名 称："))//<li>名 称：茶花园5期（紫竹苑）</li>
                            {
                                this.GetAreaName(li.InnerText);
                            }
                            else if (FFHelper.ContainsStringByClearSpace(li.InnerText, "装 修："))//<li>装 修：精装修</li>
                            {
                                this.GetFitmentType(li.InnerText);
                            }
                            else if (FFHelper.ContainsStringByClearSpace(li.InnerText, "楼 层："))//<li>楼 层：15/18层</li>
                            {
                                this.GetFloor(li.InnerText);
                            }
                            else if (FFHelper.ContainsStringByClearSpace(li.InnerText, "建筑年代："))//<li>建筑年代：2009</li>
                            {
                                this.GetHouseAge(li.InnerText);
                            }
                        }
                    }
                }
            }

            this.GetImages(browser);
        }

        /// <summary>
        /// Starts as NonWholeRent and switches to WholeRent only when the rent line contains "整租".
        /// The rest of the flow matches GetSellData, with rent-only facilities and the rented area
        /// added.
        /// </summary>
        public override void GetRentData(WebBrowser browser)
        {
            this.DataType = HouseDataType.Rent;
            this.RentData.RentType = HouseClient.RentType.NonWholeRent;

            this.GetTitle(browser.DocumentTitle);
            GetContent(browser);
            GetWymc(browser);

            HtmlElement eleWrapper = null, eleAttrData = null, eleAttr = null;
            if (DotNetHtmlHelper.TryGetTopElementByClass(browser.Document, "div", "property", ref eleWrapper))
            {
                if (DotNetHtmlHelper.TryGetTopElementByClass(eleWrapper, "ul", "attr data", ref eleAttrData))
                {
                    HtmlElementCollection lis = eleAttrData.GetElementsByTagName("li");
                    if (lis != null)
                    {
                        foreach (HtmlElement li in lis)
                        {
                            if (FFHelper.ContainsStringByClearSpace(li.InnerText, "租 金："))
                            {
                                this.GetPriceRent(li.InnerText);

                                if (FFHelper.ContainsStringByClearSpace(li.InnerText, "整租"))
                                {
                                    this.RentData.RentType = HouseClient.RentType.WholeRent;
                                }
                                //租金51000元/月(整租)
                            }
                            else if (FFHelper.ContainsStringByClearSpace(li.InnerText, "户 型："))
                            {
                                this.GetHouseType(li.InnerText);
                            }

                        }
                    }
                }

                if (DotNetHtmlHelper.TryGetTopElementByClass(eleWrapper, "ul", "attr", ref eleAttr))
                {
                    HtmlElementCollection lis = eleAttr.GetElementsByTagName("li");
                    if (lis != null)
                    {
                        foreach (HtmlElement li in lis)
                        {
                            if (FFHelper.ContainsStringByClearSpace(li.InnerText, "地 址："))
                            {
                                this.GetAddress(li.InnerText);
                            }
                            else if (FFHelper.ContainsStringByClearSpace(li.InnerText, "名 称："))//<li>名 称：维也纳（一期）</li>
                            {
                                this.GetAreaName(li.InnerText);
                            }
                            else if (FFHelper.ContainsStringByClearSpace(li.InnerText, "装 修："))//<li>装 修：简单装修</li>//<li>装 修：豪华装修</li>
                            {
                                this.GetFitmentType(li.InnerText);
                            }
                            else if (FFHelper.ContainsStringByClearSpace(li.InnerText, "楼 层："))//<li>楼 层：6/12 层</li>
                            {
                                this.GetFloor(li.InnerText);
                            }
                            else if (FFHelper.ContainsStringByClearSpace(li.InnerText, "建筑年代："))//<li>建筑年代：1995年</li>
                            {
                                this.GetHouseAge(li.InnerText);
                            }
                            else if (FFHelper.ContainsStringByClearSpace(li.InnerText, "配套设施："))//<li>配套设施：独立卫生间</li>
                            {
                                this.GetHouseHave(li.InnerText);
                            }
                            else if (FFHelper.ContainsStringByClearSpace(li.InnerText, "出租面积："))//<li>出租面积：15平米</li>
                            {
                                // The rented area fills BuildArea and then yields UseArea by the
                                // same minus-10 rule used for sales.
                                this.GetBuildArea(li.InnerText);
                                this.UseArea = (this.BuildArea > 10) ? this.BuildArea - 10 : this.BuildArea;
                            }
                        }
                    }
                }
            }

            this.GetImages(browser);
        }

        /// <summary>
        /// Check is not supported by this collector, and any call throws NotSupportedException.
        /// </summary>
        public override bool Check(out string msg)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
