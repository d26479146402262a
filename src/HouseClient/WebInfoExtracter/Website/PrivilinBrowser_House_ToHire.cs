/*
 * Fills a HouseData from a wanted-to-rent listing using label markers on the whole page HTML. It
 * reads address, rent, area, phone and customer name, writing each only when its markers are
 * found. The class has no access modifier, so it is internal to its assembly.
 */
namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 求租信息
    /// </summary>
    class PrivilinBrowser_House_ToHire
    {
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            string h = context.Html;
            string tmp = string.Empty;
            if (FFHelper.TrySubString1(h, "求租地点：", "</dd>", out tmp))
            {
                tmp = FFHelper.ClearHTML(tmp);
                data.Address = tmp; //地址
            }

            string tmp1 = string.Empty;
            // Rent is cut up to '元' rather than '万', and it goes through the same TryParsePrice
            // used for sale prices.
            if (FFHelper.TrySubString1(h, "期望租金：", "元", out tmp1))
            {
                PerDataExtracter.TryParsePrice(tmp1, ref data); //总价
            }

            string tmp2 = string.Empty;
            if(FFHelper.TrySubString1(h,"积：","平米",out tmp2))
            {
                data.BuildArea = (float)FFHelper.SubLastDoubleFromString(tmp2); //面积
            }

            string tmp3 = string.Empty;
            if (FFHelper.TrySubString1(h, "\"tel\"", "</span>", out tmp3))
            {
                if (FFHelper.TrySubString1(tmp3, ">", "", out tmp3))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(tmp3); //经纪人电话
                }
            }

            string tmp4 = string.Empty;
            // The name slice ends at the first '<' after the class, whereas the buy template stops
            // at '</'.
            if (FFHelper.TrySubString1(h, "\"font14 gray6 master\"", "<", out tmp4))
            {
                if (FFHelper.TrySubString1(tmp4, ">", "", out tmp4))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(tmp4); //经纪人
                }
            }
        }
    }
}
