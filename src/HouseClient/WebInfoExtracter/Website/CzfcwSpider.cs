/*
 * Reads the rent or sale list pages of one housing site and turns each listing row into a
 * RemindHouseInfo holding the link, title and update time. NextpageInit picks the start page by
 * SpiderType. When the key has a Wymc, it replaces that start page with the matching area link
 * found on it. GetNextPageUrl follows the "下页" anchor. GetInfoList sends both types to the same
 * row parser. GetInfo fills a HouseData through CzfcwSpiderForBrowser and copies it back onto the
 * listing.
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
  public class CzfcwSpider : Spider
  {
    public CzfcwSpider(SpiderKey spiderKey)
      : base(spiderKey)
    {
      // Pages are decoded as gb2312, and _encode is also handed to CollectContext in GetInfo.
      _encode = Encoding.GetEncoding("gb2312");
    }

    protected override void NextpageInit(Listpager listpager)
    {
      // Base initialisation runs first, so the URLs assigned below override anything it sets on
      // RootUrl or ListPageStartUrl.
      base.NextpageInit(listpager);

      // For any other SpiderType neither URL is assigned here.
      switch (listpager.Key.SpiderType)
      {
        case SpiderType.Rent:
          listpager.RootUrl = "http://rent.czfcw.com/";
          listpager.ListPageStartUrl = "http://rent.czfcw.com/rent_0_0_0_0_0_2_0_0_0_0_0_0_0_0_0_0_0_0_0_2_1_0_0/";
          break;
        case SpiderType.Sell:
          listpager.RootUrl = "http://second.czfcw.com/";
          listpager.ListPageStartUrl = "http://second.czfcw.com/sale_0_0_0_0_0_2_0_0_0_0_0_0_0_0_0_0_0_0_0_2_1_0_0/";
          break;
      }

      if (!string.IsNullOrEmpty(listpager.Key.Wymc))
      {
        string url = string.Empty;
        // The area name is tried as given, then with "区" appended: a Wymc of "天宁" is looked up as
        // "天宁", then as "天宁区".
        if (!ToolSet.TryGetGoalAnchorUrl(listpager.ListPageStartUrl, Encode, listpager.Key.Wymc, out url))
        {
          ToolSet.TryGetGoalAnchorUrl(listpager.ListPageStartUrl, Encode, listpager.Key.Wymc + "区", out url);
        }

        // If url is still empty, the unfiltered list stays as the start page and the miss is only
        // logged, so crawling goes on without the area filter.
        if (!string.IsNullOrEmpty(url))
        {
          listpager.ListPageStartUrl = url;
        }
        else
        {
          RemindLogManager.Error(string.Format("NextpageInit-czfcw-{0}-{1} not find wymc:{2} url:{3}", 
            listpager.Key.SubType, listpager.Key.SpiderType, listpager.Key.Wymc, listpager.ListPageStartUrl));
        }
      }
    }

    protected override string GetNextPageUrl(Listpager listpager)
    {
      string url = string.Empty;
      HtmlElement listLeft = null;
      // Returns an empty string when the page has no div of class PageList or that div has no
      // anchor whose text contains "下页".
      if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc,
        TryGetHEByTagEnum.WithCss, "div", "PageList", ref listLeft))
      {
        foreach (HtmlElement ele in listLeft.GetElementsByTagName("a"))
        {
          if (FFHelper.ContainsString(ele.Text, "下页"))
          {
            // Relative hrefs are resolved against RootUrl.
            url = FFHelper.GetAbsoluteUrl(ele.GetAttributeString("href", ""), listpager.RootUrl);
            break;
          }
        }
      }
      return url;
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

      HtmlElement listLeft = null;
      if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc,
        TryGetHEByTagEnum.WithCss, "div", "HouseList", ref listLeft))
      {
        // Only divs inside HouseList whose class equals HouseRow1 count as listing rows.
        foreach (HtmlElement outerEle in listLeft.GetElementsByTagName("div"))
        {
          if (!FFHelper.EqualsString(outerEle.CssClass, "HouseRow1")) continue;

          foreach (HtmlElement ele in outerEle.GetElementsByTagName("a"))
          {
            // Only anchors whose HTML contains "strong" are taken as title links; a row with
            // several such anchors yields several listings sharing one update time.
            if (!FFHelper.ContainsString(ele.HTML, "strong")) continue;

            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
            info.PageURL = FFHelper.GetAbsoluteUrl(ele.GetAttributeString("href", "").Trim(), listpager.RootUrl);
            info.Title = ele.Text;
            string nextLine = string.Empty;
            // The time text runs from "更新时间：" to the next "<" in the row's HTML; a listing is kept
            // only if it is found and TryParseTime accepts it.
            if (FFHelper.TrySubString3(outerEle.HTML, "更新时间：", "<", out nextLine))
            {
              if (PerDataExtracter.TryParseTime(nextLine, ref info))
              {
                results.Add(info);
              }
            }
          }
        }
      }
      return results;
    }

    public List<RemindHouseInfo> GetSellResults(Listpager listpager)
    {
      // Sale list pages are parsed with the rent parser, so both types rely on the same
      // HouseList/HouseRow1 markup.
      List<RemindHouseInfo> results = GetRentResults(listpager);

      return results;
    }

    protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
    {
      // The listing is passed to Adapter by ref, so the same object that came in is filled and
      // returned.
      CollectContext context = new CollectContext(info, _encode);
      HouseData houseInfo = new HouseData();
      CzfcwSpiderForBrowser.GetData(context, houseInfo);
      RemindHouseInfo.Adapter(houseInfo, ref info);
      return info;
    }
  }
}
