/*
 * Crawls a property site's rent and sale listing pages and turns each listing into a
 * RemindHouseInfo. NextpageInit builds the first list-page URL from the spider key's type and
 * keyword, and can narrow it by following links that match Wymc and then Comm. GetNextPageUrl
 * finds the next page from the current page's HTML, and GetInfoList picks rent or sale parsing for
 * each page. GetInfo fills in one listing's details through FfwSpiderForBrowser.GetData and copies
 * them back with RemindHouseInfo.Adapter. The gb2312 encoding set in the constructor is shared by
 * the anchor lookup and the detail fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Openlab.Utils;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 福房网采集器
    /// </summary>
    public class FfwSpider : Spider
    {

        public FfwSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // Both the anchor lookup in NextpageInit and the CollectContext built in GetInfo
            // decode pages with this gb2312 encoding.
            _encode = Encoding.GetEncoding("gb2312");
        }

        /// <summary>
        /// 在GetNextPageURL前对listpager进行初始化（第一次）
        /// 目的是：1. 一些公用的基础设置 2.listpager.ListPageStartUrl 必须在这时赋值
        /// </summary>
        /// <param name="listpager"></param>
        protected override void NextpageInit(Listpager listpager)
        {
            // The base setup runs first, so the RootUrl and ListPageStartUrl set below replace
            // anything it assigns.
            base.NextpageInit(listpager);
            // 采集房源是三步走:  
            //1. 从配置的来源站点（如安居客）搜索要采集数据（如支持区域，楼盘）第一页的地址
            //2. 从数据来源站点抓取界面的URL从第一页到最后一页，反复循环每页回调GetNextPageUrl
            //3. GetListPagerUrl 转义为房源领域对象，保存到数据库。

            //http://2s.ffw.com.cn/s/d193-t1-i1-w%E6%AD%A6%E5%B1%B1/
            //http://2s.ffw.com.cn/s/d193-t2-i1-w%E6%AD%A6%E5%B1%B1/

            listpager.RootUrl = "http://2s.ffw.com.cn";

            // The t1 segment selects rent and t2 selects sale. A non-empty keyword adds "-w" plus
            // its URL-encoded form. With no keyword, Rent starts at /s/d193-t1-i1/ under RootUrl.
            // Any other SpiderType keeps the start URL that the base set.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = string.Format("http://2s.ffw.com.cn/s/d193-t1-i1{0}/", string.IsNullOrEmpty(listpager.Key.Keyword) ? "" : "-w" + HttpUtility.UrlEncode(listpager.Key.Keyword));
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = string.Format("http://2s.ffw.com.cn/s/d193-t2-i1{0}/", string.IsNullOrEmpty(listpager.Key.Keyword) ? "" : "-w" + HttpUtility.UrlEncode(listpager.Key.Keyword));
                    break;
                default:
                    break;
            }

            // 解决福房网自动添加的地区引起房源漏抓（特例）
            if (!string.IsNullOrEmpty(listpager.Key.Wymc))
            {
                string wymcAnchor = string.Empty;
                // The start page is searched for a link matching Wymc, and that link's target
                // becomes the new start URL.
                if (ToolSet.TryGetGoalAnchorUrl(listpager.ListPageStartUrl, Encode, listpager.Key.Wymc, out wymcAnchor))
                {
                    listpager.ListPageStartUrl = wymcAnchor;
                    // Comm is looked up only after Wymc matched. Its search runs on the Wymc page,
                    // so the two filters stack.
                    if (!string.IsNullOrEmpty(listpager.Key.Comm))
                    {
                        string commAnchor = string.Empty;
                        if (ToolSet.TryGetGoalAnchorUrl(listpager.ListPageStartUrl, Encode, listpager.Key.Comm, out commAnchor))
                        {
                            listpager.ListPageStartUrl = commAnchor;
                        }
                        else
                        {
                            // A failed lookup is only logged. The crawl goes on from the last URL
                            // that resolved.
                            RemindLogManager.Error(string.Format("NextpageInit-fufangwang-{0}-{1} not find comm:{2} url:{3}", listpager.Key.SubType, listpager.Key.SpiderType, listpager.Key.Comm, listpager.ListPageStartUrl));
                        }
                    }
                }
                else
                {
                    RemindLogManager.Error(string.Format("NextpageInit-fufangwang-{0}-{1} not find wymc:{2} url:{3}", listpager.Key.SubType, listpager.Key.SpiderType, listpager.Key.Wymc, listpager.ListPageStartUrl));
                }
            }


        }


        /// <summary>
        /// 对"下一页"按钮进行单独处理
        /// </summary>
        /// <param name="listpager"></param>
        /// <returns></returns>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            // An empty string is returned when the page has no next-page link.
            string nextPageUrl = string.Empty;

            // http://2s.ffw.com.cn/s/d193-t2-i1/

            //<a href="/s/d193-t1-i4-w%E6%AD%A6%E5%B1%B1/">2</a>
            //<a href="/s/d193-t1-i5-w%E6%AD%A6%E5%B1%B1/">3</a>
            //<a href="/s/d193-t1-i6-w%E6%AD%A6%E5%B1%B1/">4</a>
            //<a href="/s/d193-t1-i5-w%E6%AD%A6%E5%B1%B1/">下一页</a>


            foreach (var item in listpager.CurrPageHtmlDoc.GetElementsByTagName("a"))
            {
                // Only the first anchor whose text contains "下一页" is used. Its href is combined
                // with RootUrl through FFHelper.GetAbsoluteUrl.
                if (item.Text.ContainsString("下一页"))
                {
                    nextPageUrl = FFHelper.GetAbsoluteUrl(item.GetAttributeString("href", ""), listpager.RootUrl);
                    break;
                }
            }

            return nextPageUrl;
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
                    // Only Rent and Sell are handled here. Any other type fails the page with an
                    // ArgumentException.
                    throw new ArgumentException(string.Format("Unsupport type: {0}", listpager.Key.SpiderType));
            }
        }



        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            // The 175 is only an initial capacity, and the list grows past it if needed.
            List<RemindHouseInfo> results = new List<RemindHouseInfo>(175);

            // 无记录
            if (listpager.CurrPageHtmlDoc.HTML.Contains("未找到符合的房源"))
            {
                // A page that shows the no-results message gives an empty list, not an error.
                return results;
            }

            HtmlElement itemsContainer = null;
            // Only the first div matching "item_content" is scanned. If none is found, the list
            // comes back empty.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.TryGetFirst, "div", "item_content", ref itemsContainer))
            {
                foreach (var li in itemsContainer.GetElementsByTagName("li"))
                {
                    // 标题＋连接
                    HtmlElement item = null;
                    // A li without an "a" matching "blue2" is not treated as a listing and is
                    // skipped.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(li, TryGetHEByTagEnum.TryGetFirst, "a", "blue2", ref item))
                    {
                        RemindHouseInfo houseInfo = new RemindHouseInfo(listpager.Key);
                        houseInfo.PageURL = FFHelper.GetAbsoluteUrl(item.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                        houseInfo.Title = item.Text.Trim();

                        HtmlElement updateTimeHe = null;
                        if (OpenlabHtmlHelper.TryGetHtmlElement(li, TryGetHEByTagEnum.TryGetFirst, "div", "time", ref updateTimeHe))
                        {
                            // A listing is kept only if its "time" div exists and TryParseTime
                            // accepts it. Entries without a parseable update time are dropped.
                            if (PerDataExtracter.TryParseTime(updateTimeHe.Text, ref houseInfo))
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
            // Sale pages share the rent page layout, so the rent parser is reused unchanged.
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
            // A fresh HouseData is filled from the listing page, then Adapter writes its values
            // into info, which is returned.
            FfwSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }

    }
}
