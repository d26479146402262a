/*
 * This spider crawls a property site's search result pages. NextpageInit sets the root URL and
 * chooses a rent or sale search page as the start. GetInfoList turns each result page into
 * RemindHouseInfo entries, and sale pages reuse the rent parser. In the list, each listing is a ul
 * with class ul0 or ul1 inside the element with id "mainn". Its li children supply the title text,
 * the detail link and the time text. GetInfo decodes a detail page as gb2312 and parses it with
 * HtfceSpiderForBrowser.GetData. It then copies the result into the entry through
 * RemindHouseInfo.Adapter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class HtfceSpider : Spider
    {
        public HtfceSpider(SpiderKey spiderKey):base(spiderKey)
        {
            _encode = Encoding.GetEncoding("gb2312");
        }
        
        #region NextpageInit 
        protected override void NextpageInit(Listpager listpager)
        {
            // The base setup runs first. RootUrl must be set here because GetRentResults resolves
            // detail links against it.
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.htfce.cn/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    // Rent and Sell start from different search scripts (rentsearch.php and
                    // salesearch.php), each with fixed query parameters.
                    listpager.ListPageStartUrl = @"http://www.htfce.cn/rentsearch.php?ly=%B8%F6%C8%CB&fw=&dd=&fx=&hx=&zx=&lc1=-1&lc2=99&mj1=-1&mj2=65535&jg1=-1&jg2=99999999&&fs=&fk=&rq=9999";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = @"http://www.htfce.cn/salesearch.php?ly=%B8%F6%C8%CB&fw=&dd=&fx=&hx=&zx=&lc1=-1&lc2=99&mj1=-1&mj2=65535&jg1=-1&jg2=65535&wn=&xx=&xz=";
                    break;
                default:
                    // Other spider types keep whatever start URL the base method set.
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
                    // Unsupported types throw a plain Exception here.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        /// <summary>
        /// 获取出租信息
        /// </summary>
        /// <param name="listpager"></param>
        /// <returns></returns>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            #region [note]<li>结构说明
            //<li class="lilist lidd1">
            //    <a href="http://www.htfce.cn/rentview.php?id=111026" target="_blank">
            //        1号线云谷地铁站一室一厅
            //    </a>
            //</li>
            //<li class="lilist lisha1">
            //    <a href="http://www.htfce.cn/rentview.php?id=111259" target="_blank">
            //        四季花园三室毛坯
            //    </a>          
            //</li>
            //<li class="lilist lizx1">
            //    <a href="http://www.htfce.cn/rentview.php?id=111270" target="_blank">
            //        万达广场一期1110室
            //    </a>      
            //</li>
            //<li class="lilist lizj1">
            //    <i class="htm"></i>     
            //    <b class="yj1"><a href="money.php" target="_blank">佣金安全</a></b>
            //</li>
            //<li class="lilist lijj1">
            //    <span>2500元/月</span>
            //</li>
            //<li class="lilist ligm1">
            //    <span>160㎡</span>
            //</li>
            //<li class="lilist lirq1">
            //    <a href="http://www.htfce.cn/rentview.php?id=111270" target="_blank">一单即结</a>
            //</li>
            #endregion
            List<RemindHouseInfo> infoList = new List<RemindHouseInfo>();
            HtmlElement mainnEle = listpager.CurrPageHtmlDoc.GetElementById("mainn");
            foreach (var ulEle in mainnEle.GetElementsByTagName("ul"))
            {
                //遍历ul
                if (!ulEle.CssClass.EqualsString("ul0")&&
                    !ulEle.CssClass.EqualsString("ul1"))
                {
                    continue;
                }
                string title = string.Empty;//标题
                #region 提取标题
                HtmlElement liEle = null;
                // The liEle variable is reused by each lookup below, and it holds whichever li was
                // last found.
                if (OpenlabHtmlHelper.TryGetHtmlElement(ulEle, TryGetHEByTagEnum.CssClass, "li", "lidd1", ref liEle)||
                    OpenlabHtmlHelper.TryGetHtmlElement(ulEle, TryGetHEByTagEnum.CssClass, "li", "lidd0", ref liEle))
                {
                    HtmlElement aEle = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(liEle, "a", ref aEle))
                    {
                        title += aEle.Text;
                    }
                }
                if (OpenlabHtmlHelper.TryGetHtmlElement(ulEle, TryGetHEByTagEnum.CssClass, "li", "lizx1", ref liEle)||
                    OpenlabHtmlHelper.TryGetHtmlElement(ulEle, TryGetHEByTagEnum.CssClass, "li", "lizx0", ref liEle))
                {
                    HtmlElement aEle = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(liEle, "a", ref aEle))
                    {
                        // The second link's text is appended after a space, so "A" and "B" give "A
                        // B".
                        title += " " + aEle.Text;
                    }
                }
                if (string.IsNullOrEmpty(title))
                {
                    // A ul that yields no title text from either link is not a listing entry and
                    // is skipped.
                    continue;
                }
                #endregion
                #region 获取详细页URL
                if (OpenlabHtmlHelper.TryGetHtmlElement(ulEle, TryGetHEByTagEnum.CssClass, "li", "lirq1", ref liEle)||
                OpenlabHtmlHelper.TryGetHtmlElement(ulEle, TryGetHEByTagEnum.CssClass, "li", "lirq0", ref liEle))
                {
                    HtmlElement aEle = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(liEle, "a", ref aEle))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        // The detail href is trimmed and made absolute against RootUrl.
                        info.PageURL = FFHelper.GetAbsoluteUrl(aEle.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                        info.Title = title;
                        // An entry is kept only when TryParseTime accepts the lirq link's text.
                        // Otherwise it is dropped even though its URL and title were found.
                        if (PerDataExtracter.TryParseTime(aEle.Text, ref info))
                        {
                            infoList.Add(info);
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
            // Sale results are parsed by the rent code, and each entry keeps the sale key from
            // listpager.Key.
            List<RemindHouseInfo> infoList = GetRentResults(listpager);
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
            // A fresh HouseData for each detail page keeps values from one entry from leaking into
            // the next.
            HouseData data = new HouseData();
            HtfceSpiderForBrowser.GetData(context, data);
            // Adapter copies the parsed fields into info through the ref parameter, and that same
            // object is returned.
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
        #endregion
    }
}
