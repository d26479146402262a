/*
 * Fills a HouseData for an office listing: the spider type chooses rent or sale, and in either
 * case the office subtype is set and the shared template parser runs.
 */
using HouseClient.WebInfoExtracter;

namespace HouseClient.WebInfoExtracter.Website
{
    public class XhjBrowser_Offic
    {
        public static void GetData(WebInfoExtracter.CollectContext context, XhjBrowserContext browserContext, ref HouseData houseData)
        {
            switch (browserContext.SpiderType)
            {
                case WebInfoExtracter.SpiderType.Rent:
                    houseData.SubType = HouseDataSubType.写字楼;
                    houseData.DataType = HouseDataType.出租;
                    HouseClient.XhjBrowser_House_Rent_Template1.SetData(context, ref houseData);
                    break;
                case WebInfoExtracter.SpiderType.Sell:
                    houseData.SubType = HouseDataSubType.写字楼;
                    houseData.DataType = HouseDataType.出售;
                    HouseClient.XhjBrowser_House_Rent_Template1.SetData(context, ref houseData);
                    break;
                // Other spider types skip the template, but the description lookup below still
                // runs.
                default:
                    break;
            }

            // This runs after the template, so a house_description div replaces any Content the
            // template set; without that div the template's Content stays.
            Openlab.Utils.Html.HtmlElement info = null;
            if (HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, HouseClient.TryGetHEByTagEnum.ByAttribute1, "div", "house_description", ref info))
            {
                houseData.Content = info.HTML;
            }
        }
    }
}
