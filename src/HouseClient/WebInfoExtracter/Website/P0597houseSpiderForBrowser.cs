/*
 * Extracts a house listing from a UTF-8 detail page into a HouseData; the sell and rent entry
 * points both call GetData with this object. GetData works out rent or sell from the price label
 * rather than the URL. Most values are sliced from a base block between the "propinfo" and "map"
 * markers and parsed by PerDataExtracter, while title, owner name and phone come from the whole
 * page. Fitment, orientation, age, facilities, description and photos are read only when
 * context.IsBrowser is true.
 */
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
  public class P0597houseSpiderForBrowser : HouseData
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
      CollectContext context = new CollectContext(browser, Encoding.UTF8);
      GetData(context, this);
    }

    public static void GetData(CollectContext context, HouseData data)
    {
      string strTitle = string.Empty;
      if (FFHelper.TrySubString1(context.Html, "\"house_info1\"", "</h1>", out strTitle))
      {
        if (FFHelper.TrySubString1(strTitle, ">", "", out strTitle))
        {
          data.Title = FFHelper.ClearHTML(strTitle);
        }
      }

      string strBase = string.Empty;
      FFHelper.TrySubString1(context.Html, "\"propinfo\"", "\"map\"", out strBase);
      //获取价格
      string strPrice = string.Empty;
      // A price ending in 元 after 金： marks a rent listing; otherwise a price ending in 万 after 价：
      // marks a sale. If neither matches, DataType keeps its previous value and no price is
      // parsed.
      if (FFHelper.TrySubString1(strBase, "金：", "元", out strPrice))
      {
        data.DataType = HouseDataType.Rent;
        PerDataExtracter.TryParsePrice(strPrice, ref data);
      }
      else
        if (FFHelper.TrySubString1(strBase, "价：", "万", out strPrice))
      {
        data.DataType = HouseDataType.Sell;
        PerDataExtracter.TryParsePrice(strPrice, ref data);
      }

      //房型
      string strRoom = string.Empty;
      // Labels are matched only by their last character and the colon (型：, 积：), so the first label
      // in the block ending that way is used.
      if (FFHelper.TrySubString1(strBase, "型：", "</li>", out strRoom))
      {
        PerDataExtracter.TryParseHouseType1(strRoom, ref data);
      }
      //面积
      string strArea = string.Empty;
      if (FFHelper.TrySubString1(strBase, "积：", "</li>", out strArea))
      {
        PerDataExtracter.TryParseBuildArea(strArea, ref data);
      }

      //楼层
      string strFloor = string.Empty;
      if (FFHelper.TrySubString1(strBase, "楼层：", "</li>", out strFloor))
      {
        PerDataExtracter.TryParseHouseFloor(strFloor, ref data);
      }

      //小区
      string strLocation = string.Empty;
      if (FFHelper.TrySubString1(strBase, "小区：", "</li>", out strLocation))
      {
        // HTML and the word 地图 are both removed, leaving the estate name on its own.
        data.AreaName = FFHelper.ClearHtmlAndStrings(strLocation, "地图");
      }
      if (FFHelper.TrySubString1(strBase, "地址：", "</li>", out strLocation))
      {
        data.Address = FFHelper.ClearHTML(strLocation);
      }

      string strOwner = string.Empty;
      if (FFHelper.TrySubString1(context.Html, "\"name\"", "</span>", out strOwner))
      {
        if (FFHelper.TrySubString1(strOwner, ">", "", out strOwner))
        {
          data.CustomerData.Customer = FFHelper.ClearHTML(strOwner);
        }
      }

      //联系电话
      string strPhone = string.Empty;
      if (FFHelper.TrySubString1(context.Html, "联系电话：", "</li>", out strPhone))
      {

        data.CustomerData.CustomerTel = FFHelper.ClearHTML(strPhone);
      }

      if (context.IsBrowser)
      {
        string strFitment = string.Empty;
        if (FFHelper.TrySubString1(strBase, "修：", "</li>", out strFitment))
        {
          data.FitmentType = strFitment;
        }

        //房屋朝向:
        string strFitOri = string.Empty;
        if (FFHelper.TrySubString1(strBase, "朝向：", "</li>", out strFitOri))
        {
          data.HouseOri = FFHelper.ClearHTML(strFitOri);
        }

        //建筑年代
        string strHouseAge = string.Empty;
        if (FFHelper.TrySubString1(strBase, "年代：", "</li>", out strHouseAge))
        {
          data.HouseAge = PerDataExtracter.ParseHouseYear(strHouseAge);
        }

        //房屋配置
        string strptag = string.Empty;
        if (FFHelper.TrySubString1(strBase, "设施：", "</li>", out strptag))
        {
          strptag = FFHelper.ClearHTML(strptag);
          // Facilities are comma-separated, and RemoveEmptyEntries drops blanks from doubled or
          // trailing commas. For example, "bed,,tv," yields two entries.
          data.RentData.HouseHave.AddRange(strptag.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        }

        //房子描述
        HtmlElement remarkCont = null;
        if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CssClassContain, "div", "tabcontent", ref remarkCont))
        {
          data.Content = remarkCont.HTML;
        }
        //房子图片
        foreach (HtmlElement photoMain in context.HtmlDocument.GetElementsByTagName("div"))
        {
          // Images come from every div whose class is exactly "photo". Only each img src is kept,
          // made absolute against the page URL.
          if (FFHelper.EqualsString(photoMain.CssClass, "photo"))
          {
            foreach (HtmlElement node in photoMain.GetElementsByTagName("img"))
            {
              HouseImage image = new HouseImage();
              image.Image = FFHelper.GetAbsoluteUrl(node.GetAttributeString("src", ""), context.PageUrl);
              data.AddPictureByHouseImage(image);
            }
          }
        }
      }
    }
  }
}
