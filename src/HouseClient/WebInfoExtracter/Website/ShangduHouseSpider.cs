/*
 * Crawls rent and sale list pages into RemindHouseInfo entries and then fills each entry from its
 * detail page. NextpageInit sets the start and root URLs for the spider type after the base setup.
 * GetInfoList sends both list types to the same row parser, which keeps only rows with a tit link
 * and a parseable update time. GetInfo builds a CollectContext from the entry using the gb2312
 * encoding set in the constructor, runs ShangduSpiderForBrowser.GetData into a fresh HouseData,
 * and adapts the result back onto the entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;
using Openlab.Utils;
using HouseClient.WebInfoExtracter;

namespace HouseClient.WebInfoExtracter.Website
{
    public class ShangduHouseSpider : Spider
    {
        public ShangduHouseSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            // The base setup runs first and the URLs are then overwritten per type; any other
            // spider type keeps whatever the base set.
            base.NextpageInit(listpager);
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.RentList:
                    listpager.ListPageStartUrl = "http://zf.house.shangdu.com/zufanglist/g_0/";
                    listpager.RootUrl = "http://zf.house.shangdu.com";
                    break;
                case SpiderType.SellList:
                    listpager.ListPageStartUrl = "http://esf.house.shangdu.com/fanglist/g_0/";
                    listpager.RootUrl = "http://esf.house.shangdu.com";
                    break;
            }
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.RentList:
                    return GetRentResults(listpager);
                case SpiderType.SellList:
                    return GetSellResults(listpager);
                default:
                    // Any spider type other than the rent or sale list throws, naming that type.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> result = new List<RemindHouseInfo>();
            HtmlElement listhe = null;
            // When the infolist div is missing, an empty list is returned. Otherwise each tr
            // holding an anchor of class tit becomes a candidate entry, and rows without one are
            // skipped.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.byId, "div", "infolist", ref listhe))
            {
                List<HtmlElement> infoHes = listhe.GetElementsByTagName("tr");
                foreach (HtmlElement infoHe in infoHes)
                {
                    HtmlElement aHe = null;
                    if(OpenlabHtmlHelper.TryGetHtmlElement(infoHe,TryGetHEByTagEnum.byClassName,"a","tit",ref aHe))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        //获取房屋URL
                        info.PageURL = FFHelper.GetAbsoluteUrl(aHe.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                        //标题
                        info.Title = aHe.Text;
                        string dateStr = string.Empty;
                        // An entry is added only when its row has the update-time text and
                        // TryParseTime accepts it; rows that fail are dropped, even though their
                        // URL and title were already read.
                        if(FFHelper.TrySubString1(infoHe.HTML," 更新时间：","<",out dateStr))
                        {
                            if(PerDataExtracter.TryParseTime(dateStr,ref info))
                            {
                                result.Add(info);
                            }
                        }
                    }
                }
            }
            return result;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale lists are parsed with the same row layout, so the rent parser is reused
            // unchanged.
            return GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);
            //获取数据
            HouseData houseData = new HouseData();
            // The detail fields are written into a new HouseData, not into the RemindHouseInfo,
            // and Adapter then copies them onto info through the ref parameter.
            ShangduSpiderForBrowser.GetData(context, houseData);

            //数据适配
            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }
    }
}
