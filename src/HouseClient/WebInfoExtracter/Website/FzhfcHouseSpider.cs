/*
 * Reads personal-owner rent or sale search results from one site. Each result row becomes a
 * RemindHouseInfo whose title joins two link texts and whose URL and time come from a third link.
 * Rent and sale parsing differ only in the li class suffix, 0 for rent and 1 for sale. There is no
 * GetNextPageUrl override here, so paging is left to the base Spider. GetInfo delegates detail
 * parsing to FzhfcSpiderForBrowser.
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
  public class FzhfcHouseSpider : Spider
  {
    public FzhfcHouseSpider(SpiderKey spiderKey)
      : base(spiderKey)
    {
      _encode = Encoding.GetEncoding("gb2312");
    }

    protected override void NextpageInit(Listpager listpager)
    {
      base.NextpageInit(listpager);
      // RootUrl is shared; each type gets its own search URL with fixed query parameters.
      listpager.RootUrl = "http://www.fzhfc.cn/";
      switch (listpager.Key.SpiderType)
      {
        case SpiderType.Rent:
          listpager.ListPageStartUrl = "http://www.fzhfc.cn/rentsearch.php?ly=%B8%F6%C8%CB&fw=&dd=&fx=&hx=&zx=&lc1=-1&lc2=99&mj1=-1&mj2=65535&jg1=-1&jg2=99999999&&fs=&fk=&rq=9999";
          break;
        case SpiderType.Sell:
          listpager.ListPageStartUrl = "http://www.fzhfc.cn/salesearch.php?ly=%B8%F6%C8%CB&fw=&dd=&fx=&hx=&zx=&lc1=-1&lc2=99&mj1=-1&mj2=65535&jg1=-1&jg2=65535&wn=&xx=&xz=";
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
          throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
      }
    }

    public List<RemindHouseInfo> GetRentResults(Listpager listpager)
    {
      List<RemindHouseInfo> results = new List<RemindHouseInfo>();
      // All result rows are looked up inside the element with id "mainn".
      HtmlElement lisTable = listpager.CurrPageHtmlDoc.GetElementById("mainn");

      foreach (HtmlElement ele in lisTable.GetElementsByTagName("ul"))
      {
        // Rows whose class is either ul0 or ul1 are both accepted as listings.
        if (FFHelper.EqualsString(ele.CssClass, "ul0") || FFHelper.EqualsString(ele.CssClass, "ul1"))
        {
          // The title is built from the lidd0 link text, then a space and the lizx0 link text, so
          // "A" and "B" give "A B". If only the second is found, the title starts with a space.
          string wymc = string.Empty;
          HtmlElement liddEle = null;
          if (OpenlabHtmlHelper.TryGetHtmlElement(ele, TryGetHEByTagEnum.WithCss, "li", "lidd0", ref liddEle))
          {
            HtmlElement topATag = null;
            if (OpenlabHtmlHelper.TryGetTopHtmlElement(liddEle, "a", ref topATag))
            {
              wymc += topATag.Text;
            }
          }
          if (OpenlabHtmlHelper.TryGetHtmlElement(ele, TryGetHEByTagEnum.WithCss, "li", "lizx0", ref liddEle))
          {
            HtmlElement topATag = null;
            if (OpenlabHtmlHelper.TryGetTopHtmlElement(liddEle, "a", ref topATag))
            {
              wymc += " " + topATag.Text;
            }
          }
          // Rows where neither name part was found are skipped entirely.
          if (!string.IsNullOrEmpty(wymc))
          {
            // The lirq0 link supplies both the detail URL and the time text; the listing is kept
            // only if TryParseTime accepts that text.
            if (OpenlabHtmlHelper.TryGetHtmlElement(ele, TryGetHEByTagEnum.WithCss, "li", "lirq0", ref liddEle))
            {
              HtmlElement topATag = null;
              if (OpenlabHtmlHelper.TryGetTopHtmlElement(liddEle, "a", ref topATag))
              {
                RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                info.PageURL = FFHelper.GetAbsoluteUrl(topATag.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                info.Title = wymc;
                if (PerDataExtracter.TryParseTime(topATag.Text, ref info))
                {
                  results.Add(info);
                }
              }
            }
          }
        }
      }

      return results;
    }
    /// <summary>
    /// Mirrors GetRentResults step for step, but reads the lidd1, lizx1 and lirq1 cells that sale
    /// rows use.
    /// </summary>
    public List<RemindHouseInfo> GetSellResults(Listpager listpager)
    {
      List<RemindHouseInfo> results = new List<RemindHouseInfo>();
      HtmlElement lisTable = listpager.CurrPageHtmlDoc.GetElementById("mainn");

      foreach (HtmlElement ele in lisTable.GetElementsByTagName("ul"))
      {
        if (FFHelper.EqualsString(ele.CssClass, "ul0") || FFHelper.EqualsString(ele.CssClass, "ul1"))
        {
          string wymc = string.Empty;
          HtmlElement liddEle = null;
          if (OpenlabHtmlHelper.TryGetHtmlElement(ele, TryGetHEByTagEnum.WithCss, "li", "lidd1", ref liddEle))
          {
            HtmlElement topATag = null;
            if (OpenlabHtmlHelper.TryGetTopHtmlElement(liddEle, "a", ref topATag))
            {
              wymc += topATag.Text;
            }
          }
          if (OpenlabHtmlHelper.TryGetHtmlElement(ele, TryGetHEByTagEnum.WithCss, "li", "lizx1", ref liddEle))
          {
            HtmlElement topATag = null;
            if (OpenlabHtmlHelper.TryGetTopHtmlElement(liddEle, "a", ref topATag))
            {
              wymc += " " + topATag.Text;
            }
          }
          // Rows with no name text are skipped before any listing is created.
          if (!string.IsNullOrEmpty(wymc))
          {
            if (OpenlabHtmlHelper.TryGetHtmlElement(ele, TryGetHEByTagEnum.WithCss, "li", "lirq1", ref liddEle))
            {
              HtmlElement topATag = null;
              if (OpenlabHtmlHelper.TryGetTopHtmlElement(liddEle, "a", ref topATag))
              {
                RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                info.PageURL = FFHelper.GetAbsoluteUrl(topATag.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                info.Title = wymc;
                if (PerDataExtracter.TryParseTime(topATag.Text, ref info))
                {
                  results.Add(info);
                }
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
      FzhfcSpiderForBrowser.GetData(context, houseInfo);
      RemindHouseInfo.Adapter(houseInfo, ref info);
      return info;
    }
  }
}
