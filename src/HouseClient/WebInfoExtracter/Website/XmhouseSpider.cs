/*
 * Crawls list pages of a rent or sale search and turns each listing into a RemindHouseInfo,
 * plugging into the Spider base class through its overrides. NextpageInit picks the root and
 * first-page URLs from the spider type and puts the URL-encoded keyword in the query.
 * GetNextPageUrl follows the "下一页" link, and GetInfoList collects entries from the current page.
 * GetInfo loads a listing's detail page and fills it through XmHouseSpiderForBrowser.GetData. Sale
 * lists are parsed with the rent-list code.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils;
using Openlab.Utils.Html;
using System.Web;

namespace HouseClient.WebInfoExtracter.Website
{
    public class XmhouseSpider : Spider
    {
        /// <summary>
        /// 支持的城市地区 厦门地区
        /// </summary>
        private static Dictionary<string, string> _AreaDic;

        /// <summary>
        /// The static constructor fills the area table once before any static member is used. The
        /// table holds a single entry.
        /// </summary>
        static XmhouseSpider()
        {
            _AreaDic = new Dictionary<string, string>();

            _AreaDic.Add("厦门", "http://esf.xmhouse.com/");
        }

        public static bool SupportArea(string area)
        {
            // Only the keys are checked; the mapped URL is not read anywhere in this class.
            return _AreaDic.ContainsKey(area);
        }

        public XmhouseSpider(SpiderKey spiderKey) : base(spiderKey)
        { }

        protected override void NextpageInit(Listpager listpager)
        {
            // The base setup runs first, and these assignments then overwrite RootUrl and
            // ListPageStartUrl for the two supported types. Other types keep whatever the base
            // set.
            base.NextpageInit(listpager);
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.REMIND_RENT:
                    listpager.RootUrl = "http://zu.xmhouse.com/";
                    // The keyword is URL-encoded into the query string. A null keyword makes
                    // HttpUtility.UrlEncode return null, which string.Format writes as an empty
                    // keyWord value.
                    listpager.ListPageStartUrl = string.Format("http://zu.xmhouse.com/rent/t1_r_a_u2_l_z_s1_itp_b_it_if_ih_p-_ar-_pt_o0_ps_1.html?keyWord={0}", HttpUtility.UrlEncode(listpager.Key.Keyword));
                    break;

                case SpiderType.REMIND_SELL:
                    listpager.RootUrl = "http://esf.xmhouse.com/";
                    listpager.ListPageStartUrl = string.Format("http://esf.xmhouse.com/sell/t4_r_a_u2_l_z_s1_itp_b_it_if_ih_p-_ar-_pt_o0_ps_1.html?keyWord={0}", HttpUtility.UrlEncode(listpager.Key.Keyword));
                    break;
                default:
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            #region 获取nextPageUrl
            string NextPageUrl = string.Empty;

            // The first anchor whose text equals "下一页" gives the next page, resolved against
            // RootUrl. With no such anchor, an empty string is returned.
            foreach (HtmlElement he in listpager.CurrPageHtmlDoc.GetElementsByTagName("a"))
            {
                if (he.Text.EqualsString("下一页"))
                {
                    NextPageUrl = FFHelper.GetAbsoluteUrl(he.GetAttributeString("href",""), listpager.RootUrl);
                    break;
                }
            }
            #endregion
            return NextPageUrl;
        }
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
             // The preallocated list is replaced by the branch result, and any type other than
             // rent or sale throws.
             List<RemindHouseInfo> results = new List<RemindHouseInfo>(175);
            //处理不同的类型
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.REMIND_RENT:
                    results = GetRentResults(listpager);
                    break;
                case SpiderType.REMIND_SELL:
                    results = GetSellResults(listpager);
                    break;
                default:
                    throw new Exception(string.Format("Unsupport type: {0}", listpager.Key.SpiderType));
            }
            return results;
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>(175);
            HtmlElement lists=null;
            // Each dl in the listing div is one entry. Entries where TryGetTopHtmlElement finds no
            // a are skipped. An entry is kept only when its div text parses through TryParseTime,
            // so entries without a readable time drop out.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc,
                TryGetHEByTagEnum.CSSClass,"div", "listHavePic aVisited", ref lists))
            {
                foreach (HtmlElement item in lists.GetElementsByTagName("dl"))
                {
                    HtmlElement aEle = null;
                    if (!OpenlabHtmlHelper.TryGetTopHtmlElement(item, "a", ref aEle))
                    {
                        continue;
                    }
                    RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                    // The href is trimmed and made absolute against RootUrl, and the title
                    // attribute becomes the entry title.
                    info.PageURL = FFHelper.GetAbsoluteUrl(aEle.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                    info.Title = aEle.GetAttributeString("title", string.Empty).Trim();

                    HtmlElement timeEle = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(item, "div", ref timeEle))
                    {
                        if (PerDataExtracter.TryParseTime(timeEle.Text,ref info))
                        {
                            results.Add(info);
                        }
                    }
                }
            }
            return results;
        }
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages are handled exactly like rent pages.
            return GetRentResults(listpager);
        }
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The context is built from the entry with the _encode encoding. A fresh HouseData is
            // filled, then copied back into info by RemindHouseInfo.Adapter, which updates info by
            // ref before it is returned.
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            XmHouseSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }

    }
}
