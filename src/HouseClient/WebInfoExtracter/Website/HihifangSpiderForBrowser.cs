/*
 * Pulls one listing's details from a detail page of another site into a HouseData through the
 * static GetData. A page without a body tag is treated as one that only points elsewhere. Its
 * 'url=' target is downloaded, and both Html and HtmlDocument in the context are replaced before
 * anything else is read. Most fields come from the slice between the house_info and de_pople
 * markers, and contacts come from the block after de_pople. Rent versus sale is decided by which
 * price label appears.
 */
using HouseClient;
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using HtmlElement = Openlab.Utils.Html.HtmlElement;
namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 
    /// 嗨房网
    /// </summary>   
    public class HihifangSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sell and rent requests share one path; the listing type is set later from the price
        /// label found.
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
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }


        public static void GetData(CollectContext context, HouseData data)
        {
            // Later cuts read context.Html and the image lookup reads context.HtmlDocument, so
            // both are rebuilt from the downloaded page, which is decoded with the context's
            // encoding.
            if (!context.Html.ContainsString("<body"))    //为了再次获取网页,重新构建context.HtmlDocument
            {
                string htmlUrl = string.Empty;
                context.Html.TrySubString1("url=", "\"", out htmlUrl);
                HousePostData housePostData = new HousePostData(context.Encoding, new HttpClient());
                context.Html = housePostData.DownloadString(htmlUrl);
                context.HtmlDocument = Openlab.Utils.Html.HtmlDocument.Create(context.Html);
            }

            string titleString = string.Empty;
            // The title is the text after '<h1>' inside the block that starts at the pLR10 marker
            // and ends at the closing h1.
            if (context.Html.TrySubString1("\"pLR10\"", "</h1>", out titleString))
            {
                if (titleString.TrySubString1("<h1>", "", out titleString))
                {
                    data.Title = titleString.ClearHTML();
                }
            }


            string infoString = string.Empty;
            if (!context.Html.TrySubString1("\"house_info\"", "\"de_pople\"", out infoString))
            {
            }

            //价格
            string priceString = string.Empty;
            // The rent label is checked first and the sale label only when no rent price exists,
            // so a page with both counts as rental.
            if (infoString.TrySubString1("租金：", "元", out priceString))
            {
                data.DataType = HouseDataType.RentData;
                PerDataExtracter.TryParsePrice(priceString, ref data);
            }
            else if (infoString.TrySubString1("售价：", "万", out priceString))
            {
                data.DataType = HouseDataType.SellData;
                PerDataExtracter.TryParsePrice(priceString, ref data);
            }

            //面积
            string buildAreaString = string.Empty;
            // The area is the last decimal number found before '平米'.
            if (infoString.TrySubString1("面积：", "平米", out buildAreaString))
            {
                data.BuildArea = buildAreaString.SubLastFloatFromString();
            }

            //户型
            string houseType1String = string.Empty;
            if (infoString.TrySubString1("户型：", 5, "</td>", out houseType1String))
            {
                PerDataExtracter.TryParseHouseType1(houseType1String, ref data);
            }

            //楼层
            string floorString = string.Empty;
            if (infoString.TrySubString1("楼层：", 5, "</td>", out floorString))
            {
                PerDataExtracter.TryParseHouseFloor(floorString, ref data);
            }

            
            //地址、小区、板块
            string lianxifangshiString = string.Empty;
            string[] districtAndOthers;

            // The region cell joins several parts with non-breaking spaces; turning them into '-'
            // lets Split separate them. 'A-B-C' sets Wymc to A and CommName to B, and any third
            // part is ignored here.
            if (infoString.TrySubString1("区域：", 5, "</td>", out lianxifangshiString))
            {
                lianxifangshiString = lianxifangshiString.Replace("&nbsp;", "-").ClearHTML();      //洛江区-万达花园-员江中路曼岛半山      

                // RemoveEmptyEntries drops the empty pieces left by consecutive '-' characters, so
                // the length checks count only real parts.
                districtAndOthers = lianxifangshiString.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                if (districtAndOthers.Length > 0)
                {
                    data.Wymc = districtAndOthers[0];  //区
                }

                if (districtAndOthers.Length > 1)
                {
                    data.CommName = districtAndOthers[1];  //小区名称

                }
            }
            if (infoString.TrySubString1("小区：", 5, "</td>", out lianxifangshiString))
            {
                lianxifangshiString = lianxifangshiString.ClearHTML();          
                data.AreaName = lianxifangshiString;                            //板块
            }

            if (infoString.TrySubString1("地址：", 5, "</td>", out lianxifangshiString))
            {
                // The map link text is stripped along with the markup.
                lianxifangshiString = lianxifangshiString.ClearHtmlAndStrings(new string[] { "(地图)" });
                data.Address = lianxifangshiString;
            }


            //联系人信息
            string customerDataString = string.Empty;
            // The name and the telephone are cut separately from the same contact block, which
            // runs from de_pople to the next clearfix class.
            if (context.Html.TrySubString1("\"de_pople\"", "\"clearfix", out customerDataString))
            {
                string customerString = string.Empty;
                if (customerDataString.TrySubString1("姓名：", "</li>", out customerString))
                {
                    data.CustomerData.Customer = customerString.ClearHTML();
                }
            }

            //客户电话
            if (context.Html.TrySubString1("\"de_pople\"", "\"clearfix", out customerDataString))
            {
                string customerString = string.Empty;
                if (customerDataString.TrySubString1("电话：", "</li>", out customerString))
                {
                    data.CustomerData.CustomerTel = customerString.ClearHTML();
                }
            }


            if (context.IsBrowser)
            {
                //装修类型
                string fitmentTypeString = string.Empty;
                // Two fitment labels are tried; when both exist, the later one's value is kept.
                if (infoString.TrySubString1("装修情况：", "</li>", out fitmentTypeString))
                {
                    data.FitmentType = fitmentTypeString.ClearHTML();
                }

                if (infoString.TrySubString1("装修程度：", "</li>", out fitmentTypeString))
                {
                    data.FitmentType = fitmentTypeString.ClearHTML();
                }


                //朝向
                string oriString = string.Empty;
                if (infoString.TrySubString1("朝向：", "</li>", out oriString))
                {
                    data.HouseOri = oriString.ClearHTML();
                }

                //房屋配套设施
                string configString = string.Empty;
                if (context.Html.TrySubString1("配套设施：", "</li>", out configString))
                {

                    // Facilities are split on single spaces and appended to the rent data's list,
                    // whatever the listing type.
                    data.RentData.HouseHave.AddRange(configString.Split(' '));
                }

                //详细描述
                string desString=string.Empty;
                // The description is the text after the conbox imageauto class up to the next tag,
                // within the block between the green-round-menu and hxt markers.
                if (context.Html.TrySubString1("\"green-round-menu\"", "\"hxt\"", out desString))
                {
                    if (desString.TrySubString2("conbox imageauto\">", "<", out desString))
                        data.Content = desString;
                }

                 

                //房屋图片1.2
                HtmlElement element = context.HtmlDocument.GetElementById("hxt");
                // Images come from the div with class conbox. It is looked for under the hxt
                // element when that exists and in the whole document otherwise, and the same
                // variable receives the div that is found.
                if (OpenlabHtmlHelper.TryGetHtmlElement(element ?? context.HtmlDocument, TryGetHEByTagEnum.AttrCssClass, "div", "conbox", ref element))
                {
                    foreach (HtmlElement item in element.GetElementsByTagName("img"))
                    {

                        HouseImage housePicture = new HouseImage();
                        // Image sources are resolved against the page URL, so relative paths
                        // become absolute.
                        housePicture.Image = item.GetAttributeString("src", "").GetAbsoluteUrl(context.PageUrl);
                        data.AddPictureByHouseImage(housePicture);
                    }
                }
            
            }

        }
    }
}
