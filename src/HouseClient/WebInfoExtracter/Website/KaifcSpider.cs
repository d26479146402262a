/*
 * Crawls one site's listing pages for rent or sell entries, decoding them as GB2312. NextpageInit
 * sets the root and first search URL by spider type, and GetNextPageUrl advances the "page"
 * parameter. GetInfoList turns each list page into RemindHouseInfo items. GetInfo fills one item
 * from its detail page through KaifcSpiderForBrowser.GetData and RemindHouseInfo.Adapter. Sell
 * lists go through the same row parsing as rent lists.
 */
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
  /// <summary>
  /// 开封爬虫
  /// </summary>
  public class KaifcSpider : Spider
  {
    public KaifcSpider(SpiderKey spiderKey)
      : base(spiderKey)
    {
      _encode = Encoding.GetEncoding("gb2312");

    }

    protected override void NextpageInit(Listpager listpager)
    {
      base.NextpageInit(listpager);
      // Both start URLs request page 1 with fixed filter ranges. A SpiderType other than Rent or
      // Sell leaves ListPageStartUrl as the base call set it.
      listpager.RootUrl = "http://www.kaifc.cn/";
      switch (listpager.Key.SpiderType)
      {
        case SpiderType.Rent:
          listpager.ListPageStartUrl = "http://www.kaifc.cn/rentsearch.php?ly=%B8%F6%C8%CB&fw=&dd=&fx=&zx=&xx=&xz=&hx=&lc1=0&lc2=51&mj1=0&mj2=65635&jg1=0&jg2=65535&page=1";
          break;
        case SpiderType.Sell:
          listpager.ListPageStartUrl = "http://www.kaifc.cn/salesearch.php?ly=%B8%F6%C8%CB&fw=&dd=&fx=&zx=&xx=&xz=&hx=&lc1=0&lc2=51&mj1=0&mj2=65635&jg1=0&jg2=65535&page=1";
          break;
      }

    }

    protected override string GetNextPageUrl(Listpager Listpager)
    {
      // The next URL is derived from the current one through its "page" query parameter with a
      // step of 1.
      string url = Listpagers.GetNextPageUrl(Listpager.CurrPageUrl, "page", 1);
      return url;
    }

    /// <summary>
    /// 从列表页获取信息列表
    /// </summary>
    /// <param name="listpager"></param>
    /// <returns></returns>
    protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
    {

      switch (listpager.Key.SpiderType)
      {
        case SpiderType.Rent:
          return GetRentResults(listpager);
        case SpiderType.Sell:
          return GetSellResults(listpager);
        default:
          throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
      }

    }

    public List<RemindHouseInfo> GetRentResults(Listpager listpager)
    {
      List<RemindHouseInfo> list = new List<RemindHouseInfo>();



      foreach (HtmlElement node in listpager.CurrPageHtmlDoc.GetElementsByTagName("tr"))
      {
        // Any failure in a row, such as a row with fewer than eleven cells, is logged with the
        // whole page HTML. That row is then skipped, so one bad row does not stop the page.
        try
        {
          // Only rows with exactly this onmouseover value count as listing rows. Within each, the
          // third cell holds the title link and the eleventh the publish time.
          if (!FFHelper.EqualsString(node.GetAttributeString("onmouseover", ""), "this.style.backgroundColor='#EEEEEE';"))
            continue;

          HtmlElement aCompanyNameUrl = node.GetElementsByTagName("td")[2];
          HtmlElement aTimeUrl = node.GetElementsByTagName("td")[10];

          HtmlElement ta = null;
          if (OpenlabHtmlHelper.TryGetTopHtmlElement(aCompanyNameUrl, "a", ref ta))
          {

            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
            info.PageURL = FFHelper.GetAbsoluteUrl(ta.GetAttributeString("href", "").Trim(), listpager.RootUrl);
            info.Title = ta.Text;
            string pubDate = aTimeUrl.Text;
            // Rows whose time text TryParseTime rejects are left out of the list.
            if (PerDataExtracter.TryParseTime(pubDate, ref info))
            {
              list.Add(info);
            }
          }
        }
        catch (Exception err)
        {
          RemindLogManager.ErrorFormat(err, "html:\r\n{0}", listpager.CurrPageHtmlDoc.HTML);
        }
      }
      return list;
    }

    public List<RemindHouseInfo> GetSellResults(Listpager listpager)
    {
      List<RemindHouseInfo> list = GetRentResults(listpager);

      return list;
    }

    /// <summary>
    /// Builds a context from the list item and this spider's encoding, parses into a fresh
    /// HouseData, then copies the results back into info.
    /// </summary>
    protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
    {
      CollectContext context = new CollectContext(info, _encode);
      HouseData data = new HouseData();
      KaifcSpiderForBrowser.GetData(context, data);
      RemindHouseInfo.Adapter(data, ref info);
      return info;
    }
  }
}
