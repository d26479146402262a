/*
 * Scrapes the listing pages of one site for four listing kinds and turns each page into
 * RemindHouseInfo entries. NextpageInit picks a start URL by SpiderType, appends an encoded
 * keyword, and builds a new cookie container and Referer header on every call. GetNextPageUrl then
 * steps the page URL from index_1 up to index_4 by string replacement. GetInfoList sends each
 * fetched page to a parser chosen by type, which keeps an entry only when it has a link and a time
 * that parses. GetInfo then fills in one entry's details through FcdbzSpiderForBrowser.GetData and
 * RemindHouseInfo.Adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Openlab.Utils.Html;
using HouseClient;
using HouseClient.WebInfoExtracter;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// List-page spider for four listing kinds. A type cookie and Referer are sent with every
    /// request.
    /// </summary>
    public class FcdbzSpider : Spider
    {
        public FcdbzSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // UTF-8 is stored in the inherited _encode field, and GetInfo passes the same encoding
            // to CollectContext when it reads detail pages.
            _encode=System.Text.Encoding.UTF8;
        }

        protected override void NextpageInit(Listpager listpager)
        {
            // The base init runs first, so the properties set below replace any values the base
            // gave them.
            base.NextpageInit(listpager);

            listpager.RootUrl = "http://www.fcdbz.com";

            #region 设置 List Page Start Url

            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl= @"http://www.fcdbz.com/let/index_1.shtml";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = @"http://www.fcdbz.com/sale/index_1.shtml";
                    break;
                // ToHire reads the "rent" path and Rent reads "let". The names are crossed
                // relative to the URLs, so keep them as written.
                case SpiderType.ToHire:
                    listpager.ListPageStartUrl = @"http://www.fcdbz.com/rent/index_1.shtml";
                    break;
                case SpiderType.ToBuy:
                    listpager.ListPageStartUrl = @"http://www.fcdbz.com/buy/index_1.shtml";
                    break;
                // Person gets no URL here, and it also has no case in GetInfoList, so a Person key
                // that reached parsing would throw there.
                case SpiderType.Person:
                    break;
                default:
                    break;
            }

            // Person sets no start URL, so the keyword is appended only for the types that have
            // one.
            if (!string.IsNullOrEmpty(listpager.ListPageStartUrl))
            {
                if (!string.IsNullOrEmpty(listpager.Key.Keyword))
                {
                    // Example: Sell with the keyword "two rooms" gives
                    // .../sale/index_1.shtml?keyWord=two+rooms, because UrlEncode turns a space
                    // into +. GetNextPageUrl later swaps only the index_N part, so the query
                    // carries over to every later page.
                    listpager.ListPageStartUrl = string.Format("{0}?keyWord={1}", listpager.ListPageStartUrl,
                                                               System.Web.HttpUtility.UrlEncode(listpager.Key.Keyword));
                }
            }

            #endregion
            // The cookie and Referer are rebuilt on each init. Referer is the final start URL,
            // keyword included.
            _cookies = new System.Net.CookieContainer(); 
            System.Net.Cookie thiscookie = new System.Net.Cookie("type", "924");
            thiscookie.Domain = ".fcdbz.com";
            _cookies.Add(thiscookie);
            // A new dictionary replaces any Headers present before, so Referer is its only entry
            // after init.
            listpager.Headers = new Dictionary<string, string>();
            listpager.Headers.Add("Referer", listpager.ListPageStartUrl);
        }

        /// <summary>
        /// Paging stops after index_4. The check runs from index_1 up, so a URL is never advanced
        /// twice. Any other URL returns empty, which ends paging.
        /// </summary>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            // Stays empty when no index_N marker matches, for example on an index_4 page or a URL
            // of another shape.
            string res = string.Empty;

            // Example: .../let/index_1.shtml?keyWord=x becomes .../let/index_2.shtml?keyWord=x.
            // Replace changes every occurrence of the marker, not just the first.
            if (listpager.CurrPageUrl.ContainsString("index_1"))
            {
                res = listpager.CurrPageUrl.Replace("index_1", "index_2");
            }
            else if (listpager.CurrPageUrl.ContainsString("index_2"))
            {
                res = listpager.CurrPageUrl.Replace("index_2", "index_3");
            }
            else if (listpager.CurrPageUrl.ContainsString("index_3"))
            {
                res = listpager.CurrPageUrl.Replace("index_3", "index_4");
            }

            return res;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            // ToBuy reaches the Rent parser through GetToBuyResults. Person and any other value
            // fall to the default branch and throw ArgumentException.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return this.GetRentResults(listpager);
                case SpiderType.Sell:
                    return this.GetSellResults(listpager);
                case SpiderType.ToHire:
                    return this.GetToHireResults(listpager);
                case SpiderType.ToBuy:
                    return this.GetToBuyResults(listpager);
                default:
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            // Both "抱歉" and "没有找到" together mark an empty result page. That page yields an empty
            // list rather than parsed noise.
            List<RemindHouseInfo> infos = new List<RemindHouseInfo>(175);

            //是否有结果
            if (listpager.CurrPageHtmlDoc.HTML.Contains("抱歉") && listpager.CurrPageHtmlDoc.HTML.Contains("没有找到"))
            {
                return infos;
            }

            //<div class="new_list"
            HtmlElement mainHtementClass = null;
            // ClassContains also accepts a div whose class lists other names next to new_list. The
            // return value is ignored, and the null check below handles a miss by returning the
            // empty list.
            HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ClassContains, "div", "new_list", ref mainHtementClass);

            if (mainHtementClass != null)
            {
                // Each font element is one entry: its first a supplies the link and its first b
                // supplies the time. An exception is logged and skips only that entry.
                foreach (HtmlElement font in mainHtementClass.GetElementsByTagName("font"))
                {
                    try
                    {
                        HtmlElement elementA = null;
                        // A font without an a is skipped silently. Only exceptions are logged, so
                        // an entry with no b, or a time that fails to parse, is also dropped
                        // without a log line.
                        if (HouseClient.OpenlabHtmlHelper.TryGetTopHtmlElement(font, "a", ref elementA))
                        {
                            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                            // A missing href gives an empty PageURL rather than null.
                            info.PageURL = elementA.GetAttributeString("href", string.Empty).Trim();
                            info.Title = elementA.Text.Trim();

                            HtmlElement elementB = null;
                            if (HouseClient.OpenlabHtmlHelper.TryGetTopHtmlElement(font, "b", ref elementB))
                            {
                                // TryParseTime takes info by ref and writes the parsed time into
                                // it. Its return value alone decides whether the entry is kept.
                                if (PerDataExtracter.TryParseTime(elementB.Text, ref info))
                                {
                                    infos.Add(info);
                                }
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        // The same message text is logged by the Sell and ToHire parsers, and by
                        // ToBuy through delegation, so the text alone does not show which parser
                        // failed.
                        RemindLogManager.ErrorFormat(e, "GetRentResults error.\r\n{0}", this.ToString());
                    }
                }
            }

            return infos;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> infos = new List<RemindHouseInfo>(175);

            //是否有结果
            if (listpager.CurrPageHtmlDoc.HTML.Contains("抱歉") && listpager.CurrPageHtmlDoc.HTML.Contains("没有找到"))
            {
                return infos;
            }

            //<div class="rs_h_left_newhouse"
            HtmlElement mainHtementClass = null;
            // Unlike the Rent parser, this lookup matches the class exactly, so a div with extra
            // class names beside rs_h_left_newhouse is not found.
            HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Class, "div", "rs_h_left_newhouse", ref mainHtementClass);

            if (mainHtementClass != null)
            {
                foreach (HtmlElement houseCountDiv in mainHtementClass.GetElementsByTagName("div"))
                {
                    // Other divs inside the container are filtered out before the try, so they are
                    // never parsed or logged.
                    if (!houseCountDiv.CssClass.EqualsString("house_count"))
                    {
                        continue;
                    }

                    try
                    {
                        HtmlElement elementA = null;
                        if (HouseClient.OpenlabHtmlHelper.TryGetTopHtmlElement(houseCountDiv, "a", ref elementA))
                        {
                            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                            info.PageURL = elementA.GetAttributeString("href", string.Empty).Trim();
                            info.Title = elementA.Text.Trim();

                            HtmlElement elementli = null;
                            // The iclink li is searched for inside the current house_count div
                            // only, so each entry takes its time from its own block.
                            if (HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(houseCountDiv, TryGetHEByTagEnum.Class, "li", "iclink", ref elementli))
                            {
                                string time = string.Empty;

                                // The time follows the first "/" in the iclink text. Entries
                                // without it are dropped.
                                if (elementli.Text.TrySubString3("/", "", out time))
                                {
                                    // An entry whose li has no "/" or whose text after it does not
                                    // parse as a time is left out, even though its link and title
                                    // were read.
                                    if (PerDataExtracter.TryParseTime(time, ref info))
                                    {
                                        infos.Add(info);
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        RemindLogManager.ErrorFormat(e, "GetRentResults error.\r\n{0}", this.ToString());
                    }
                }
            }

            return infos;
        }

        public List<RemindHouseInfo> GetToBuyResults(Listpager listpager)
        {
            // Buy-wanted lists use the same markup as Rent.
            return GetRentResults(listpager);
        }

        public List<RemindHouseInfo> GetToHireResults(Listpager listpager)
        {
            List<RemindHouseInfo> infos = new List<RemindHouseInfo>(175);

            //是否有结果
            if (listpager.CurrPageHtmlDoc.HTML.Contains("抱歉") && listpager.CurrPageHtmlDoc.HTML.Contains("没有找到"))
            {
                return infos;
            }

            HtmlElement mainHtementClass = null;
            // The table class appears in three orders, and each is tried in turn. Class match is
            // exact, so the variants have to be listed.
            if (
                !HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Class, "table", "JS-strip",
                                ref mainHtementClass))
            {
                if (
                    !HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Class, "table", "JS-strip fl",
                                    ref mainHtementClass))
                {
                    // The result of this last try is not checked. If all three lookups miss,
                    // mainHtementClass stays null and the method returns the empty list.
                    HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Class, "table", "fl JS-strip",
                                    ref mainHtementClass);
                }
            }

            if (mainHtementClass != null)
            {
                int indexA = 0;
                // The link is in the first cell and the time in the fourth. Header or short rows
                // throw on indexing and are logged and skipped.
                int indexTime = 3;
                // Every tr under the table is visited, header rows included, and each row is
                // handled in its own try.
                foreach (HtmlElement liC in mainHtementClass.GetElementsByTagName("tr"))
                {
                    try
                    {
                        List<HtmlElement> alltd = liC.GetElementsByTagName("td");

                        HtmlElement elementA = null;
                        // Example: a row with four td cells, where cell 0 holds the link and cell
                        // 3 holds the time, becomes one entry. A row whose first cell has no a is
                        // skipped without a log line.
                        if (HouseClient.OpenlabHtmlHelper.TryGetTopHtmlElement(alltd[indexA], "a", ref elementA))
                        {
                            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                            info.PageURL = elementA.GetAttributeString("href", string.Empty).Trim();
                            info.Title = elementA.Text.Trim();

                            // Rows with at least one cell but fewer than four get past the link
                            // lookup and then throw here, so their link is read but no entry is
                            // added.
                            if (PerDataExtracter.TryParseTime(alltd[indexTime].Text, ref info))
                            {
                                infos.Add(info);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        RemindLogManager.ErrorFormat(e, "GetRentResults error.\r\n{0}", this.ToString());
                    }
                }
            }

            return infos;
        }


        /// <summary>
        /// Builds a context from the entry and the spider's encoding and fills a new HouseData from
        /// it. Adapter then copies the data into info by ref, and the method returns whatever info
        /// holds after that call.
        /// </summary>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);
            HouseClient.HouseData houseData = new HouseClient.HouseData();
            FcdbzSpiderForBrowser.GetData(context, houseData);
            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }
    }
}
