/*
 * Crawls the list pages of a rent and sale site. NextpageInit sets the root and first list URL for
 * the spider type, GetInfoList turns each list page into RemindHouseInfo entries, and
 * GetNextPageUrl derives the next URL from the PageNo query parameter. GetInfo reads one entry's
 * detail page: SqdyfSpiderForBrowser's static GetData parses it from a gb2312 CollectContext, and
 * the result is then passed to RemindHouseInfo.Adapter with the entry. Rent and sale lists share
 * one table layout, so both go through GetRentResults.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils;
using Openlab.Utils.Html;
using System.Web;

namespace HouseClient.WebInfoExtracter.Website
{
    public class SqdyfSpider : Spider
    {
        public SqdyfSpider(SpiderKey spiderKey): base(spiderKey)
        {
            // The gb2312 encoding is stored in _encode, which GetInfo uses to build the
            // detail-page CollectContext.
            this._encode =  Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            
            // Any spider type other than the two handled here keeps whatever the base NextpageInit
            // set.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租二手房:
                    listpager.RootUrl = "http://www.sqdyf.com/cz/";
                    listpager.ListPageStartUrl = "http://www.sqdyf.com/cz/index.php?userid=&infotype=%B8%F6%C8%CB&dq=&fwtype=&hx=&price01=&price02=&pricetype=%D4%AA/%D4%C2&fabuday=&addr=&PageNo=1";
                    break;
                case SpiderType.出售二手房:
                    listpager.RootUrl = "http://www.sqdyf.com/cs/";
                    listpager.ListPageStartUrl = "http://www.sqdyf.com/cs/index.php?userid=&infotype=%B8%F6%C8%CB&dq=&fwtype=&hx=&price01=&price02=&pricetype=%CD%F2%D4%AA/%CC%D7&fabuday=&addr=&PageNo=1";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager Listpager)
        {
            string NextPageUrl = Listpagers.GetNextPageUrl(Listpager.CurrPageUrl, "PageNo", 1);
            // Any lowercase "pageno" in the result is rewritten to "PageNo", the spelling used in
            // the start URLs.
            NextPageUrl = NextPageUrl.Replace("pageno", "PageNo");
            return NextPageUrl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租二手房:
                    return this.GetRentResults(listpager);
                case SpiderType.出售二手房:
                    return this.GetSellResults(listpager);
                default:
                    // Only rent and sale spiders are supported; any other type throws.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> infolist = new List<RemindHouseInfo>();

            //先找到table
            HtmlElement table = null;
            // The listing table is the first one with cellpadding 3 and cellspacing 1. If no table
            // matches, the method returns an empty list.
            foreach (HtmlElement item in listpager.CurrPageHtmlDoc.GetElementsByTagName("table"))
            {
                if (FFHelper.EqualsString(item.GetAttributeString("cellpadding", string.Empty), "3")
                    && FFHelper.EqualsString(item.GetAttributeString("cellspacing", string.Empty), "1"))
                {
                    table = item;
                    break;
                }
            }

            if (table != null)
            {
                //得到所有tr
                foreach (HtmlElement tr in table.GetElementsByTagName("tr"))
                {
                    //得到所有td
                    List<HtmlElement> tds = tr.GetElementsByTagName("td");

                    // 找到titlea
                    HtmlElement titlea = null;
                    // Rows with fewer than eight cells are skipped: cell 1 holds the title link and
                    // cell 7 holds the bracketed time.
                    if (tds.Count >= 8 && OpenlabHtmlHelper.TryGetTopHtmlElement(tds[1], "a", ref titlea))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        // Links are made absolute against RootUrl, so a relative link resolves
                        // under the rent or sale root set in NextpageInit.
                        info.PageURL = FFHelper.GetAbsoluteUrl(titlea.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                        // The title is the whole text of cell 1, not just the anchor text.
                        info.Title = tds[1].Text;
                        string sTime = FFHelper.ClearStrings(tds[7].Text, "[", "]");
                        // Rows whose bracket-stripped time fails to parse are dropped, so only
                        // dated entries are returned.
                        if (PerDataExtracter.TryParseTime(sTime, ref info))
                        {
                            infolist.Add(info);
                        }
                    }
                }
            }
            return infolist;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            return GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, this._encode);
            HouseData data = new HouseData();
            SqdyfSpiderForBrowser.GetData(context, data);
            // info is passed by ref, and the object returned is info as Adapter leaves it.
            RemindHouseInfo.Adapter(data, ref info);

            return info;
        }
    }
}
