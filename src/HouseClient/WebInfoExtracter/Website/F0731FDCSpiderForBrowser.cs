/*
 * Extracts one house listing from a UTF-8 detail page into a HouseData. The sell and rent entry
 * points both wrap the browser in a CollectContext and pass this object to the static GetData,
 * which any caller can use to fill another HouseData. GetData picks rent or sell from the page URL
 * and cuts a base block between the "house-text-cont" and "house-user-cont" markers. It then
 * slices each value between its Chinese label and a closing tag and hands price, area, layout and
 * floor to PerDataExtracter. Detail fields, description and photos are read only when
 * context.IsBrowser is true.
 */
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
  public class F0731fdcSpiderForBrowser : HouseData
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

    /// <summary>
    /// Every field is optional. A missing marker leaves that property as it was, so a partly
    /// changed page gives a partly filled record rather than an error.
    /// </summary>
    public static void GetData(CollectContext context, HouseData data)
    {
      //获取数据类型
      if (FFHelper.ContainsString(context.PageUrl, "rent"))
        data.DataType = HouseDataType.Rent;
      else
        data.DataType = HouseDataType.Sell;
      //               <div class="house-info-top">
      string strTitle = string.Empty;

      // The title is the slice after the "house-info-top" class attribute up to '</div>'. The
      // second slice starts after '>', so the rest of the opening tag is not part of the title.
      if (FFHelper.TrySubString1(context.Html, "\"house-info-top\"", "</div>", out strTitle))
      {
        if (FFHelper.TrySubString3(strTitle, ">", "", out strTitle))
        {
          data.Title = strTitle.Trim();
        }
      }

      //获取房子基础信息
      string strBase = string.Empty;
      // The result is not checked, so the lookups below run on whatever strBase holds after this
      // call.
      FFHelper.TrySubString1(context.Html, "house-text-cont", "house-user-cont", out strBase);

      //价格
      string strPrice = string.Empty;
      // Rent pages label the price 租金 and sale pages 售价. The rent label is tried first, and the
      // sale label only when it is absent, so at most one price is parsed.
      if (FFHelper.TrySubString1(strBase, "租金：", "</span>", out strPrice))
      {
        PerDataExtracter.TryParsePrice(strPrice, ref data);
      }
      else
        if (FFHelper.TrySubString1(strBase, "售价：", "</span>", out strPrice))
      {
        PerDataExtracter.TryParsePrice(strPrice, ref data);
      }

      //面积
      string strArea = string.Empty;
      if (FFHelper.TrySubString1(strBase, "面积：", "</span>", out strArea))
      {
        PerDataExtracter.TryParseBuildArea(strArea, ref data);
      }

      //房型
      string strRoom = string.Empty;
      if (FFHelper.TrySubString1(strBase, "户型：", "</span>", out strRoom))
      {
        PerDataExtracter.TryParseHouseType1(strRoom, ref data);
      }

      //楼层
      string strFloor = string.Empty;
      if (FFHelper.TrySubString1(strBase, "楼层：", "</span>", out strFloor))
      {
        PerDataExtracter.TryParseHouseFloor(strFloor, ref data);
      }

      //房产区域
      string strCommName = string.Empty;
      string strAreaName = string.Empty;
      string strAddress = string.Empty;
      string strHref = string.Empty;

      // Region, estate and address are sliced from the whole page, not strBase, so they do not
      // depend on the base block. 区域 goes to Wymc and 楼盘 goes to AreaName.
      if (FFHelper.TrySubString1(context.Html, "区域：", "</span>", out strHref))
      {
        data.Wymc = FFHelper.ClearHTML(strHref);
      }

      if (FFHelper.TrySubString1(context.Html, "楼盘：", "</span>", out strHref))
      {
        data.AreaName = FFHelper.ClearHTML(strHref);
      }

      if (FFHelper.TrySubString1(context.Html, "地址：", "</span>", out strHref))
      {
        data.Address = FFHelper.ClearHTML(strHref);
      }

      //联系人,电话
      string strPhone = string.Empty;
      // The phone is the text after the first '>' inside the "house-link" element, up to '</dt>',
      // with tags stripped.
      if (FFHelper.TrySubString1(strBase, "\"house-link\"", "</dt>", out strPhone))
      {
        if (FFHelper.TrySubString1(strPhone, ">", "", out strPhone))
        {
          data.CustomerData.CustomerTel = FFHelper.ClearHTML(strPhone);
        }

      }
      string strLx = string.Empty;
      if (FFHelper.TrySubString1(context.Html, "联系人：", "</li>", out strLx))
      {


        data.CustomerData.Customer = FFHelper.ClearHTML(strLx);
      }

      if (context.IsBrowser)
      {
        // Rent type is set on sale pages too: any 整套 in the base block gives Entire, and anything
        // else gives Sublet.
        if (FFHelper.ContainsString(strBase, "整套"))
        {
          data.RentData.RentType = RentType.Entire;
        }
        else
        {
          data.RentData.RentType = RentType.Sublet;
        }
        //       装修情况：精装修
        string strFitment = string.Empty;
        if (FFHelper.TrySubString1(strBase, "装修情况：", "</span>", out strFitment))
        {
          data.FitmentType = FFHelper.ClearHTML(strFitment);
        }

        //房屋朝向:
        string strFitOri = string.Empty;
        if (FFHelper.TrySubString1(strBase, "朝向：", "</span>", out strFitOri))
        {
          data.HouseOri = FFHelper.ClearHTML(strFitOri);
        }
        //建筑年代
        string strHouseAge = string.Empty;
        if (FFHelper.TrySubString1(strBase, "建筑年代：", "</span>", out strHouseAge))
        {
          data.HouseAge = PerDataExtracter.ParseHouseYear(strHouseAge);
        }
        //配置
        string strHouseHave = string.Empty;
        if (FFHelper.TrySubString1(strBase, "配置：", "</li>", out strHouseHave))
        {
          // Split(' ') keeps empty strings, so two adjacent spaces add an empty entry to
          // HouseHave.
          data.RentData.HouseHave.AddRange(strHouseHave.Split(' '));
        }

        //房子描述
        HtmlElement remarkCont = null;
        if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CssClassContain, "div", "remark-cont", ref remarkCont))
        {
          data.Content = remarkCont.HTML;
        }

        //房子图片
        HtmlElement photoMain = null;
        // Images are matched by a class containing "remark-cont remark-img". Each parsed src is
        // made absolute against the page URL before it is added.
        if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CssClassContain, "div", "remark-cont remark-img", ref photoMain))
        {
          List<HtmlElement> nodes = photoMain.GetElementsByTagName("img");
          foreach (HtmlElement node in nodes)
          {
            HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(node);
            image.Image = FFHelper.GetAbsoluteUrl(image.Image, context.PageUrl);
            data.AddPictureByHouseImage(image);
          }
        }
      }
    }
  }
}
