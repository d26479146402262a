/*
 * Fills a HouseData from a detail page, either as itself (from a WebBrowser) or into a given
 * HouseData (from a CollectContext). Most fields are found by cutting text between fixed labels
 * inside the block from "houseDetail" to "houselink". The rent or sale type is set by whichever
 * price label appears. Fitment, orientation, age, facilities, content and images are read only
 * when the context wraps a browser.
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
  public class YzfdcSpiderForBrowser : HouseData
  {
    /// <summary>
    /// Sale and rent pages go through the same parser; the price label, not this entry point,
    /// decides DataType.
    /// </summary>
    public override void GetSellData(WebBrowser browser)
    {
      GetData(browser);
    }

    public override void GetRentData(WebBrowser browser)
    {
      GetData(browser);
    }

    public void GetData(WebBrowser browser)
    {
      // The browser page is read as UTF-8 and parsed into this instance.
      CollectContext context = new CollectContext(browser, Encoding.UTF8);
      GetData(context, this);
    }

    public static void GetData(CollectContext context, HouseData data)
    {
      string str = string.Empty;
      // The return value is not checked. Most lookups below search only this block, while the
      // contact name, facility lists, content and images are searched in the whole page.
      FFHelper.TrySubString1(context.Html, "\"houseDetail\"", "\"houselink\"", out str);
      string title = string.Empty;
      // After cutting up to "</div>", the text after the first ">" drops the rest of the title
      // tag's attributes before the HTML is cleared.
      if (FFHelper.TrySubString1(str, "\"houseTitle\"", "</div>", out title))
      {
        if (FFHelper.TrySubString1(title, ">", "", out title))
        {
          data.Title = FFHelper.ClearHTML(title);
        }
      }

      string price = string.Empty;
      // A "金：…元" amount marks a rent and a "价：…万" amount a sale. If both match, the later one
      // wins, leaving the sale price and Sell.
      if (FFHelper.TrySubString1(str, "金：", "元", out price))
      {
        PerDataExtracter.TryParsePrice(price, ref data);
        data.DataType = HouseDataType.Rent;
      }
      if (FFHelper.TrySubString1(str, "价：", "万", out price))
      {
        PerDataExtracter.TryParsePrice(price, ref data);
        data.DataType = HouseDataType.Sell;
      }

      string buildArea = string.Empty;
      if (FFHelper.TrySubString1(str, "积：", "</span>", out buildArea))
      {
        PerDataExtracter.TryParseBuildArea(buildArea, ref data);
      }

      string houseType = string.Empty;
      if (FFHelper.TrySubString1(str, "户型：", "</span>", out houseType))
      {
        PerDataExtracter.TryParseHouseType1(houseType, ref data);
      }

      string floor = string.Empty;
      if (FFHelper.TrySubString1(str, "楼层：", "</span>", out floor))
      {
        PerDataExtracter.TryParseHouseFloor(floor, ref data);
      }

      string wymc = string.Empty;
      // "区域：" feeds Wymc and "楼盘名称：" feeds AreaName; the wymc variable is then reused for the
      // address.
      if (FFHelper.TrySubString1(str, "区域：", "</span>", out wymc))
      {
        data.Wymc = FFHelper.ClearHTML(wymc);
      }
      if (FFHelper.TrySubString1(str, "楼盘名称：", "</span>", out wymc))
      {
        data.AreaName = FFHelper.ClearHTML(wymc);
      }

      if (FFHelper.TrySubString1(str, "地址：", "</span>", out wymc))
      {
        data.Address = FFHelper.ClearHTML(wymc);
      }

      string connectClient = string.Empty;
      // The contact name is the text of the first element with a single-quoted 'f14' attribute
      // anywhere in the page.
      if (FFHelper.TrySubString1(context.Html, "'f14'", "</span>", out connectClient))
      {
        if (FFHelper.TrySubString1(connectClient, ">", "", out connectClient))
        {
          data.CustomerData.Customer = FFHelper.ClearHTML(connectClient);
        }
      }
      string tel = string.Empty;

      if (FFHelper.TrySubString1(str, "\"tel\"", "</span>", out tel))
      {
        if (FFHelper.TrySubString1(tel, ">", "", out tel))
        {
          // Hyphens are stripped along with HTML, so a number written in hyphen-separated groups
          // becomes one run of digits.
          data.CustomerData.CustomerTel = FFHelper.ClearHtmlAndStrings(tel, new string[] { "-" });
        }
      }

      // These fields are read only for browser contexts.
      if (context.IsBrowser)
      {
        string fitmentType = string.Empty;
        if (FFHelper.TrySubString1(str, "装修：", "</span>", out fitmentType))
        {
          data.FitmentType = FFHelper.ClearHTML(fitmentType);
        }
        string orientation = string.Empty;
        if (FFHelper.TrySubString1(str, "朝向：", "</span>", out orientation))
        {
          data.HouseOri = FFHelper.ClearHTML(orientation);
        }
        string years = string.Empty;
        if (FFHelper.TrySubString1(str, "建筑年代：", "</span>", out years))
        {
          data.HouseAge = PerDataExtracter.ParseHouseYear(years);
        }
        string content = string.Empty;
        if (FFHelper.TrySubString1(context.Html, "配套设施：", 5, "</span>", out content))
        {
          content = FFHelper.ClearHTML(content);
          // Facility text is split on the full-width '．'. Both facility lists append to the same
          // HouseHave list, so any duplicates are kept.
          data.RentData.HouseHave.AddRange(content.Split('．'));
        }
        if (FFHelper.TrySubString1(context.Html, "房屋设施：", 5, "</span>", out content))
        {
          content = FFHelper.ClearHTML(content);
          data.RentData.HouseHave.AddRange(content.Split('．'));
        }

        HtmlElement detail = null;
        // Content is the raw HTML of the div whose class matches "detailContent lh200 f14".
        if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,
          TryGetHEByTagEnum.WithCss, "div", "detailContent lh200 f14", ref detail))
        {
          data.Content = detail.HTML;
        }
        // Images are collected from every div whose class equals "detailContent", each img adding
        // one picture.
        foreach (HtmlElement divEle in context.HtmlDocument.GetElementsByTagName("div"))
        {
          if (!FFHelper.EqualsString(divEle.CssClass, "detailContent")) continue;
          foreach (HtmlElement imgEle in divEle.GetElementsByTagName("img"))
          {
            HouseImage image = new HouseImage();
            // A src counts as absolute when the img tag's HTML contains "http" anywhere; otherwise
            // it is resolved against the page URL.
            if (FFHelper.ContainsString(imgEle.HTML, "http"))
            {
              image.Image = imgEle.GetAttributeString("src");
            }
            else
            {
              image.Image = FFHelper.GetAbsoluteUrl(imgEle.GetAttributeString("src"), context.PageUrl);
            }
            data.AddPictureByHouseImage(image);
          }
        }
      }
    }
  }
}
