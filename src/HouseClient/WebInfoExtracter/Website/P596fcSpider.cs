using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    //http://www.596fc.com/
    public class P596fcSpider : Spider
    {
        public P596fcSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // The root is fixed so root-relative detail links resolve on this host.
            listpager.RootUrl = "http://www.596fc.com";

            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://www.596fc.com/rent/search.php?ly=1&page=1";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.596fc.com/sale/search.php?ly=1&page=1";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The next page is derived from the current URL by stepping its "page" parameter by 1;
            // for example, page=1 becomes page=2.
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
            throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> ret = new List<RemindHouseInfo>(175);

            HtmlElement div = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.IndexOf, "div", "esf_list", ref div))
            {
                foreach (HtmlElement item in div.GetElementsByTagName("tr"))
                {
                    #region 
                    // <tr class="bg1">
                    //<td width="1%" height="95">
                    //<img src="http://img1.596fc.com/uploadfile/2012/1203/20121203172535134.jpg" border="0">
                    //</td>
                    //<td width="38%">
                    //<table width="100%" border="0" cellspacing="0" cellpadding="0">
                    //<tr>
                    //<td height="30"><strong>·&nbsp;<a href="/rent/detail.php?id=32380" target="_blank">中州京华花园  精装一室 家电齐全 省二院正对小区</a></strong></td>
                    //</tr>
                    //<tr>
                    //<td><strong>·&nbsp;<a href="/rent/detail.php?id=32380" target="_blank" >租金:1500元 / 月 [<font color="#cc0000">面议</font>]</a></strong></td>
                    //</tr>
                    //</table>
                    //</td>
                    //<td colspan="2" >
                    //<table width="100%" border="0" cellspacing="0" cellpadding="0">
                    //<tr>
                    //<td width="23%">类型：<strong>公寓</strong></td>
                    //<td width="37%">楼层：<strong></strong></td>
                    //<td colspan="2"><span class="classC">更新时间：<strong>2012-12-03 17:25:35</strong></span></td>
                    //</tr>
                    //<tr>
                    //<td>户型：<strong>一室一厅</strong></td>
                    //<td>面积：<strong>80平米</strong></td>
                    //<td colspan="2"><span class="classC">&nbsp;</span></td>
                    //</tr>
                    //<tr>
                    //<td colspan="3">小区：<strong>中州京华花园</strong></td>
                    //<td width="21%">地址：<strong></strong></td>
                    //</tr>
                    //<tr>
                    //<td colspan="4" bgcolor="#fee6c8" >
                    //<img src="http://img1.596fc.com/no.gif" border="0" align="absmiddle">&nbsp;联系电话：<img src="/images/tel.gif" align="absmiddle"> &nbsp;&nbsp; 看房时间：<img src="/images/time.gif" align="absmiddle"> <span class="tel"></span></td>
                    //</tr>
                    //</table>
                    //</td>
                    //<td width="9%">
                    //<table width="100%" border="0" cellspacing="0" cellpadding="0">
                    //<tr >
                    //<td><img src="/images/no.gif" width="1" height="41"></td>
                    //</tr>
                    //<tr>
                    //<td align="center" bgcolor="#F6337A"><a href="/rent/detail.php?id=32380" class="address" target="_blank">经纪人</a></td>
                    //</tr>
                    //</table></td>
                    //</tr>
                    //</tbody>
                    //</table>   
                    #endregion
                    if (FFHelper.ContainsString(((HtmlNode)item).HTML, "经纪人"))
                    {
                        continue;
                    }

                    // The title link is expected in the second cell. A row with fewer than two td
                    // cells is skipped.
                    List<HtmlElement> cells = item.GetElementsByTagName("td");
                    if (cells.Count < 2)
                    {
                        continue;
                    }
                    HtmlElement td = cells[1];

                    HtmlElement titleHtmlElement = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(td, "a", ref titleHtmlElement))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        info.PageURL = FFHelper.GetAbsoluteUrl(titleHtmlElement.GetAttributeString("href", string.Empty).Trim(), listpager.CurrPageUrl);
                        info.Title = titleHtmlElement.Text.Trim();

                        string t = string.Empty;
                        // The time is read after the "个人：" label up to </span>, taking the text
                        // after the last '>'. Rows without that label, such as the sample shown
                        // with only 更新时间, are not added.
                        if (FFHelper.TrySubString1(((HtmlNode)item).HTML, "个人：", "</span>", out t))
                        {
                            if (FFHelper.TrySubString3(t, ">", "", out t))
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
            List<RemindHouseInfo> ret = this.GetRentResults(listpager);
            return ret;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, this._encode);
            HouseData data = new HouseData();

            P596fcSpiderForBrowser.GetData(context, data);

            RemindHouseInfo.Adapter(data, ref info);

            return info;
        }
    }
}
