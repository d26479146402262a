/*
 * Routes a shop listing to a shop template parser. GetData sets SubType to House_Rent_Shop, sets
 * DataType from SpiderType and copies RentType, then chooses the template by DataTemplateNO.
 * Because these fields are set before the template runs, a template can still override them, as
 * Template4 does for villas.
 */
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.Website
{
    public class PrivilinBrowser_Shop
    {
        public static void GetData(CollectContext context,PrivilinBrowserContext browserContext, ref HouseData houseData)
        {
            switch (browserContext.SpiderType)
            {
                case SpiderType.Rent:
                    houseData.SubType = HouseDataSubType.House_Rent_Shop;
                    houseData.DataType = HouseDataType.Rent;
                    houseData.RentData.RentType = browserContext.RentType;

                    switch (browserContext.DataTemplateNO)
                    {
                        case 1:
                            PrivilinBrowser_Shop_Template1.GetDetailResult(context, ref houseData);
                            break;
                        case 2:
                        // Rent pages numbered 2 and 3 share Template2.
                        case 3:
                            PrivilinBrowser_Shop_Template2.GetDetailResult(context, ref houseData);
                            break;
                        case 4:
                            PrivilinBrowser_Shop_Template4.GetDetailResult(context, ref houseData);
                            break;
                        default:
                            break;
                    }
                    break;
                case SpiderType.Sell:
                    houseData.SubType = HouseDataSubType.House_Rent_Shop;
                    houseData.DataType = HouseDataType.Sell;
                    houseData.RentData.RentType = browserContext.RentType;
                    // Under Sell, template 3 and other unlisted numbers reach default, so only the
                    // type fields above are set.
                    switch (browserContext.DataTemplateNO)
                    {
                        case 1:
                            PrivilinBrowser_Shop_Template1.GetDetailResult(context, ref houseData);
                            break;
                        case 2:
                            PrivilinBrowser_Shop_Template2.GetDetailResult(context, ref houseData);
                            break;
                        case 4:
                            PrivilinBrowser_Shop_Template4.GetDetailResult(context, ref houseData);
                            break;
                        default:
                            break;
                    }
                    break;
                // Other SpiderType values leave houseData unchanged.
                default:
                    break;
            }
        }
    }
}
