/*
 * Reads the rent or sale lists of one gb2312 site from the first table with bgcolor #FFFFFF and
 * cellpadding 4. Each row with a link becomes a RemindHouseInfo, with the time taken from one
 * fixed cell. Rent and sale parsing are identical; only the start URL differs. There is no
 * GetNextPageUrl override here, so paging is left to the base Spider. GetInfo delegates detail
 * parsing to ZjgzfSpiderForBrowser.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Openlab.Utils.Html;
using HouseClient;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
  public class ZjgzfSpider : Spider
  {
    public ZjgzfSpider(SpiderKey spiderKey)
      : base(spiderKey)
    {
      _encode = Encoding.GetEncoding("gb2312");
    }

    protected override void NextpageInit(Listpager listpager)
    {
      base.NextpageInit(listpager);
      // Both types share this root; the start URLs differ in their typeto value.
      listpager.RootUrl = "http://www.zjgzf.cn/";
      switch (listpager.Key.SpiderType)
      {
        case SpiderType.Rent:
          listpager.ListPageStartUrl = "http://www.zjgzf.cn/list_search.asp?typeto=2&txtTaox=%25&txtDiduan=%25&txtMianj=%25&txtJiag=%25&xqm=&imageField322.x=20&imageField322.y=14";
          break;
        case SpiderType.Sell:
          listpager.ListPageStartUrl = "http://www.zjgzf.cn/list_search.asp?typeto=1&xqm=%B7%BF%D6%F7";
          break;
      }
    }

    protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
    {
      switch (listpager.Key.SpiderType)
      {
        case SpiderType.Rent:
          return GetRentResults(listpager);
        case SpiderType.Sell:
          return GetSellResults(listpager);
        default:
          // Types other than Rent and Sell are rejected with ArgumentException.
          throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
      }
    }

    public List<RemindHouseInfo> GetRentResults(Listpager listpager)
    {
      // The capacity of 175 only preallocates the list.
      List<RemindHouseInfo> results = new List<RemindHouseInfo>(175);
      
      HtmlElement renttable = null;
      // Only the first table matching both attributes is used, and it is identified by styling
      // rather than by id or class.
      foreach (HtmlElement tableele in listpager.CurrPageHtmlDoc.GetElementsByTagName("table"))
      {
        if (FFHelper.EqualsString(tableele.GetAttributeString("bgcolor"), "#FFFFFF")
         && FFHelper.EqualsString(tableele.GetAttributeString("cellpadding"), "4"))
        {
          renttable = tableele;
          break;
        }
      }
      // When no such table exists, an empty list is returned.
      if (renttable != null)
      {
        foreach (HtmlElement tableEle in renttable.GetElementsByTagName("tr"))
        {
          //for list 
          HtmlElement topATag = null;
          // Rows without an anchor, such as header rows, are skipped.
          if (OpenlabHtmlHelper.TryGetTopHtmlElement(tableEle, "a", ref topATag))
          {
            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);

            info.PageURL = FFHelper.GetAbsoluteUrl(topATag.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
            // The "[房主发布]" tag is removed from the link text so that only the listing title
            // remains.
            info.Title = FFHelper.ClearStrings(topATag.Text.Trim(), "[房主发布]");
            HtmlElement timeEle = null;
            // The time is read from the td that TryGetIndexHtmlElementByTagName returns for index
            // 4; a row is kept only if that cell exists and its text parses as a time.
            if (OpenlabHtmlHelper.TryGetIndexHtmlElementByTagName(tableEle, "td", 4, ref timeEle))
            {
              if (PerDataExtracter.TryParseTime(timeEle.Text, ref info))
              {
                results.Add(info);
              }
            }
          }
        }
      }

      return results;
    }

    /// <summary>
    /// Same table lookup and row parsing as GetRentResults; sale pages share the markup.
    /// </summary>
    public List<RemindHouseInfo> GetSellResults(Listpager listpager)
    {
      List<RemindHouseInfo> results = new List<RemindHouseInfo>(175);

      HtmlElement renttable = null;
      foreach (HtmlElement tableele in listpager.CurrPageHtmlDoc.GetElementsByTagName("table"))
      {
        if (FFHelper.EqualsString(tableele.GetAttributeString("bgcolor"), "#FFFFFF")
         && FFHelper.EqualsString(tableele.GetAttributeString("cellpadding"), "4"))
        {
          renttable = tableele;
          break;
        }
      }
      if (renttable != null)
      {
        foreach (HtmlElement tableEle in renttable.GetElementsByTagName("tr"))
        {
          //for list 
          HtmlElement topATag = null;
          if (OpenlabHtmlHelper.TryGetTopHtmlElement(tableEle, "a", ref topATag))
          {
            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);

            info.PageURL = FFHelper.GetAbsoluteUrl(topATag.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
            info.Title = FFHelper.ClearStrings(topATag.Text.Trim(), "[房主发布]");
            HtmlElement timeEle = null;
            if (OpenlabHtmlHelper.TryGetIndexHtmlElementByTagName(tableEle, "td", 4, ref timeEle))
            {
              if (PerDataExtracter.TryParseTime(timeEle.Text, ref info))
              {
                results.Add(info);
              }
            }
          }
        }
      }

      return results;
    }

    protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
    {
      // The listing is filled by ref through Adapter and the same instance is returned.
      CollectContext context = new CollectContext(info, _encode);
      HouseData houseInfo = new HouseData();
      ZjgzfSpiderForBrowser.GetData(context, houseInfo);
      RemindHouseInfo.Adapter(houseInfo, ref info);
      return info;
    }
  }
}
