/*
 * Crawls a property site's rent and sale search results into RemindHouseInfo objects. NextpageInit
 * sets the root and a fixed search URL for each type, without keyword filtering. GetInfoList sends
 * both types to one parser, which reads each listing entry from the last results container.
 * GetInfo fetches the details with NdfdcSpiderForBrowser.GetData and copies them into the listing.
 * Paging uses the base class, since this class adds no GetNextPageUrl.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 宁大房地产采集器
    /// </summary>
    public class NdfdcSpider : Spider
    {
        public NdfdcSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // GetInfo decodes listing pages with this gb2312 encoding.
            _encode = Encoding.GetEncoding("gb2312");
        }

        /// <summary>
        /// 在GetNextPageURL前对listpager进行初始化（第一次）
        /// 目的是：1. 一些公用的基础设置 2.listpager.ListPageStartUrl 必须在这时赋值
        /// </summary>
        /// <param name="listpager"></param>
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // 采集房源是三步走:  
            //1. 从配置的来源站点（如安居客）搜索要采集数据（如支持区域，楼盘）第一页的地址
            //2. 从数据来源站点抓取界面的URL从第一页到最后一页，反复循环每页回调GetNextPageUrl
            //3. GetListPagerUrl 转义为房源领域对象，保存到数据库。

            listpager.RootUrl = "http://www.ndfdc.com/";

            // The start URL depends only on SpiderType, and the key's keyword plays no part here.
            // Other types keep the base start URL.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://www.ndfdc.com/search.php?chid=2&caid=4&mchid=1";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.ndfdc.com/search.php?chid=3&caid=3&mchid=1";
                    break;
                default:
                    break;
            }

        }


        /// <summary>
        /// 从抓取到的页面提取房源数据
        /// </summary>
        /// <param name="listpager"></param>
        /// <returns></returns>
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {

            // 第3步：具体从页面中提取房源列表信息
            // 按照出租房、二手房分别提取
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return GetRentResults(listpager);
                case SpiderType.Sell:
                    return GetSellResults(listpager);
                default:
                    // Any type other than Rent or Sell raises an ArgumentException.
                    throw new ArgumentException(string.Format("Unsupport type: {0}", listpager.Key.SpiderType));
            }
        }



        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>(175);


            // 得到搜索出来的所有条目
            HtmlElement esfyContainer = null;
            // TryGetLast picks the last "esfy" div on the page. If none exists, an empty list is
            // returned.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.TryGetLast, "div", "esfy", ref esfyContainer))
            {
                foreach (var e in esfyContainer.GetElementsByTagName("div"))
                {
                    // Only divs whose CssClass equals "esfylist" exactly are treated as listing
                    // entries.
                    if (!e.CssClass.EqualsString("esfylist"))
                        continue;
                    // 标题＋连接
                    HtmlElement item = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(e, "a", ref item))
                    {
                        RemindHouseInfo houseInfo = new RemindHouseInfo(listpager.Key);
                        houseInfo.PageURL = FFHelper.GetAbsoluteUrl(item.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                        // The title comes from the link's title attribute, not its text.
                        houseInfo.Title = item.GetAttributeString("title", string.Empty);

                        string updateTime = string.Empty;
                        
                        // The update time is the text between "(个人)" and "更新". Entries without
                        // that marker go to the else branch.
                        if ( e.HTML.TrySubString1("(个人)", "更新", out updateTime))
                        {
                            if (PerDataExtracter.TryParseTime(updateTime, ref houseInfo))
                            {
                                results.Add(houseInfo);
                            }
                        }
                        else
                        {
                            // 没有更新时间时按前一天处理
                            DateTime today = DateTime.Now;
                            // The fallback is yesterday relative to the local clock, formatted
                            // with the current culture. The entry is still dropped if TryParseTime
                            // rejects that string.
                            today = today.AddDays(-1);
                            updateTime = today.ToString();

                            if (PerDataExtracter.TryParseTime(updateTime, ref houseInfo))
                            {
                                results.Add(houseInfo);
                            }
                        }



                    }


                }
            }


            return results;

            
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale results use the same layout, so they reuse the rent parser.
            List<RemindHouseInfo> results = GetRentResults(listpager);

            return results;
        }


        /// <summary>
        /// 获取详细信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns>有新值的info</returns>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            // A fresh HouseData is filled from the listing page, and Adapter then writes it into
            // info.
            NdfdcSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }

    }
}
