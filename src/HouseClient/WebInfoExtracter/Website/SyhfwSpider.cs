/*
 * Crawls the rent and sale list pages of syhfw.com through the Spider base class. NextpageInit
 * sets the first list page for the spider type, and GetNextPageUrl steps the page query parameter.
 * GetInfoList turns each list page into RemindHouseInfo entries that carry a URL, a title and a
 * publish time. Sale pages are parsed by the rent parser. GetInfo fills each entry from its detail
 * page through SyhfwSpiderForBrowser.GetData and RemindHouseInfo.Adapter.
 */
using Openlab.Utils;
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
    //http://www.syhfw.com/
    public class SyhfwSpider : Spider
    {
        public SyhfwSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // Pages are decoded as gb2312, and GetInfo passes this encoding on to its
            // CollectContext.
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            // The base setup runs first and the start URL is set after it. Any other SpiderType
            // leaves the start URL as the base setup left it.
            base.NextpageInit(listpager);
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://www.syhfw.com/rent/list.php?p=&areaid=&r=&a=&f=&y=&catid=&day=&typeid=0";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.syhfw.com/sell/list.php?typeid=0";
                    break;
            }
        }

        /// <summary>
        /// The next page adds 1 to the "page" query parameter of the current page (it was counted
        /// from ListPageStartUrl, which gave page 2 every time).
        /// </summary>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            string str = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "page", 1);//出租
            return str;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        { 
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                   return this.GetRentResults(listpager);
                case SpiderType.Sell:
                    return this.GetSellResults(listpager);
            }
            // Any SpiderType other than Rent or Sell is rejected with an ArgumentException.
            throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            // 175 is only the initial capacity; the list grows past it when needed.
            List<RemindHouseInfo> ret = new List<RemindHouseInfo>(175);

            HtmlElement div = null;
            // A page without the esf-list ul gives an empty list.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.IndexOf, "ul", "esf-list", ref div))
            {
                // Every div inside the list ul is visited, and only those whose class is exactly
                // "list-info-house" are treated as listing entries.
                foreach (HtmlElement item in div.GetElementsByTagName("div"))
                {
                    //<a href="c/0836815.shtml">华府国际</a>
                    //<div class="list-info-house" style="height:76px;padding:8px 0 0 20px;">
                    //;;lat,long<p class="house">
                    //;;<span style="color:#666;">2室1厅&nbsp;|</span><a>&nbsp;&nbsp;89.00㎡</a>
                    //;;</p>

                    //;;<p>楼层：七层/共十一层</p>

                    //;;<p>状态:&nbsp;<span style="color:#666;">新发布</span></p>

                    //;;<p>朝向:&nbsp;<span style="color:#666;">南</span></p>

                    //;;<p class="house">发布时间：2012-12-07&nbsp;&nbsp;
                    //;;<span id="cake-num-0836815" style="font-weight:bold; display:none;">
                    //;;;;<script>parent.getcake_show('0836815');
                    //;;</script></span></p></div>
                    //;;;</li>
                    if (FFHelper.EqualsString(item.CssClass, "list-info-house"))
                    {
                        HtmlElement titleHtmlElement = null;
                        // The title link sits before the entry div, in the same li.
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(item.Parent, "a", ref titleHtmlElement))
                        {
                            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                            info.PageURL = FFHelper.GetAbsoluteUrl(titleHtmlElement.GetAttributeString("href", string.Empty).Trim(), listpager.CurrPageUrl);
                            info.Title = titleHtmlElement.Text;
                            //没有价格

                            string t = string.Empty;
                            // The publish time is the text after 发布时间： up to </p>. An entry whose
                            // time does not parse is dropped.
                            if (FFHelper.TrySubString1(((HtmlNode)item).HTML, "发布时间：", "</p>", out t))
                            {
                                if (PerDataExtracter.TryParseTime(t, ref info))
                                {
                                    ret.Add(info);
                                }
                            }
                        }
                    }
                }
            }

            return ret;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages are parsed with the rent parser because both kinds of entry use one
            // markup.
            List<RemindHouseInfo> ret = this.GetRentResults(listpager);
            return ret;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The context is built from the list entry and the gb2312 encoding. A fresh HouseData
            // takes the detail-page fields, then it is passed with info, by ref, to
            // RemindHouseInfo.Adapter, and info is returned.
            CollectContext context = new CollectContext(info, this._encode);
            HouseData data = new HouseData();

            SyhfwSpiderForBrowser.GetData(context, data);

            RemindHouseInfo.Adapter(data, ref info);

            return info;
        }
    }
}
