/*
 * Reads the rent or sale lists of one UTF-8 site. Each block of class "c" becomes a
 * RemindHouseInfo with link, title and update time. The next page is worked out from the current
 * document and URL by Listpagers.GetNextPageUrl2. GetInfo delegates detail parsing to
 * P21918SpiderForBrowser and copies the result onto the listing.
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
  public class P21918Spider : Spider
  {
    public P21918Spider(SpiderKey spiderKey)
      : base(spiderKey)
    {
      _encode = Encoding.UTF8;
    }

    protected override void NextpageInit(Listpager listpager)
    {
      base.NextpageInit(listpager);

      // Both start pages sit under this root, and relative listing links are resolved against it.
      listpager.RootUrl = "http://house.21918.com/";
      switch (listpager.Key.SpiderType)
      {
        case SpiderType.Rent:
          listpager.ListPageStartUrl = "http://house.21918.com/Rent-0-0-0-0-0-0-0-1-0--p1.html";
          break;
        case SpiderType.Sell:
          listpager.ListPageStartUrl = "http://house.21918.com/Sale-0-0-0-0-0-0-0-1-0--p1.html";
          break;
      }
    }

    protected override string GetNextPageUrl(Listpager listpager)
    {
      // Both the parsed document and the current URL are passed on, so the next page can depend on
      // the page's content as well as its address.
      string url = Listpagers.GetNextPageUrl2(listpager.CurrPageHtmlDoc, listpager.CurrPageUrl);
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
        TryGetHEByTagEnum.WithCss, "div", "Left", ref listLeft))
      {
        foreach (HtmlElement outerEle in listLeft.GetElementsByTagName("div"))
        {
          // Only divs inside the "Left" div whose class equals "c" are treated as listings.
          if (!FFHelper.EqualsString(outerEle.CssClass, "c")) continue;
          
            HtmlElement titlele = null;
              
            // The block's top-level anchor gives both the detail URL and the title.
            if (OpenlabHtmlHelper.TryGetTopHtmlElement(outerEle, "a", ref titlele))
            {
              RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
              info.PageURL = FFHelper.GetAbsoluteUrl(titlele.GetAttributeString("href", "").Trim(), listpager.RootUrl);
              info.Title = titlele.Text;
              string nextLine = string.Empty;
              // The first cut still holds the span's attributes before ">", so the second cut
              // keeps only its text; the word "更新" is then removed so that only the time is
              // parsed.
              if (FFHelper.TrySubString3(outerEle.HTML, "<span", "</span>", out nextLine))
              {
                if (FFHelper.TrySubString3(nextLine, ">", "", out nextLine))
                {
                  nextLine = FFHelper.ClearStrings(nextLine, "更新");
                  if (PerDataExtracter.TryParseTime(nextLine, ref info))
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

    public List<RemindHouseInfo> GetSellResults(Listpager listpager)
    {
      // Sale lists share the rent markup, so the rent parser is reused.
      List<RemindHouseInfo> results = GetRentResults(listpager);

      return results;
    }

    protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
    {
      // The listing is filled by ref through Adapter and the same instance is returned.
      CollectContext context = new CollectContext(info, _encode);
      HouseData houseInfo = new HouseData();
      P21918SpiderForBrowser.GetData(context, houseInfo);
      RemindHouseInfo.Adapter(houseInfo, ref info);
      return info;
    }
  }
}
