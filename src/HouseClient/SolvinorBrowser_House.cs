/*
 * Routes a listing page to the parser for its kind and template. The spider type fixes SubType and
 * DataType first, then DataTemplateNO chooses which template class fills houseData.
 */
namespace HouseClient
{
    public class SolvinorBrowser_House
    {
        public static void GetData(WebInfoExtracter.CollectContext context, SolvinorBrowserContext browserContext, ref HouseData houseData)
        {
            // Spider types other than Rent and Sell fall through and leave houseData unchanged.
            switch (browserContext.SpiderType)
            {
                case HouseClient.WebInfoExtracter.SpiderType.Rent:
                    houseData.SubType = HouseDataSubType.House;
                    houseData.DataType = HouseDataType.Out;
                    // Template numbers other than 1 and 2 leave houseData with only SubType and
                    // DataType set.
                    switch (browserContext.DataTemplateNO)
                    {
                        case 1:
                            // Rent template 1 is instance-based: it is built around houseData and
                            // the page HTML, and SetData must be called for it to write the
                            // fields. The other templates are single static calls.
                            SolvinorBrowser_House_Rent_Template1 template1 = new SolvinorBrowser_House_Rent_Template1(houseData, context.Html);
                            template1.SetData();
                            break;
                        case 2:
                            SolvinorBrowser_House_Rent_Template2.GetDetailResult(context, ref houseData);
                            break;
                    }
                    break;
                case HouseClient.WebInfoExtracter.SpiderType.Sell:
                    houseData.SubType = HouseDataSubType.House;
                    houseData.DataType = HouseDataType.Sell;
                    switch (browserContext.DataTemplateNO)
                    {
                        case 1:
                            SolvinorBrowser_House_Sell_Template1.GetDetailResult(context, ref houseData);
                            break;
                        case 2:
                            SolvinorBrowser_House_Sell_Template2.GetDetailResult(context, ref houseData);
                            break;
                    } 
                    break;
            }
        }
    }
}
