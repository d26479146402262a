/*
 * Crawls a property listing site page by page, turning each list page into RemindHouseInfo records
 * and each detail page into a filled-in record, decoding text as gb2312 throughout. NextpageInit
 * resolves the starting list URL for the pager's city, subtype and spider type, and can narrow it
 * first by area (Wymc) and then by community (Comm) anchors. GetNextPageUrl follows the "next
 * page" link, GetInfoList sends each list page to one parser by subtype and spider type, and
 * GetInfo fills in the details of a single record. Most list parsers follow one pattern: return
 * nothing on a "sorry, not found" page, locate the list container, take the first anchor of each
 * entry for URL and title, and keep the entry only when its publish time parses. The residential
 * rent and sell parsers are picked by which stylesheet file name appears in the page, so several
 * page layouts are handled side by side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Openlab.Utils.Html;
using HouseClient;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Overrides the Spider hooks in the region below; _encode, set in the constructor, is the
    /// encoding handed to every download, anchor search and collect context in this class.
    /// </summary>
    public class PrivilinSpider : Spider
    {
        public PrivilinSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // Pages are decoded as gb2312; the same encoding goes to ToolSet.TryGetGoalAnchorUrl,
            // HttpClient and CollectContext below.
            _encode = Encoding.GetEncoding("gb2312");
        }

        /// <summary>
        /// Anchor predicate for the area and community searches: it is true when the anchor's
        /// trimmed text, cut before the first '(', equals goalText by FFHelper.EqualsString, so a
        /// label such as "East(35)" is compared as "East".
        /// </summary>
        private bool CheckAreaGoalAnchor(HtmlElement a, string goalText)
        {
            bool t = false;
            string text = a.Text;
            if (!string.IsNullOrEmpty(text))
            {
                text = text.Trim();
            }
            // The cut happens only when '(' is present; labels without a parenthesised suffix are
            // compared whole.
            if (text.Contains("("))
            {
                FFHelper.TrySubString1(text, "", "(", out text);
            }
            if (FFHelper.EqualsString(text, goalText))
            {
                t = true;
            }
            return t;
        }

        #region Spider
        protected override void NextpageInit(Listpager listpager)
        {
            // Base initialisation runs first, before RootUrl and ListPageStartUrl are assigned
            // below.
            base.NextpageInit(listpager);

            string startUrl = string.Empty;
            // The first-page URL comes from a prototype lookup keyed by city, subtype and spider
            // type; a missing entry throws "Unsupport", so no crawl starts for that combination.
            if (Partner.Perhouse.Task.Common.PrivilinListPageTaskPrototype.TryGetPageNOOneUrl(base.Key.City, listpager.Key.SubType, listpager.Key.SpiderType, ref startUrl))
            {
                string rootUrl1 = string.Empty;
                FFHelper.TrySubString1(startUrl, "", ".com", out rootUrl1);
                listpager.RootUrl = rootUrl1 + ".com/";
                listpager.ListPageStartUrl = startUrl;
            }
            else
            {
                throw new Exception(string.Format("Unsupport:{0}-{1}-{2}", this.Key.City, listpager.Key.SubType, listpager.Key.SpiderType));
            }

            // Want-to-hire and want-to-buy lists are crawled from the configured start page as it
            // is, with no area or community narrowing.
            if (listpager.Key.SpiderType == SpiderType.HouseToHire
                || listpager.Key.SpiderType == SpiderType.HouseToBuy)
            {
                return;
            }

            // Area narrowing runs only when Wymc is set: the start page is searched for an anchor
            // matching it through CheckAreaGoalAnchor, and that anchor's URL becomes the new
            // start. If none is found the error is logged and the crawl continues from the
            // unnarrowed URL instead of throwing.
            if (!string.IsNullOrEmpty(listpager.Key.Wymc))
            {
                string goalUrl = string.Empty;
                if (ToolSet.TryGetGoalAnchorUrl(listpager.ListPageStartUrl, _encode, delegate(HtmlElement a)
                {
                    return CheckAreaGoalAnchor(a, listpager.Key.Wymc);
                }, out goalUrl))
                {
                    listpager.ListPageStartUrl = goalUrl;

                    // Community narrowing is nested inside a successful area match, so Comm has no
                    // effect when Wymc is empty or was not found.
                    if (!string.IsNullOrEmpty(listpager.Key.Comm))
                    {
                        string goalUrl2 = string.Empty;
                        // Residential rent and sell pages list communities as anchors inside a "p"
                        // element located by the "contain" attribute value, so that page is
                        // downloaded and scanned here; all other types reuse the generic anchor
                        // search with the parenthesis-tolerant match.
                        if (listpager.Key.SubType == HouseDataSubType.HouseData
                            && (listpager.Key.SpiderType == SpiderType.HouseRent
                                || listpager.Key.SpiderType == SpiderType.HouseSell))
                        {
                            HttpClient client = new HttpClient(null, _encode);
                            try
                            {
                                // This downloads the area URL assigned just above; moving this
                                // before that assignment would search the unnarrowed page.
                                string html = client.DownloadString(listpager.ListPageStartUrl);
                                HtmlDocument doc = HtmlDocument.Create(html);

                                HtmlElement areaParent = null;
                                if (OpenlabHtmlHelper.TryGetHtmlElement(doc, TryGetHEByTagEnum.Attr, "p",
                                    "contain", ref areaParent))
                                {
                                    List<HtmlElement> commes = areaParent.GetElementsByTagName("a");
                                    foreach (HtmlElement item in commes)
                                    {
                                        // Plain text equality here, without the '(' cut that
                                        // CheckAreaGoalAnchor applies; the first match wins and
                                        // its href is made absolute against the area page URL.
                                        if (FFHelper.EqualsString(item.Text, listpager.Key.Comm))
                                        {
                                            string href = item.GetAttributeString("href", string.Empty);
                                            goalUrl2 = FFHelper.GetAbsoluteUrl(href, listpager.ListPageStartUrl);
                                            break;
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // The finally block disposes the client even when the download or
                                // parse throws; the exception itself still leaves NextpageInit.
                                if (client != null)
                                {
                                    client.Dispose();
                                }
                            }
                        }
                        else
                        {
                            ToolSet.TryGetGoalAnchorUrl(listpager.ListPageStartUrl, _encode, delegate(HtmlElement a)
                            {
                                return CheckAreaGoalAnchor(a, listpager.Key.Comm);
                            }, out goalUrl2);
                        }

                        // With no community match the error names the community and the page
                        // searched, and ListPageStartUrl stays at the area page.
                        if (string.IsNullOrEmpty(goalUrl2))
                        {
                            RemindLogManager.Error(
                                string.Format("NextpageInit-{0}-{1}-{2} not find comm:{3} url:{4}", 
                                                            "privilin",
                                                            listpager.Key.SubType,
                                                            listpager.Key.SpiderType,
                                                            listpager.Key.Comm,
                                                            listpager.ListPageStartUrl));
                        }
                        else
                        {
                            listpager.ListPageStartUrl = goalUrl2;
                        }
                    }
                }
                else
                {
                    RemindLogManager.Error(
                        string.Format("NextpageInit-{0}-{1}-{2} not find wymc:{3} url:{4}",
                                                    "privilin",
                                                    listpager.Key.SubType,
                                                    listpager.Key.SpiderType,
                                                    listpager.Key.Wymc,
                                                    listpager.ListPageStartUrl));
                }
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // Returns the absolute URL of the first anchor whose text is "下一页" (next page),
            // resolved against the current page URL, or an empty string when no such anchor
            // exists, as on a last page.
            string nexturl = string.Empty;

            //格式化HTML
            string curhtml =
                listpager.CurrPageHtmlDoc.HTML.Replace("<div class=\"feedback1029\">",
                "</style><div>");

            // The feedback1029 div opener is replaced with "</style><div>" before parsing, the
            // same rewrite GetHouseRentResults_1 to _3 apply, so link lookup runs on the same tree
            // those parsers see.
            HtmlDocument doc = HtmlDocument.Create(curhtml);

            List<HtmlElement> aes = doc.GetElementsByTagName("a");
            foreach (HtmlElement a in aes)
            {
                if (FFHelper.EqualsString(a.Text, "下一页"))
                {
                    nexturl = FFHelper.GetAbsoluteUrl(
                        a.GetAttributeString("href", ""), listpager.CurrPageUrl);
                    break;
                }
            }

            return nexturl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            // Dispatch is by subtype, then spider type. Office and shop data support only rent and
            // sell; every other combination leaves the switches and reaches the exception, whose
            // message shows the spider type but not the subtype.
            switch (listpager.Key.SubType)
            {
                case HouseDataSubType.HouseData:
                    {
                        // Only residential pages get ClearDirtyHtml, and it runs before the inner
                        // switch, so it also runs for a residential spider type that then ends in
                        // the exception; office and shop pages are parsed as fetched.
                        PrivilinSpiderGlobal.ClearDirtyHtml(listpager);
                        switch (listpager.Key.SpiderType)
                        {
                            case SpiderType.HouseRent:
                                return this.GetHouseRentResults(listpager);
                            case SpiderType.HouseSell:
                                return this.GetHouseSellResults(listpager);
                            case SpiderType.HouseToHire:
                                return this.GetHouseToHireResults(listpager);
                            case SpiderType.HouseToBuy:
                                return this.GetHouseToBuyResults(listpager);
                            default:
                                break;
                        }
                    }
                    break;
                case HouseDataSubType.OfficeData:
                    {
                        switch (listpager.Key.SpiderType)
                        {
                            case SpiderType.HouseRent:
                                return this.GetOfficeRentResults(listpager);
                            case SpiderType.HouseSell:
                                return this.GetOfficeSellResults(listpager);
                            default:
                                break;
                        }
                    }
                    break;
                case HouseDataSubType.ShopData:
                    {
                        switch (listpager.Key.SpiderType)
                        {
                            case SpiderType.HouseRent:
                                return this.GetShopRentResults(listpager);
                            case SpiderType.HouseSell:
                                return this.GetShopSellResults(listpager);
                        }
                    }
                    break;
            }

            throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo data)
        {
            // Detail extraction is delegated: a CollectContext built from the record and _encode
            // goes to PriviLinSpiderForBrowser.GetHouseData, which fills a fresh HouseData;
            // RemindHouseInfo.Adapter then copies it into the record passed by ref, and that
            // record is returned.
            CollectContext context = new CollectContext(data, _encode);
            HouseData tag = new HouseData();
            PriviLinSpiderForBrowser.GetHouseData(context, tag);

            RemindHouseInfo.Adapter(tag, ref data);
            return data;
        }
        #endregion

        #region list grist
        /// <summary>
        /// 获取搜房网(出租房)详细数据
        /// </summary>
        public List<RemindHouseInfo> GetHouseRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> hdrs = new List<RemindHouseInfo>();

            // The layout is chosen by the first stylesheet name found in the page HTML, checked in
            // this order. The 20131112 header and the 20131115 rent style both map to _2; the
            // 20141010 rent style and any page matching none of the names use _4.
            if (FFHelper.ContainsString(listpager.CurrPageHtml, "head20120821.css"))
            {
                hdrs = this.GetHouseRentResults_1(listpager);
            }
            else if (FFHelper.ContainsString(listpager.CurrPageHtml, "head20131112.css"))
            {
                hdrs = this.GetHouseRentResults_2(listpager);
            }
            else if (FFHelper.ContainsString(listpager.CurrPageHtml, "rentListStyle20131115.css"))
            {
                hdrs = this.GetHouseRentResults_2(listpager);
            }
            else if (FFHelper.ContainsString(listpager.CurrPageHtml, "rentlist20101224.css"))
            {
                hdrs = this.GetHouseRentResults_3(listpager);
            }
            else if (FFHelper.ContainsString(listpager.CurrPageHtml, "rentListStyle20141010.css"))
            {
                hdrs = this.GetHouseRentResults_4(listpager);
            }
            else
            {
                hdrs = this.GetHouseRentResults_4(listpager);
            }

            return hdrs;
        }

        /// <summary>
        /// 获取搜房网(出租房)详细数据
        /// </summary>
        public List<RemindHouseInfo> GetHouseRentResults_1(Listpager listpager)
        {
            // Entries in this layout are divs of class "house" or "house1" nested under the
            // element with id houseinfoimg.
            List<RemindHouseInfo> hdrs = new List<RemindHouseInfo>(175);

            // A page containing both "抱歉" (sorry) and "没有找到" (not found) is treated as an empty
            // result and yields no records; either phrase alone does not trigger this.
            if (listpager.CurrPageHtmlDoc.HTML.Contains("抱歉") && listpager.CurrPageHtmlDoc.HTML.Contains("没有找到"))
            {
                return hdrs;
            }

            // Same feedback1029 rewrite as GetNextPageUrl; everything below reads the rewritten
            // copy, not CurrPageHtmlDoc.
            string curhtml = listpager.CurrPageHtmlDoc.HTML.Replace("<div class=\"feedback1029\">",
                "</style><div>");

            HtmlDocument doc = HtmlDocument.Create(curhtml);

            HtmlElement div_houseinfoimg = doc.GetElementById("houseinfoimg");
            foreach (HtmlElement div1 in div_houseinfoimg.GetElementsByTagName("div"))
            {
                if (FFHelper.EqualsString(div1.GetAttributeString("class", string.Empty), "house")
                    || FFHelper.EqualsString(div1.GetAttributeString("class", string.Empty), "house1"))
                {
                    HtmlElement a = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(div1, "a", ref a))
                    {
                        RemindHouseInfo hdr = new RemindHouseInfo(listpager.Key);
                        // Hrefs are resolved against the RootUrl set in NextpageInit, not against
                        // the current page URL.
                        hdr.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", string.Empty), listpager.RootUrl);
                        hdr.Title = a.NodeText.Trim();
                        //publish_time
                        HtmlElement dt = null;//visitdaybox like <dt><span>8月01日 发布</span></dt>
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(div1, "dt", ref dt))
                        {
                            string timeText = string.Empty;
                            // The publish time is the text after the first "<span>" in the dt, up
                            // to the next '<'.
                            if (FFHelper.TrySubString3(dt.HTML, "<span>", "<", out timeText))
                            {
                                // TryParseTime writes into hdr through ref, and the record is
                                // added only when it succeeds, so entries without a readable time
                                // are dropped.
                                if (PerDataExtracter.TryParseTime(timeText, ref hdr))
                                {
                                    hdrs.Add(hdr);
                                }
                            }
                        }
                    }
                }
            }

            return hdrs;
        }

        /// <summary>
        /// 大部分采用这个方法
        /// </summary>
        public List<RemindHouseInfo> GetHouseRentResults_2(Listpager listpager)
        {
            // Same empty-page check and rewrite as _1, but the entries are the dd elements inside
            // the div located by the "houseList" attribute value.
            List<RemindHouseInfo> hdrs = new List<RemindHouseInfo>(175);

            if (listpager.CurrPageHtmlDoc.HTML.Contains("抱歉") && listpager.CurrPageHtmlDoc.HTML.Contains("没有找到"))
            {
                return hdrs;
            }

            string curhtml = listpager.CurrPageHtmlDoc.HTML.Replace("<div class=\"feedback1029\">",
                "</style><div>");

            HtmlDocument doc = HtmlDocument.Create(curhtml);

            HtmlElement parent1 = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(doc, TryGetHEByTagEnum.Attr, "div", "houseList", ref parent1))
            {
                //from parent1 pick all "dd"
                foreach (HtmlElement dd in parent1.GetElementsByTagName("dd"))
                {
                    HtmlElement a = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(dd, "a", ref a))
                    {
                        RemindHouseInfo hdr = new RemindHouseInfo(listpager.Key);
                        hdr.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", string.Empty),
                            listpager.RootUrl);
                        hdr.Title = a.NodeText.Trim();
                        string timeText = string.Empty;
                        // The search covers the whole dd HTML, so the first span in the entry must
                        // hold the time; if another span comes first its text is parsed instead,
                        // and the entry is dropped when that fails.
                        if (FFHelper.TrySubString3(dd.HTML, "<span>", "<",
                            out timeText))
                        {
                            if (PerDataExtracter.TryParseTime(timeText, ref hdr))
                            {
                                hdrs.Add(hdr);
                            }
                        }
                    }
                }
            }

            return hdrs;
        }

        /// <summary>
        /// 获取搜房网(出租房)详细数据
        /// </summary>
        public List<RemindHouseInfo> GetHouseRentResults_3(Listpager listpager)
        {
            // Same as _1 except that every div in the document is checked for the "house"/"house1"
            // class, so this layout needs no houseinfoimg container.
            List<RemindHouseInfo> hdrs = new List<RemindHouseInfo>(175);

            if (listpager.CurrPageHtmlDoc.HTML.Contains("抱歉") && listpager.CurrPageHtmlDoc.HTML.Contains("没有找到"))
            {
                return hdrs;
            }

            string curhtml = listpager.CurrPageHtmlDoc.HTML.Replace("<div class=\"feedback1029\">",
                "</style><div>");

            HtmlDocument doc = HtmlDocument.Create(curhtml);

            foreach (HtmlElement div1 in doc.GetElementsByTagName("div"))
            {
                if (FFHelper.EqualsString(div1.GetAttributeString("class", string.Empty), "house")
                    || FFHelper.EqualsString(div1.GetAttributeString("class", string.Empty), "house1"))
                {
                    HtmlElement a = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(div1, "a", ref a))
                    {
                        RemindHouseInfo hdr = new RemindHouseInfo(listpager.Key);
                        hdr.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", string.Empty), listpager.RootUrl);
                        hdr.Title = a.NodeText.Trim();
                        HtmlElement dt = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(div1, "dt", ref dt))
                        {
                            string timeText = string.Empty;
                            if (FFHelper.TrySubString3(dt.HTML, "<span>", "<", out timeText))
                            {
                                if (PerDataExtracter.TryParseTime(timeText, ref hdr))
                                {
                                    hdrs.Add(hdr);
                                }
                            }
                        }
                    }
                }
            }

            return hdrs;
        }

        /// <summary>
        /// 获取搜房网(出租房)详细数据
        /// </summary>
        public List<RemindHouseInfo> GetHouseRentResults_4(Listpager listpager)
        {
            List<RemindHouseInfo> hdrs = new List<RemindHouseInfo>(175);

            // Unlike _1 to _3, this parser reads CurrPageHtmlDoc directly, without the
            // feedback1029 rewrite.
            if (listpager.CurrPageHtmlDoc.HTML.Contains("抱歉") && listpager.CurrPageHtmlDoc.HTML.Contains("没有找到"))
            {
                return hdrs;
            }

            HtmlElement houseList = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Attr, "div", "houseList", ref houseList))
            {
                foreach (HtmlElement dd in houseList.GetElementsByTagName("dd"))
                {
                    HtmlElement a = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(dd, "a", ref a))
                    {
                        RemindHouseInfo hdr = new RemindHouseInfo(listpager.Key);
                        hdr.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", string.Empty),
                            listpager.RootUrl);
                        hdr.Title = a.NodeText.Trim();
                        string timeText = string.Empty;
                        // Two cuts isolate the time: from the "gray9 pr10" class value to
                        // "</span>", then everything after the first '>', so "\"gray9
                        // pr10\">T</span>" gives ">T" and then "T".
                        if (FFHelper.TrySubString1(dd.HTML, "\"gray9 pr10\"", "</span>",
                            out timeText))
                        {
                            if (FFHelper.TrySubString1(timeText, ">", "", out timeText))
                            {
                                if (PerDataExtracter.TryParseTime(timeText, ref hdr))
                                {
                                    hdrs.Add(hdr);
                                }
                            }
                        }
                    }
                }
            }

            return hdrs;
        }

        /// <summary>
        /// 获取搜房网(出售房)详细数据
        /// </summary>
        public List<RemindHouseInfo> GetHouseSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> hdrs = new List<RemindHouseInfo>(175);

            // The 20101222 list stylesheet selects GetHouseSellResults1; the 20140507 stylesheet
            // and any unrecognised page use GetHouseSellResults2.
            if (FFHelper.ContainsString(listpager.CurrPageHtml, "esflist20101222.css"))
            {
                hdrs = this.GetHouseSellResults1(listpager);
            }
            else if (FFHelper.ContainsString(listpager.CurrPageHtml, "list20140507.css"))
            {
                hdrs = this.GetHouseSellResults2(listpager);
            }
            else
            {
                hdrs = this.GetHouseSellResults2(listpager);
            }

            return hdrs;
        }

        /// <summary>
        /// 搜房网"分类信息"老样式，如：http://hz.esf.privilin.com/
        /// esflist20101222.css
        /// </summary>
        public List<RemindHouseInfo> GetHouseSellResults1(Listpager listpager)
        {
            // No empty-page check here; a page without the "qiuzu" container simply yields an
            // empty list.
            List<RemindHouseInfo> hdrs = new List<RemindHouseInfo>(175);

            HtmlElement qiuzu = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Attr, "div", "qiuzu", ref qiuzu))
            {
                // Only li items whose text contains "个人" (individual) are taken; all other items
                // are skipped before any anchor lookup.
                foreach (HtmlElement li in qiuzu.GetElementsByTagName("li"))
                {
                    //个人发布,
                    //<span class="gray9">(中介)</span> 过滤掉
                    if (FFHelper.ContainsString(li.Text as string, "个人"))
                    {
                        HtmlElement a = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(li, "a", ref a))
                        {
                            RemindHouseInfo hdr = new RemindHouseInfo(listpager.Key);
                            hdr.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", string.Empty), listpager.RootUrl);
                            hdr.Title = a.NodeText.Trim();
                            string publishTimeText = string.Empty;
                            // The time is cut from "<span" to "</span>", then only what follows
                            // the first '>' is kept, dropping the span's attributes before
                            // TryParseTime sees the text.
                            if (FFHelper.TrySubString3(li.HTML, "<span", "</span>", out publishTimeText))
                            {
                                if (FFHelper.TrySubString3(publishTimeText, ">", "", out publishTimeText))
                                {
                                    //publish_time
                                    if (PerDataExtracter.TryParseTime(publishTimeText, ref hdr))
                                    {
                                        hdrs.Add(hdr);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return hdrs;
        }

        /// <summary>
        /// 搜房网"分类信息"新样式上海，如：http://sh.esf.privilin.com/
        /// list20140507.css
        /// </summary>
        public List<RemindHouseInfo> GetHouseSellResults2(Listpager listpager)
        {
            // No empty-page check and no time parsing: every dd under "houseList" that has an
            // anchor becomes a record, flagged IsSimpleComplete = false instead of receiving a
            // publish time from the list.
            List<RemindHouseInfo> hdrs = new List<RemindHouseInfo>(175);

            HtmlElement houseList = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Attr, "div", "houseList", ref houseList))
            {
                foreach (HtmlElement dd in houseList.GetElementsByTagName("dd"))
                {
                    HtmlElement a = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(dd, "a", ref a))
                    {
                        RemindHouseInfo hdr = new RemindHouseInfo(listpager.Key);
                        hdr.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", string.Empty),
                            listpager.RootUrl);
                        hdr.Title = a.NodeText.Trim();
                        hdr.IsSimpleComplete = false;
                        hdrs.Add(hdr);
                    }
                }
            }

            return hdrs;
        }

        public List<RemindHouseInfo> GetHouseToBuyResults(Listpager listpager)
        {
            // Entries are the li items of the ul located by the "YaHei" attribute value; the title
            // is kept untrimmed, unlike the rent parsers.
            List<RemindHouseInfo> retList = new List<RemindHouseInfo>(252);
            if (listpager.CurrPageHtmlDoc.HTML.Contains("抱歉") && listpager.CurrPageHtmlDoc.HTML.Contains("没有找到"))
            {
                return retList;
            }

            HtmlElement ul = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Attr, "ul", "YaHei", ref ul))
            {
                List<HtmlElement> lis = ul.GetElementsByTagName("li");
                foreach (HtmlElement li in lis)
                {
                    HtmlElement a = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(li, "a", ref a))
                    {
                        RemindHouseInfo hdr = new RemindHouseInfo(listpager.Key);
                        hdr.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", string.Empty), listpager.RootUrl);
                        hdr.Title = a.NodeText;
                        string timeText = string.Empty;
                        // The marker is a quote followed by "date", so it matches an attribute
                        // value starting with "date"; the text runs to the next '<' and is then
                        // cut after the first '>'.
                        if (FFHelper.TrySubString1(li.HTML, "\"date", "<",
                            out timeText))
                        {
                            if (FFHelper.TrySubString1(timeText, ">", "", out timeText))
                            {
                                if (PerDataExtracter.TryParseTime(timeText, ref hdr))
                                {
                                    retList.Add(hdr);
                                }
                            }
                        }
                    }
                }
            }

            return retList;
        }

        public List<RemindHouseInfo> GetHouseToHireResults(Listpager listpager)
        {
            // Same houseList/dd structure as GetHouseSellResults2, but with time parsing, so
            // entries whose time does not parse are dropped; the title is kept untrimmed.
            List<RemindHouseInfo> retList = new List<RemindHouseInfo>(252);
            if (listpager.CurrPageHtmlDoc.HTML.Contains("抱歉") && listpager.CurrPageHtmlDoc.HTML.Contains("没有找到"))
            {
                return retList;
            }

            HtmlElement houseList = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Attr, "div", "houseList", ref houseList))
            {
                List<HtmlElement> dds = houseList.GetElementsByTagName("dd");
                foreach (HtmlElement dd in dds)
                {
                    HtmlElement a = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(dd, "a", ref a))
                    {
                        RemindHouseInfo hdr = new RemindHouseInfo(listpager.Key);
                        hdr.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", string.Empty), listpager.RootUrl);
                        hdr.Title = a.NodeText;
                        string timeText = string.Empty;
                        // The time marker here is the "ml25" class value, cut to the next '<' and
                        // then after the first '>'.
                        if (FFHelper.TrySubString1(dd.HTML, "\"ml25\"", "<",
                            out timeText))
                        {
                            if (FFHelper.TrySubString1(timeText, ">", "", out timeText))
                            {
                                if (PerDataExtracter.TryParseTime(timeText, ref hdr))
                                {
                                    retList.Add(hdr);
                                }
                            }
                        }
                    }
                }
            }

            return retList;
        }

        public List<RemindHouseInfo> GetOfficeRentResults(Listpager listpager)
        {
            // Office rent entries are houseList dd items with a trimmed title; the time follows
            // the "ml10 gray9" class value.
            List<RemindHouseInfo> retList = new List<RemindHouseInfo>(175);
            if (listpager.CurrPageHtmlDoc.HTML.Contains("抱歉") && listpager.CurrPageHtmlDoc.HTML.Contains("没有找到"))
            {
                return retList;
            }

            HtmlElement houseList = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Attr, "div", "houseList", ref houseList))
            {
                List<HtmlElement> dds = houseList.GetElementsByTagName("dd");
                foreach (HtmlElement dd in dds)
                {
                    HtmlElement a = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(dd, "a", ref a))
                    {
                        RemindHouseInfo hdr = new RemindHouseInfo(listpager.Key);
                        hdr.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", string.Empty), listpager.RootUrl);
                        hdr.Title = a.NodeText.Trim();
                        string timeText = string.Empty;
                        if (FFHelper.TrySubString1(dd.HTML, "\"ml10 gray9\"", "<",
                            out timeText))
                        {
                            if (FFHelper.TrySubString1(timeText, ">", "", out timeText))
                            {
                                if (PerDataExtracter.TryParseTime(timeText, ref hdr))
                                {
                                    retList.Add(hdr);
                                }
                            }
                        }
                    }
                }
            }

            return retList;
        }

        public List<RemindHouseInfo> GetOfficeSellResults(Listpager listpager)
        {
            // Office sale pages are parsed with the rent layout; each record still carries
            // listpager.Key, so the sell spider type stays on the results.
            List<RemindHouseInfo> retList = this.GetOfficeRentResults(listpager);
            return retList;
        }

        public List<RemindHouseInfo> GetShopRentResults(Listpager listpager)
        {
            // Parses exactly as GetOfficeRentResults does, with the same container, marker and
            // trimming, kept as a separate method.
            List<RemindHouseInfo> retList = new List<RemindHouseInfo>(175);
            if (listpager.CurrPageHtmlDoc.HTML.Contains("抱歉") && listpager.CurrPageHtmlDoc.HTML.Contains("没有找到"))
            {
                return retList;
            }

            HtmlElement houseList = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Attr, "div", "houseList", ref houseList))
            {
                List<HtmlElement> dds = houseList.GetElementsByTagName("dd");
                foreach (HtmlElement dd in dds)
                {
                    HtmlElement a = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(dd, "a", ref a))
                    {
                        RemindHouseInfo hdr = new RemindHouseInfo(listpager.Key);
                        hdr.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", string.Empty), listpager.RootUrl);
                        hdr.Title = a.NodeText.Trim();
                        string timeText = string.Empty;
                        if (FFHelper.TrySubString1(dd.HTML, "\"ml10 gray9\"", "<",
                            out timeText))
                        {
                            if (FFHelper.TrySubString1(timeText, ">", "", out timeText))
                            {
                                if (PerDataExtracter.TryParseTime(timeText, ref hdr))
                                {
                                    retList.Add(hdr);
                                }
                            }
                        }
                    }
                }
            }

            return retList;
        }

        public List<RemindHouseInfo> GetShopSellResults(Listpager listpager)
        {
            // Shop sale pages reuse the shop rent parser, in the same way as the office pair
            // above.
            List<RemindHouseInfo> retList = this.GetShopRentResults(listpager);
            return retList;
        }
        #endregion
    }
}
