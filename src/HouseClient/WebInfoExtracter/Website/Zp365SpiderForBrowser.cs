/*
 * Extracts a listing from a UTF-8 detail page into a HouseData and sets its screen capture offset.
 * Both data entry points hand this object to the public static GetData. GetData takes the title
 * from the page title, cuts a base block between "fyxqjs" and the next '</div>', and slices
 * labelled values for PerDataExtracter. Rent or sell follows from which price label is present.
 * Age, orientation, fitment, description and photos are read only when context.IsBrowser is true,
 * with description and photos found by element id.
 */
using Openlab.Utils.Html;
using System;
using System.Drawing;
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
  /// <summary>
  /// 单套爬虫
  /// </summary>
  public class Zp365SpiderForBrowser : HouseData
  {
    /// <summary>
    /// Only y is changed, to -70; x keeps the value passed in, and portrait is not read.
    /// </summary>
    public override void GetCapturePostion(System.Drawing.Image portrait, ref int x, ref int y)
    {
      y = -70;
    }

    public override void GetRentData(System.Windows.Forms.WebBrowser browser)
    {
      GetData(browser);
    }

    public override void GetSellData(System.Windows.Forms.WebBrowser browser)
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
      //标题
      string strTitle = string.Empty;
      // The title is the <title> text up to the first '|'; if there is no '|', Title is not set.
      if (FFHelper.TrySubString1(context.Html, "<title>", "|", out strTitle))
      {
        data.Title = strTitle;
      }
      string strBase = string.Empty;
      FFHelper.TrySubString1(context.Html, "\"fyxqjs\"", "</div>", out strBase);
      //获取价格
      string price = string.Empty;
      // Both price labels are tried in turn, so if both match, the later 价： match overwrites the
      // rent type and price.
      if (FFHelper.TrySubString1(strBase, "金：", "</span>", out price))
      {
        data.DataType = HouseDataType.Rent;
        PerDataExtracter.TryParsePrice(price, ref data);
      }
      if (FFHelper.TrySubString1(strBase, "价：", "</span>", out price))
      {
        data.DataType = HouseDataType.Sell;
        PerDataExtracter.TryParsePrice(price, ref data);
      }
      //面积
      string strArea = string.Empty;
      if (FFHelper.TrySubString1(strBase, "积：", "</td>", out strArea))
      {
        PerDataExtracter.TryParseBuildArea(strArea, ref data);
      }
      //房型
      string strRoom = string.Empty;
      if (FFHelper.TrySubString1(strBase, "型：", "</td>", out strRoom))
      {
        PerDataExtracter.TryParseHouseType1(strRoom, ref data);
      }
      //楼层
      string strFloor = string.Empty;
      // Floor, orientation and fitment are looked up in the whole page, so they do not depend on
      // the base block.
      if (FFHelper.TrySubString1(context.Html, "楼层：", "</td>", out strFloor))
      {
        PerDataExtracter.TryParseHouseFloor(strFloor, ref data);
      }
      //小区名称
      string strHref = string.Empty;

      if (FFHelper.TrySubString1(strBase, "小区名称：", "</td>", out strHref))
      {
        strHref = FFHelper.ClearHTML(strHref);
        // Full-width brackets separate the names: "Name（Community）" gives AreaName "Name" and
        // CommName "Community". Without （ the whole text becomes AreaName.
        if (FFHelper.ContainsString(strHref, "（"))
        {
          FFHelper.TrySubString1(strHref, "", "（", out data.AreaName);
          FFHelper.TrySubString1(strHref, "（", "）", out data.CommName);
        }
        else
        {
          data.AreaName = strHref;
        }
      }
      if (FFHelper.TrySubString1(strBase, "小区地址：", "</td>", out strHref))
      {
        strHref = FFHelper.ClearHTML(strHref);
        data.Address = strHref;
      }
      string strCustomer = string.Empty;
      // Contact data follows the fyxxy_r9_c10.jpg image. &nbsp; is turned into ';' before tags are
      // stripped so the spaces become split points. For example, "T&nbsp;&nbsp;N" gives phone "T"
      // and customer "N".
      if (FFHelper.TrySubString1(strBase, "fyxxy_r9_c10.jpg", "</p>", out strCustomer))
      {
        if (FFHelper.TrySubString1(strCustomer, ">", "", out strCustomer))
        {
          strCustomer = strCustomer.Replace("&nbsp;", ";");
          strCustomer = FFHelper.ClearHTML(strCustomer);
          string[] sps = strCustomer.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
          if (sps.Length > 0)
            data.CustomerData.CustomerTel = sps[0];
          if (sps.Length > 1)
            data.CustomerData.Customer = sps[1];
        }
      }

      if (context.IsBrowser)
      {
        //房屋年代
        string strHouseAge = string.Empty;
        if (FFHelper.TrySubString1(strBase, "龄：", "</p>", out strHouseAge))
        {
          data.HouseAge = PerDataExtracter.ParseHouseYear(strHouseAge);
        }

        //房屋朝向
        string strHouseOri = string.Empty;
        if (FFHelper.TrySubString1(context.Html, "朝向：", "</p>", out strHouseOri))
        {
          data.HouseOri = FFHelper.ClearHTML(strHouseOri);
        }
        //房屋装修
        string strFitment = string.Empty;
        if (FFHelper.TrySubString1(context.Html, "装修：", "</p>", out strFitment))
        {
          data.FitmentType = FFHelper.ClearHTML(strFitment);
        }

        //房子描述
        HtmlElement remarkCont = null;
        if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CssIdContain, "div", "qhd1", ref remarkCont))
        {
          data.Content = remarkCont.HTML;
        }

        //房子图片
        HtmlElement photoMain = null;
        // Photos are the img elements under the div whose id contains "fwzp_imgs". Each is added
        // as PerDataExtracter parses it.
        if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CssIdContain, "div", "fwzp_imgs", ref photoMain))
        {
          foreach (HtmlElement node in photoMain.GetElementsByTagName("img"))
          {
            HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(node);
            data.AddPictureByHouseImage(image);
          }
        }
      }
    }
  }
}
