/*
 * Crawls three paged listing tables on the member site (whole rentals, shared rentals and sales)
 * and turns each listed post into an ImportDataItem holding its link, a short summary and a
 * rent-or-sell type. LoadViewList runs NextPage on the three start URLs one after another.
 * NextPage downloads each page, reads the item rows and follows the next-page link from
 * TryGegNextPageUrl until there is none. Each item is added to the inherited ImportData and passed
 * to GetNewViewDataHandler as soon as it is read. GetCurrentHouseData wraps a single post's url
 * and html in a GanjiSpiderForBrowser.
 */
using System;
using System.Text;
using Openlab.Utils.Html;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.Website;

namespace HouseClient.WebInfoImport.Website
{
    /// <summary>
    /// 赶集会员纵栏导入-网址1
    /// </summary>
    public class GanjiVipImport1 : WebInfoImportBase
    {
        /// <summary>
        /// Start pages for whole rentals, shared rentals and sales; they differ only in the
        /// houseType query value.
        /// </summary>
        private string _rentAllUrl = "http://fangvip.ganji.com/post_list.php?houseType=1&";
        private string _rentSeparateUrl = "http://fangvip.ganji.com/post_list.php?houseType=3&";
        private string _rentSellUrl = "http://fangvip.ganji.com/post_list.php?houseType=5&";

        public GanjiVipImport1(string key) : base(key)
        {
            // Sets the inherited Encoding to UTF-8 during construction.
            Encoding = Encoding.UTF8;
        }

        public override void LoadViewList()
        {
            //整租
            NextPage(_rentAllUrl, HouseDataType.Rent);
            //合租
            NextPage(_rentSeparateUrl, HouseDataType.Rent);
            //出售
            NextPage(_rentSellUrl, HouseDataType.Sell);
            // Raised once, and only after all three walks have returned, whether each ran out of
            // pages or stopped on an error.
            LoadViewDataOverHandler();
        }

        private void NextPage(string startPage, HouseDataType dataType)
        {
            var currentPage = startPage;
            HtmlDocument htmlDoc = null;
            // The first pass always runs because htmlDoc starts null. After that, each pass moves
            // to the next-page link of the page just parsed. If a download or parse throws,
            // the walk of this listing type stops at that page.
            while (htmlDoc == null || TryGegNextPageUrl(htmlDoc, out currentPage))
            {
                try
                {
                    string html = PostHelper.DownloadString(currentPage);
                    htmlDoc = HtmlDocument.Create(html);
                    HtmlElement tableEle = null;
                    // Only a table with class stbl-infolist is read. A page without one adds no
                    // items, but its next-page link is still followed because htmlDoc has been
                    // set.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(htmlDoc, TryGetHEByTagEnum.TagClass, "table", "stbl-infolist", ref tableEle))
                    {
                        var subEleTrs = tableEle.GetElementsByTagName("tr");
                        foreach (var ele in subEleTrs)
                        {
                            // Only rows whose data-role equals item are listings. Any other row,
                            // or one without the attribute (read as empty), is skipped.
                            if (!FFHelper.EqualsString(ele.GetAttributeString("data-role", ""), "item"))
                                continue;

                            //link
                            var tds = ele.GetElementsByTagName("td");
                            // The post link is the first anchor in the third cell, so rows with
                            // fewer than three cells are skipped.
                            if (tds.Count > 2)
                            {
                                var tdEle = tds[2];
                                HtmlElement aEle = null;
                                if (OpenlabHtmlHelper.TryGetTopHtmlElement(tdEle, "a", ref aEle))
                                {
                                    var url = aEle.GetAttributeString("href", string.Empty);
                                    var title = aEle.Text;
                                    HtmlElement pTopEle = null;
                                    // A row with no p of class fc-gray is dropped even when it has
                                    // a link.
                                    if (OpenlabHtmlHelper.TryGetHtmlElement(ele, TryGetHEByTagEnum.TagClass, "p", "fc-gray", ref pTopEle))
                                    {
                                        // The summary is the title, then the second span, then the
                                        // first. Title Flat with spans 80m2 and 2000 gives
                                        // Flat-2000-80m2; with only one span it is Flat-80m2.
                                        var simpleInfo = title;
                                        var priceSpans = pTopEle.GetElementsByTagName("span");
                                        //取出对应的价格
                                        if (priceSpans.Count > 1)
                                        {
                                            simpleInfo += "-" + priceSpans[1].Text;
                                        }
                                        //取面积等相关信息
                                        if (priceSpans.Count > 0)
                                            simpleInfo += "-" + priceSpans[0].Text;
                                        // Rows whose anchor has no href are dropped here.
                                        if (!string.IsNullOrEmpty(simpleInfo) && !string.IsNullOrEmpty(url))
                                        {
                                            var dataItem = new ImportDataItem() { ViewData = new ViewData() { Url = url, SimpleInfo = simpleInfo, Type = dataType } };
                                            // The item is stored in ImportData before the handler
                                            // is called, so it is already in the list when the
                                            // handler runs.
                                            ImportData.Add(dataItem);
                                            GetNewViewDataHandler(dataItem);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    RemindLogManager.Error("GanjiVipImport NextPage error", ex);
                    break;
                }
                // This pause runs after every page that loads without error, to space out requests
                // to the site.
                SimpleThread.SleepBySeconds(3);
            }
        }

        /// <summary>
        /// Looks for an anchor with class next and joins its href to the site root. An empty
        /// result, including when there is no such anchor, returns false and ends the walk. url is
        /// assigned even when false is returned.
        /// </summary>
        private bool TryGegNextPageUrl(HtmlDocument htmlDoc, out string url)
        {
            url = string.Empty;

            HtmlElement aElement = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(htmlDoc, TryGetHEByTagEnum.TagClass, "a", "next", ref aElement))
            {
                url = FFHelper.CombineUrl1(@"http://fangvip.ganji.com", aElement.GetAttributeString("href", string.Empty));
            }
            return !string.IsNullOrEmpty(url);
        }

        protected override HouseData GetCurrentHouseData(string url, string html)
        {
            // Waits ten seconds and then loads url and html into a new GanjiSpiderForBrowser with
            // a fresh GUID as its Id. The spider itself is returned as the HouseData.
            SimpleThread.SleepBySeconds(10);
            GanjiSpiderForBrowser spider = new GanjiSpiderForBrowser();
            spider.Id = Guid.NewGuid().ToString();
            spider.SetData(url, html);
            return spider;
        }
    }
}
