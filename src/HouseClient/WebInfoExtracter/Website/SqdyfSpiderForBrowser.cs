/*
 * Extracts one Sqdyf detail page into a HouseData. The browser entry points wrap the WebBrowser in
 * a gb2312 CollectContext and call the static GetData with this object. GetData sets rent or sale
 * from the URL and takes the title from the page title. It then cuts the block from → 基本信息 to 敬告用户
 * and reads most fields from that block by label. Fitment, facilities and remarks are read only
 * when context.IsBrowser is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Openlab.Utils.Html;
using Openlab.Utils;

namespace HouseClient.WebInfoExtracter.Website
{
    public class SqdyfSpiderForBrowser : HouseData
    {
        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            this.GetData(browser);
        }

        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            this.GetData(browser);
        }

        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser,Encoding.GetEncoding("gb2312"));

            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // URLs containing chuzu are rentals and all other URLs are sales. The price labels
            // below do not change this type.
            if (context.PageUrl.Contains("chuzu"))
            {
                data.DataType = HouseDataType.出租;
            }
            else
            {
                data.DataType = HouseDataType.出售;
            }

            string s2 = string.Empty;
            // The title is the page title up to the -商丘 suffix.
            if (FFHelper.TrySubString1(context.Html, "<title>", "-商丘", out s2))
            {
                data.Title = s2;
            }

            string mi = string.Empty;
            FFHelper.TrySubString1(context.Html, "→ 基本信息", "敬告用户", out mi);
            string Moneycell = string.Empty;

            //售价：148 万
            if (FFHelper.TrySubString1(mi, "价格：", "万", out Moneycell))
            {
                PerDataExtracter.TryParsePrice(Moneycell, ref data);
            }
            //租金：2800 元
            if (FFHelper.TrySubString1(mi, "金：", "元", out Moneycell))
            {
                PerDataExtracter.TryParsePrice(Moneycell, ref data);
            }

            string Mianji = string.Empty;
            if (FFHelper.TrySubString1(mi, "面积：", "平", out Mianji))
            {
                PerDataExtracter.TryParseBuildArea(Mianji, ref data);
            }

            string HHType = string.Empty;
            if (FFHelper.TrySubString1(mi, "户型：", 5, "</td>", out HHType))
            {
                PerDataExtracter.TryParseHouseType2(HHType, ref data);
            }
            string floor = string.Empty;
            // The 层： label only decides whether the floors are parsed. The floors themselves are
            // read from the first 共…层 and 在…层 spans in the block, so 在7层共11层 gives ProFloor 7 and
            // FloorNum 11. A value that fails int.TryParse is stored as 0.
            if (FFHelper.TrySubString1(mi, "层：", 5, "</td>", out floor))
            {
                if (FFHelper.TrySubString1(mi, "共", "层", out floor))
                {
                    int i = 0;
                    int.TryParse(floor, out i);
                    data.HouseFloor.FloorNum = i;
                }
                if (FFHelper.TrySubString1(mi, "在", "层", out floor))
                {
                    int i = 0;
                    int.TryParse(floor, out i);
                    data.HouseFloor.ProFloor = i;
                }
            }

            string diz = string.Empty;
            // The address cell is split at its first -. The part before it goes to Wymc and the
            // part after it goes to Address.
            if (FFHelper.TrySubString1(mi, "地址：", 5, "</td>", out diz))
            {
                diz = FFHelper.ClearHTML(diz);
                string fs = string.Empty;
                if (FFHelper.TrySubString1(diz, "", "-", out fs))
                {
                    data.Wymc = fs;
                }
                if (FFHelper.TrySubString1(diz, "-", "", out fs))
                {
                    data.Address = fs;
                }
            }

            string name = string.Empty;
            if (FFHelper.TrySubString1(mi, "人：", 5, "</td>", out name))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(name);
            }

            string phone = string.Empty;
            if (FFHelper.TrySubString1(mi, "电话：", 5, "</td>", out phone))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(phone);
            }

            if (context.IsBrowser)
            {
                string Fitment = string.Empty;
                if (FFHelper.TrySubString1(mi, "装修程度：", 5, "</td>", out Fitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(Fitment);
                }

                string Houseori = string.Empty;
                if (FFHelper.TrySubString1(mi, "层：", 5, "</td>", out Houseori))
                {
                    if (FFHelper.TrySubString1(mi, "朝向", "", out Houseori))
                    {
                        data.HouseOri = data.HouseOri;
                    }
                }

                string houseSheShi = string.Empty;
                // The facility and equipment lists are both searched in the whole page and
                // appended to the same list, split on commas.
                if (FFHelper.TrySubString1(context.Html, "基础设施：", 5, "</td>", out houseSheShi))
                {
                    houseSheShi = FFHelper.ClearHTML(houseSheShi);
                    data.RentData.HouseHave.AddRange(houseSheShi.Split(','));
                }
                if (FFHelper.TrySubString1(context.Html, "设备情况：", 5, "</td>", out houseSheShi))
                {
                    houseSheShi = FFHelper.ClearHTML(houseSheShi);
                    data.RentData.HouseHave.AddRange(houseSheShi.Split(','));
                }

                string miao = null;
                // The remarks are stored as found, without clearing their HTML.
                if (FFHelper.TrySubString1(mi, "详细备注：", 5, "</td>", out miao))
                {
                    data.Content = miao;
                }
            }
        }
    }
}
