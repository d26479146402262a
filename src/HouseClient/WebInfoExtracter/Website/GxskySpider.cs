/*
 * This spider crawls a forum's house listing boards. NextpageInit sets the root URL and picks a
 * start page from the spider type. GetInfoList turns each list page into RemindHouseInfo entries,
 * and sale lists are parsed by the same code as rent lists. GetInfo fetches one entry's detail
 * page into a CollectContext using the gb2312 encoding set in the constructor. It fills a fresh
 * HouseData through GxskySpiderForBrowser.GetData and copies the result back into the entry with
 * RemindHouseInfo.Adapter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class GxskySpider : Spider
    {
        public GxskySpider(SpiderKey spiderKey):base(spiderKey)
        {
            // GetInfo passes _encode to CollectContext, so detail pages are decoded as gb2312.
            _encode = Encoding.GetEncoding("gb2312");
        }
        
        #region NextpageInit 
        protected override void NextpageInit(Listpager listpager)
        {
            // The base setup runs first, and the site's own RootUrl and start URL then overwrite
            // whatever it set.
            base.NextpageInit(listpager);
            listpager.RootUrl = @"http://bbs.gxsky.com";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    // Rent and Sell differ only in the forum id (fid) and sortid query values.
                    // Both start at page=1.
                    listpager.ListPageStartUrl = @"http://bbs.gxsky.com/forum.php?mod=forumdisplay&fid=1683&filter=sortid&sortid=49&searchsort=1&FY_fbzlx=1&page=1";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = @"http://bbs.gxsky.com/forum.php?mod=forumdisplay&fid=1702&filter=sortid&sortid=63&searchsort=1&FY_fbzlx=1&page=1";
                    break;
                default:
                    // Other spider types keep the start URL left by the base method.
                    break;
            }
        }
        #endregion

        #region GetInfoList
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return GetRentResults(listpager);
                case SpiderType.Sell:
                    return GetSellResults(listpager);
                default:
                    // Other types fail here with ArgumentException, although NextpageInit accepts
                    // them silently.
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        /// <summary>
        /// 获取出租信息
        /// </summary>
        /// <param name="listpager"></param>
        /// <returns></returns>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            #region 测试数据
            //<tbody id="normalthread_317735">
            //    <tr>
            //        <td class="icn">
            //            <a href="forum.php?mod=viewthread&amp;tid=317735" >
            //                <img src="template/liuyu_forum/common/fav.gif" alt="" title="" border="0">
            //            </a>
            //        </td>
            //        <th class="common">
            //            <a href="forum.php?mod=viewthread&amp;tid=317735&amp;extra=page%3D1%26filter%3Dsortid%26sortid%3D49%26searchsort%3D1%26FY_fbzlx%3D1" style="font-weight: bold;">
            //                安￥租民主小区4楼，82平方，三房两厅，有家私容易出租！
            //            </a>
            //            <img src="template/liuyu_forum/common/folder_new.gif" alt="New" title="New">
            //        </th>
            //        <td class="by">
            //            <cite>
            //                <a href="home.php?mod=space&amp;uid=" c="1"></a>
            //                <span>
            //                    2015-10-14
            //                </span>
            //            </cite>
            //            <em>
            //                <span>
            //                    <a href="forum.php?mod=forumdisplay&fid=1683&filter=sortid&sortid=49&searchsort=1&FY_fbzlx=1">住宅</a>
            //                </span>
            //            </em>
            //        </td>
            //        <td class="num">
            //            <a href="forum.php?mod=viewthread&tid=317735" class="xi2">30</a>
            //            <em>0</em>
            //        </td>
            //        <td class="by">
            //            <cite>
            //                <a href="home.php?mod=space&amp;uid=" c="1"></a>
            //                <a href="forum.php?mod=redirect&amp;tid=317735&amp;goto=lastpost#lastpost">2015-10-15 09:43</a>
            //            </cite>
            //        </td>
            //    </tr>
            //</tbody> 
            #endregion
            List<RemindHouseInfo> infoList = new List<RemindHouseInfo>(175);
            
            var  htmlElementList  = listpager.CurrPageHtmlDoc.GetElementsByTagName("tbody");
            foreach (HtmlElement item in htmlElementList)
            {
                // Only tbody elements whose id contains "normalthread_" count as thread rows.
                // Every other tbody is skipped.
                if (!item.Id.ContainsString("normalthread_"))
                {
                    continue;
                }
                #region 获取详细页URL
                HtmlElement thElement = null;
                if (OpenlabHtmlHelper.TryGetTopHtmlElement(item, "th", ref thElement))
                {
                    HtmlElement aElement = null;
                    // The thread link is the a element found under the row's th. Its trimmed href
                    // and text become the entry's URL and title.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(thElement, "a", ref aElement))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        info.PageURL = aElement.GetAttributeString("href", string.Empty).Trim();
                        info.Title = aElement.Text.Trim();
                        string times = string.Empty;
                        // The first cite holds the author link and post date. The text inside the
                        // span of that cite is taken as the time.
                        if (FFHelper.TrySubString3(item.HTML, "<cite>","</cite>" ,out times))
                        {
                            if(FFHelper.TrySubString3(times , "<span>","</span>" ,out times) )
                            {
                                // An entry is added only when TryParseTime accepts the span text.
                                // A row whose date does not parse is dropped, even when it has a
                                // URL and a title.
                                if (PerDataExtracter.TryParseTime(times.Trim(), ref info))
                                {
                                    infoList.Add(info);
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            return infoList;
        }
        /// <summary>
        /// 获取出售信息
        /// </summary>
        /// <param name="listpager"></param>
        /// <returns></returns>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale lists go through the rent parser. Each entry is still built with listpager.Key,
            // so it carries the sale key.
            List<RemindHouseInfo>  infoList = GetRentResults(listpager);
            return infoList;
        }
        #endregion

        #region GetInfo
        /// <summary>
        /// 获取详细数据
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);
            // A new HouseData is filled for each detail page, so no values carry over between
            // entries.
            HouseData data = new HouseData();
            GxskySpiderForBrowser.GetData(context, data);
            // Adapter writes the parsed fields into info through the ref parameter. The same
            // object is then returned.
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
        #endregion
    }

}
