/*
 * Routes an office listing to one of the office template parsers. GetData sets DataType from
 * SpiderType, sets SubType to House_Rent_Office in both branches and copies RentType from the
 * browser context. It then picks a template by DataTemplateNO, and that template fills the same
 * HouseData.
 */
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.Website
{
    public class PrivilinBrowser_Offic
    {
        public static void GetData(CollectContext context,PrivilinBrowserContext browserContext, ref HouseData houseData)
        {
            // A SpiderType other than Rent or Sell matches no case, so houseData is left
            // untouched.
            switch (browserContext.SpiderType)
            {
                case SpiderType.Rent:
                    houseData.SubType = HouseDataSubType.House_Rent_Office;
                    houseData.DataType = HouseDataType.Rent;
                    houseData.RentData.RentType = browserContext.RentType;
                    // Under Rent, templates 1 to 4 are handled, and any other number falls to
                    // default and parses nothing.
                    switch (browserContext.DataTemplateNO)
                    {
                        case 1:
                            PrivilinBrowser_Office_Template1.GetDetailResult(context, ref houseData);
                            break;
                        case 2:
                            PrivilinBrowser_Office_Template2.GetDetailResult(context, ref houseData);
                            break;
                        case 3:
                            PrivilinBrowser_Office_Template3.GetDetailResult(context, ref houseData);
                            break;
                        case 4:
                            PrivilinBrowser_Office_Template4.GetDetailResult(context, ref houseData);
                            break;
                        default:
                            break;
                    }
                    break;
                case SpiderType.Sell:
                    houseData.SubType = HouseDataSubType.House_Rent_Office;
                    houseData.DataType = HouseDataType.Sell;
                    houseData.RentData.RentType = browserContext.RentType;
                    // Sell has no case for template 3, so a page numbered 3, or any unlisted
                    // number, gets its type fields set but no detail parsing.
                    switch (browserContext.DataTemplateNO)
                    {
                        case 1:
                            PrivilinBrowser_Office_Template1.GetDetailResult(context, ref houseData);
                            break;
                        case 2:
                            PrivilinBrowser_Office_Template2.GetDetailResult(context, ref houseData);
                            break;
                        case 4:
                            PrivilinBrowser_Office_Template4.GetDetailResult(context, ref houseData);
                            break;
                        default:
                            break;
                    }
                    break;
            }
        }
    }
}
