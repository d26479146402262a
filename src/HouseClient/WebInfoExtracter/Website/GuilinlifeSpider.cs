/*
 * Crawls a housing site's rent and sale list pages and turns each listing into a RemindHouseInfo.
 * NextpageInit picks the root and first list URL by spider type. GetInfoList reads the current
 * page into entries, and GetNextPageUrl finds the link to the following page. GetInfo then fills
 * each entry from its detail page through the shared GuilinlifeSpiderForBrowser.GetData. The
 * gb2312 encoding set in the constructor is the one GetInfo passes on when detail pages are read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class GuilinlifeSpider : Spider
    {
        public GuilinlifeSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // Pages are decoded as gb2312; GetInfo hands this encoding to CollectContext, so
            // detail-page text depends on it.
            _encode = System.Text.Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);

            // RootUrl is the base against which relative hrefs from list pages are resolved in
            // GetNextPageUrl and GetRentResults.
            listpager.RootUrl = "http://2shou.guilinlife.com/";
            // The rent and sale start URLs differ only in the category query value. Any other
            // spider type gets no start URL here.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.RentData:
                    listpager.ListPageStartUrl = "http://2shou.guilinlife.com/index.php?m=content&c=index&a=lists&catid=7&stid=0&price=-1&kind=0&propertytype=0&district=0&modelroom=0&buildingarea=0&fitment=0&direction=0&searchTxt=&ftime=-1&order=0&pic=0&s=1&page=1";
                    break;
                case SpiderType.SellData:
                    listpager.ListPageStartUrl = "http://2shou.guilinlife.com/index.php?m=content&c=index&a=lists&catid=8&stid=0&price=-1&kind=0&propertytype=0&district=0&modelroom=0&buildingarea=0&fitment=0&direction=0&searchTxt=&ftime=-1&order=0&pic=0&s=1&page=1";
                    break;
                default:
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // Stays empty when no anchor text contains 下一页, and the empty string is then the
            // result.
            string nextUrl = string.Empty;

            foreach (HtmlElement ele in listpager.CurrPageHtmlDoc.GetElementsByTagName("a"))
            {
                // A contains match is used, so link text with extra characters around the label
                // still matches. The first matching anchor wins.
                if (ele.Text.ContainsString("下一页"))
                {
                    nextUrl = ele.GetAttributeString("href", "").GetAbsoluteUrl(listpager.RootUrl);
                    break;
                }
            }

            return nextUrl;
        }



        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.RentData:
                    return GetRentResults(listpager);
                case SpiderType.SellData:
                    return GetSellResults(listpager);
                default:
                    // Types other than rent and sale raise an ArgumentException rather than giving
                    // an empty list.
                    throw new ArgumentException(string.Format("Unsupport type: {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> resultList = new List<RemindHouseInfo>(175);

            HtmlElement ele=null;
            // Stops at the first div where a listEach div is found. If none is found, ele stays
            // null and the page yields an empty list.
            foreach (HtmlElement eleDiv in listpager.CurrPageHtmlDoc.GetElementsByTagName("div"))
            {
                if (OpenlabHtmlHelper.TryGetHtmlElement(eleDiv, TryGetHEByTagEnum.AttrClass, "div", "listEach", ref ele))
                {
                    break;
                }
            }

            if (ele != null)
            {
                // Each dl inside the container is one listing, and its top anchor gives the link
                // and the title.
                foreach (HtmlElement item in ele.GetElementsByTagName("dl"))
                {
                    HtmlElement title = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(item, "a", ref title))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        info.PageURL = title.GetAttributeString("href", string.Empty).Trim().GetAbsoluteUrl(listpager.RootUrl);
                        info.Title = title.Text.Trim();

                        HtmlElement eleTime = null;
                        if (OpenlabHtmlHelper.TryGetHtmlElement(item, TryGetHEByTagEnum.AttrClass, "span", "t", ref eleTime))
                        {
                            // An entry is kept only when it has a span of class t and its time
                            // parses. Entries lacking either are dropped.
                            if (PerDataExtracter.TryParseTime(eleTime.Text, ref info))
                            {
                                resultList.Add(info);
                            }
                        }
                    }
                }
            }

            return resultList;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages are parsed with exactly the same rules as rent pages.
            List<RemindHouseInfo> resultList = GetRentResults(listpager);
            return resultList;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            //页面信息
            CollectContext context = new CollectContext(info, _encode);

            // A fresh HouseData is filled from the detail page. Adapter then copies its fields
            // into info, which is returned.
            HouseData houseData = new HouseData();
            GuilinlifeSpiderForBrowser.GetData(context, houseData);

            RemindHouseInfo.Adapter(houseData, ref info);

            return info;
        }
    }
}
