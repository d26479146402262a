/*
 * Fills a HouseData from a detail page decoded as GB2312. Both browser entry points build a
 * CollectContext and hand this object to the public static GetData, which can also fill any other
 * HouseData. GetData sets rent or sell from whether the URL contains "rent" and narrows a base
 * block between the "propinfo" and "content" markers. It then slices each labelled value up to its
 * closing tag and passes price, area, layout and floor to PerDataExtracter. Fitment, age,
 * orientation, equipment, description and photos are read only when context.IsBrowser is true.
 */
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
  public class HzfcSpiderForBrowser : HouseData
  {
    public override void GetSellData(System.Windows.Forms.WebBrowser browser)
    {
      GetData(browser);
    }

    public override void GetRentData(System.Windows.Forms.WebBrowser browser)
    {
      GetData(browser);
    }

    public void GetData(System.Windows.Forms.WebBrowser browser)
    {
      CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
      GetData(context, this);
    }

    public static void GetData(CollectContext context, HouseData data)
    {
      //获取数据类型
      if (FFHelper.ContainsString(context.PageUrl, "rent"))
        data.DataType = HouseDataType.Rent;
      else
        data.DataType = HouseDataType.Sell;


      //获取房子基础信息
      string strBase = context.Html;

      // strBase starts as the whole page but is passed as an out argument, so afterwards it holds
      // whatever this call sets.
      FFHelper.TrySubString1(context.Html, "\"propinfo\"", "\"content\"", out strBase);


      string strTitle = string.Empty;
      // The title comes from context.Html, not strBase. It is the text after the '>' that follows
      // the propInfoTitle marker, up to '</h1>', with tags stripped.
      if (FFHelper.TrySubString1(context.Html, "propInfoTitle", "</h1>", out strTitle))
      {
        if (FFHelper.TrySubString1(strTitle, ">", "", out strTitle))
        {
          data.Title = FFHelper.ClearHTML(strTitle);
        }
      }


      //获取价格
      string strPrice = string.Empty;
      // The marker is only the last character of the label plus the colon, so any price label
      // ending in 价 matches.
      if (FFHelper.TrySubString1(strBase, "价：", "</span>", out strPrice))
      {
        PerDataExtracter.TryParsePrice(strPrice, ref data);
      }

      //面积
      string strArea = string.Empty;
      if (FFHelper.TrySubString1(strBase, "面积：", "</strong>", out strArea))
      {
        PerDataExtracter.TryParseBuildArea(strArea, ref data);
      }

      //房型：
      string strRoom = string.Empty;
      if (FFHelper.TrySubString1(strBase, "房型：", "</strong>", out strRoom))
      {
        PerDataExtracter.TryParseHouseType1(strRoom, ref data);
      }

      //楼层
      string strFloor = string.Empty;
      if (FFHelper.TrySubString1(strBase, "楼层：", "</td>", out strFloor))
      {
        PerDataExtracter.TryParseHouseFloor(strFloor, ref data);
      }

      //小区名称
      string strHref = string.Empty;

      // A value written as Name(Address地图) is split. The text before '(' goes to AreaName, and the
      // bracket content with 地图 removed goes to Address. Without '(' the whole cleaned text
      // becomes AreaName. For example, "Garden(Road 5地图)" gives AreaName "Garden" and Address
      // "Road 5".
      if (FFHelper.TrySubString1(strBase, "小区名称：", "</td>", out strHref))
      {
        strHref = FFHelper.ClearHTML(strHref);
        if (FFHelper.ContainsString(strHref, "("))
        {
          FFHelper.TrySubString1(strHref, "", "(", out data.AreaName);
          FFHelper.TrySubString1(strHref, "(", ")", out strHref);
          strHref = FFHelper.ClearStrings(strHref, "地图");
          data.Address = strHref;
        }
        else
        {
          data.AreaName = strHref;
        }
      }

      //联系人,电话
      string strOwner = string.Empty;
      // The owner name comes from three nested slices: the "navigation-propview" block up to the
      // next '<table', inside it the "prop_new_line" element up to '</div>', and then the text
      // after its '>'.
      if (FFHelper.TrySubString1(strBase, "\"navigation-propview\"", "<table", out strOwner))
      {
        if (FFHelper.TrySubString1(strOwner, "\"prop_new_line\"", "</div>", out strOwner))
        {
          if (FFHelper.TrySubString1(strOwner, ">", "", out strOwner))
          {
            data.CustomerData.Customer = FFHelper.ClearHTML(strOwner);
          }
        }
      }
      //联系电话
      string strPhone = string.Empty;
      if (FFHelper.TrySubString1(strBase, "\"phone\"", "<", out strPhone))
      {
        if (FFHelper.TrySubString1(strPhone, ">", "", out strPhone))
        {
          data.CustomerData.CustomerTel = FFHelper.ClearHTML(strPhone);
        }
      }

      if (context.IsBrowser)
      {
        //装修 :
        string strFitment = string.Empty;
        if (FFHelper.TrySubString1(strBase, "装修：", "</td>", out strFitment))
        {
          data.FitmentType = FFHelper.ClearHTML(strFitment);
        }

        //房龄：
        string strHouseAge = string.Empty;
        if (FFHelper.TrySubString1(strBase, "房龄：", "</td>", out strHouseAge))
        {
          data.HouseAge = PerDataExtracter.ParseHouseYear(strHouseAge);
        }

        //朝向
        string strFitOri = string.Empty;
        if (FFHelper.TrySubString1(strBase, "朝向：", "</td>", out strFitOri))
        {
          data.HouseOri = FFHelper.ClearHTML(strFitOri);
        }

        //配置
        string stPeiZhi = string.Empty;
        if (FFHelper.TrySubString1(strBase, "配置：", "</td>", out stPeiZhi))
        {
          data.RentData.HouseHave.AddRange(stPeiZhi.Split(' '));
        }

        //房子描述
        HtmlElement remarkCont = null;
        if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CssClassContain, "div", "xxjs", ref remarkCont))
        {
          data.Content = remarkCont.HTML;
        }

        //房子图片
        foreach (HtmlElement photoMain in context.HtmlDocument.GetElementsByTagName("div"))
        {
          // Every div whose class equals "shinei_photo" exactly is handed to PerDataExtracter, so
          // several photo blocks each add their images to data.
          if (FFHelper.EqualsString(photoMain.CssClass, "shinei_photo"))
          {
            PerDataExtracter.ParseHouseImageByMainHtmlElement(photoMain, ref data);
          }
        }
      }
    }
  }
}
