/*
 * Reads the agency rent or sale lists of one site while sending a login cookie. Each listing
 * becomes a RemindHouseInfo with link, title and update time. Paging is worked out from the "page"
 * query parameter of the current URL. GetInfo delegates detail parsing to Fw0579SpiderForBrowser
 * and copies the result onto the listing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Net;
using Openlab.Utils.Html;
using HouseClient;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
  public class Fw0579Spider : Spider
  {
    public Fw0579Spider(SpiderKey spiderKey)
      : base(spiderKey)
    {
      _encode = Encoding.GetEncoding("gb2312");
    }

    protected override void NextpageInit(Listpager listpager)
    {
      base.NextpageInit(listpager);

      // A new CookieContainer is created on every NextpageInit, replacing any earlier one; the
      // single login cookie is scoped to the .0579fw.com domain.
      _cookies = new CookieContainer();
      CookieCollection cookies = 
        FFHelper.GetCookieCollection("FWUserLogin2009=UserID=" + "demo_user" 
        + "&UserPwd=" + "PASSWORD_PLACEHOLDER" + "&ClassID=4&FromArea=1&ShenFeng=0579fw&isType=2" 
        + "&token=" + "demo_user", ".0579fw.com");

      _cookies.Add(cookies);

      // RootUrl is the same for both types; only the start page differs, and other types get no
      // start page here.
      listpager.RootUrl = "http://www.0579fw.com/agency/";
      switch (listpager.Key.SpiderType)
      {
        case SpiderType.Rent:
          listpager.ListPageStartUrl = "http://www.0579fw.com/agency/list-outrent.aspx?page=1&s=3";
          break;
        case SpiderType.Sell:
          listpager.ListPageStartUrl = "http://www.0579fw.com/agency/list-outold.aspx?page=1&s=3";
          break;
      }
    }

    protected override string GetNextPageUrl(Listpager listpager)
    {
      // The next URL comes from the current URL's "page" parameter with a step of 1; the page's
      // HTML is not read.
      string url = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "page", 1);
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
          // Types other than Rent and Sell are rejected with ArgumentException.
          throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
      }
    }

    public List<RemindHouseInfo> GetRentResults(Listpager listpager)
    {
      // The capacity of 175 only preallocates the list; the count returned is whatever the page
      // yields.
      List<RemindHouseInfo> results = new List<RemindHouseInfo>(175);
      HtmlElement synopsisdiv = null;

      if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc,
        TryGetHEByTagEnum.WithCss, "div", "synopsis", ref synopsisdiv))
      {
        // Rows are read in pairs: row i carries the h3 title link, and row i+1 carries the time in
        // the element whose class is "part time".
        List<HtmlElement> tableList = synopsisdiv.GetElementsByTagName("tr");
        for (int i = 0; i < tableList.Count; i += 2)
        {
          //for list 
          HtmlElement topH = null;
          if (OpenlabHtmlHelper.TryGetTopHtmlElement(tableList[i], "h3", ref topH))
          {
            HtmlElement topATag = null;
            if (OpenlabHtmlHelper.TryGetTopHtmlElement(topH, "a", ref topATag))
            {
              RemindHouseInfo info = new RemindHouseInfo(listpager.Key);

              info.PageURL = FFHelper.GetAbsoluteUrl(topATag.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
              info.Title = topATag.Text.Trim();
              string nextLine = string.Empty;
              // The text from "part time" up to the next "<" still begins with the rest of the
              // opening tag, so the second cut keeps only what follows ">".
              if (FFHelper.TrySubString3(tableList[i + 1].HTML, "\"part time\"", "<", out nextLine))
              {
                if (FFHelper.TrySubString1(nextLine, ">", "", out nextLine))
                {
                  if (PerDataExtracter.TryParseTime(nextLine, ref info))
                  {
                    results.Add(info);
                  }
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
      // Sale lists share the rent markup, so the rent parser is reused unchanged.
      List<RemindHouseInfo> results = GetRentResults(listpager);
      return results;
    }

    protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
    {
      // The listing is filled by ref through Adapter and the same instance is returned.
      CollectContext context = new CollectContext(info, _encode);
      HouseData houseInfo = new HouseData();
      Fw0579SpiderForBrowser.GetData(context, houseInfo);
      RemindHouseInfo.Adapter(houseInfo, ref info);
      return info;
    }
  }
}
