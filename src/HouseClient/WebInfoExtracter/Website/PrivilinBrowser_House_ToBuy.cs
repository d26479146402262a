/*
 * Fills a HouseData from a wanted-to-buy listing by slicing the whole page HTML with label and
 * marker pairs. Each field is written only when its markers are found, and no step depends on
 * IsBrowser. Price and layout go through PerDataExtracter, while address, area and contact fields
 * are set directly.
 */
namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 求购信息
    /// </summary>
    public class PrivilinBrowser_House_ToBuy
    {
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            string h = context.Html;
            string tmp = string.Empty;
            if (FFHelper.TrySubString1(h, "求购区域：", "[", out tmp))
            {
                tmp = FFHelper.ClearHTML(tmp);
                data.Address = tmp; //地址
            }

            string tmp1 = string.Empty;
            // The price is narrowed three times: from the label to '万', then to a span, then to
            // the text between '>' and '<'. Only the span's inner text reaches TryParsePrice.
            if (FFHelper.TrySubString1(h, "期望总价：","万", out tmp1))
            {
                if (FFHelper.TrySubString1(tmp1, "span", "span", out tmp1))
                {
                    if (FFHelper.TrySubString1(tmp1, ">", "<", out tmp1))
                    {
                        PerDataExtracter.TryParsePrice(tmp1, ref data); //总价
                    }
                }
            }

            string tmp2 = string.Empty;
            if (FFHelper.TrySubString1(h, "期望面积：", "平米", out tmp2))
            {
                // The number that SubLastDoubleFromString takes from the slice is cast to float.
                data.BuildArea = (float)FFHelper.SubLastDoubleFromString(tmp2); //面积
            }

            string tmp3 = string.Empty;
            if (FFHelper.TrySubString1(h, "期望户型：", "</dd>", out tmp3))
            {
                if (FFHelper.TrySubString1(tmp3, ">", "", out tmp3))
                {
                    PerDataExtracter.TryParseHouseType2(tmp3, ref data);
                }
            }

            string tmp4 = string.Empty;
            // Phone and customer name are each cut from their class attribute to the next '</',
            // then from '>' onward, and finally cleaned.
            if (FFHelper.TrySubString1(h, "\"tel\"", "</", out tmp4))
            {
                if (FFHelper.TrySubString1(tmp4, ">", "", out tmp4))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(tmp4); //经纪人电话
                }
            }

            string tmp5 = string.Empty;
            if (FFHelper.TrySubString1(h, "\"font14 gray6 master\"", "</", out tmp5))
            {
                if (FFHelper.TrySubString1(tmp5, ">", "", out tmp5))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(tmp5); //经纪人
                }
            }
        }
    }
}
