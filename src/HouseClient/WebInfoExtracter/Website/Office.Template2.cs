/*
 * Reads an office detail page by handing the context and data straight to
 * PrivilinBrowser_Shop_Template2.GetDetailResult, so that method's extraction rules apply
 * unchanged.
 */
using HouseClient;
using Openlab.Utils.Html;
using System.Drawing.Imaging;
using HouseClient.WebInfoExtracter;

namespace HouseClient.WebInfoExtracter.Website
{
    public class PrivilinBrowser_Office_Template2
    {
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            PrivilinBrowser_Shop_Template2.GetDetailResult(context, ref data);
        }
    }
}
