/*
 * Fills a HouseData from a GB2312 detail page laid out as a table; both browser entry points pass
 * this object to the public static GetData. GetData cuts a base block between the table's
 * width="654" and cellspacing="5" attributes. It reads each row by its Chinese label, mostly
 * through a TrySubString1 overload that also takes 5. Rent or sell comes from the 发布类型 row, and
 * the 区域地址 row is broken into region, community, area name and address. Fitment, equipment, notes
 * and transport are read only when context.IsBrowser is true.
 */
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
  public class YbzfwSpiderForBrowser : HouseData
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
      string strBase = string.Empty;
      FFHelper.TrySubString1(context.Html, "width=\"654\"", "cellspacing=\"5\"", out strBase);

      //房屋出租还是出售
      string strChuzu = string.Empty;
      // Any value containing 出租 makes this a rent listing, and any other value found makes it a
      // sale. If the row is missing, DataType is left unchanged.
      if (FFHelper.TrySubString1(strBase, "发布类型", 5, "</td>", out strChuzu))
      {
        if (FFHelper.ContainsString(strChuzu, "出租"))
        {
          data.DataType = HouseDataType.Rent;
        }
        else
        {
          data.DataType = HouseDataType.Sell;
        }
      }

      //价格
      string strPrice = string.Empty;
      if (FFHelper.TrySubString1(strBase, "房价", 5, "</td>", out strPrice))
      {
        // The 元/整套 suffix is removed along with the HTML before the text reaches TryParsePrice.
        strPrice = FFHelper.ClearHtmlAndStrings(strPrice, "元/整套");
        PerDataExtracter.TryParsePrice(strPrice, ref data);
      }

      //面积
      string strArea = string.Empty;
      if (FFHelper.TrySubString1(strBase, "建筑面积", 5, "平方米", out strArea))
      {
        PerDataExtracter.TryParseBuildArea(strArea, ref data);
      }

      //房型
      string strRoom = string.Empty;
      if (FFHelper.TrySubString1(strBase, "房屋类型", 5, "</td>", out strRoom))
      {
        // This page's layout text goes through TryParseHouseType2, not the TryParseHouseType1 used
        // by the other pages here.
        PerDataExtracter.TryParseHouseType2(strRoom, ref data);
      }

      //楼层
      string strFloor = string.Empty;
      if (FFHelper.TrySubString1(strBase, "楼层/总层：", "</td>", out strFloor))
      {
        PerDataExtracter.TryParseHouseFloor(strFloor, ref data);
      }

      //小区
      string strLocation = string.Empty;
      // The address is dash-separated. Part 0 goes to Wymc, part 1 to CommName and part 2 to
      // AreaName. Parts from 3 on are appended to Address joined by '-', and part 3 also becomes
      // Title. For example, "A-B-C-D-E" gives Wymc "A", CommName "B", AreaName "C" and Title "D",
      // and appends "D-E" to Address.
      if (FFHelper.TrySubString1(strBase, "区域地址", 5, "</td>", out strLocation))
      {
        strLocation = FFHelper.ClearHTML(strLocation);
        string[] sps = strLocation.Split('-');

        if (sps.Length > 0)
          data.Wymc = sps[0];
        if (sps.Length > 1)
          data.CommName = sps[1];
        if (sps.Length > 2)
          data.AreaName = sps[2];
        if (sps.Length > 3)
          for (int i = 3; i < sps.Length; i++)
          {
            if (i == 3)
            {
              data.Address += sps[i];
              data.Title = sps[i];
            }
            else
            {
              data.Address = data.Address + "-" + sps[i];
            }
          }
      }

      //联系人,电话

      string strOwner = string.Empty;
      if (FFHelper.TrySubString1(strBase, "联系人", 5, "</td>", out strOwner))
      {
        data.CustomerData.Customer = FFHelper.ClearHTML(strOwner);
      }

      //联系电话

      string strPhone = string.Empty;
      if (FFHelper.TrySubString1(strBase, "联系电话", 5, "</td>", out strPhone))
      {
        data.CustomerData.CustomerTel = FFHelper.ClearHTML(strPhone);
      }

      if (context.IsBrowser)
      {
        string strFitment = string.Empty;
        if (FFHelper.TrySubString1(strBase, "装修程度", 5, "</td>", out strFitment))
        {
          data.FitmentType = FFHelper.ClearHTML(strFitment);
        }

        //房屋配置

        string strHouseHave = string.Empty;
        if (FFHelper.TrySubString1(strBase, "设备设施", 5, "</td>", out strHouseHave))
        {
          strHouseHave = FFHelper.ClearHTML(strHouseHave);
          data.RentData.HouseHave.AddRange(strHouseHave.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        }

        string strNote = string.Empty;
        if (FFHelper.TrySubString1(strBase, "备注", 5, "</td>", out strNote))
        {
          data.Content = FFHelper.ClearHTML(strNote);
        }
        // Transport text is appended after the notes. If there was no 备注 row, it is appended to
        // whatever Content already held.
        if (FFHelper.TrySubString1(strBase, "公交交通", 5, "</td>", out strNote))
        {

          data.Content += " 公交交通：" + FFHelper.ClearHTML(strNote);
        }
      }
    }
  }
}
