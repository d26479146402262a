/*
 * Fills a HouseData for a second-hand home listing: it sets the 二手房 subtype and a rent or sale
 * data type, then parses with the shared template when the template number allows.
 */
using HouseClient.WebInfoExtracter.Website;

namespace HouseClient
{
    public class XhjBrowser_House
    {
        public static void GetData(WebInfoExtracter.CollectContext context, XhjBrowserContext browserContext, ref HouseData houseData)
        {
            switch (browserContext.SpiderType)
            {
                case WebInfoExtracter.SpiderType.Rent:
                    houseData.SubType = HouseDataSubType.二手房;
                    houseData.DataType = HouseDataType.出租;
                    // Only template number 0 runs the parser. The context built by
                    // TryAdapterBrowserContext leaves DataTemplateNO at 0; any other value leaves
                    // only the subtype and data type set.
                    switch (browserContext.DataTemplateNO)
                    {
                        case 0:
                            XhjBrowser_House_Rent_Template1.SetData(context, ref houseData);
                            break;
                    }
                    break;
                case WebInfoExtracter.SpiderType.Sell:
                    houseData.SubType = HouseDataSubType.二手房;
                    houseData.DataType = HouseDataType.出售;
                    switch (browserContext.DataTemplateNO)
                    {
                        case 0:
                            XhjBrowser_House_Rent_Template1.SetData(context, ref houseData);
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
