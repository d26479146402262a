/*
 * Routes one scraped detail page to the parser that fills its HouseData record. GetData reads the
 * spider type and template number from the browser context. For rent and sale listings it presets
 * the record's sub type and data type, and for rentals its rent type, then hands the page context
 * and the record to a single template parser. The record is passed by ref, so the chosen parser
 * writes into the caller's variable.
 */
using Openlab.Utils.Html;
using System.Windows.Forms;
using HouseClient.WebInfoExtracter.Website;

namespace HouseClient.WebInfoExtracter.Website
{
    class PrivilinBrowser_House
    {
        /// <summary>
        /// ToBuy and ToHire go straight to their parsers without these presets, so SubType and
        /// DataType keep whatever the caller had set.
        /// </summary>
        public static void GetData(CollectContext context,PrivilinBrowserContext browserContext, ref HouseData houseData)
        {
            switch (browserContext.SpiderType)
            {
                case SpiderType.Rent://租赁
                    houseData.SubType=HouseDataSubType.Common;
                    houseData.DataType = HouseDataType.Rent;
                    houseData.RentData.RentType = browserContext.RentType;
                    // A DataTemplateNO outside 1 to 4 matches no case, so the record leaves with
                    // only the presets above and no page fields.
                    switch (browserContext.DataTemplateNO)
                    {
                        case 1:
                            PrivilinBrowser_House_Rent_Template1.GetDetailResult(context, ref houseData);
                            break;
                        case 2:
                            PrivilinBrowser_House_Rent_Template2.GetDetailResult(context, ref houseData);
                            break;
                        case 3:
                            PrivilinBrowser_House_Rent_Template3.GetDetailResult(context, ref houseData);
                            break;
                        case 4:
                            PrivilinBrowser_House_Rent_Template4.GetDetailResult(context, ref houseData);
                            break;
                    }
                    break;
                case SpiderType.Sell://二手房出售
                    // Common is only the default: Sell template 4 raises it to Villa when the
                    // page's property type says so, which is why this preset runs before the call.
                    houseData.SubType = HouseDataSubType.Common;
                    houseData.DataType = HouseDataType.Sell;
                    switch (browserContext.DataTemplateNO)
                    {
                        case 1:
                           PrivilinBrowser_House_Sell_Template1.GetDetailResult(context, ref houseData);
                            break;
                        case 2:
                            PrivilinBrowser_House_Sell_Template2.GetDetailResult(context, ref houseData);
                            break;
                        case 3:
                            PrivilinBrowser_House_Sell_Template3.GetDetailResult(context, ref houseData);
                            break;
                        case 4:
                            PrivilinBrowser_House_Sell_Template4.GetDetailResult(context, ref houseData);
                            break;
                    }
                    break;
                case SpiderType.ToBuy://求购
                    PrivilinBrowser_House_ToBuy.GetDetailResult(context,ref houseData);
                    break;
                case SpiderType.ToHire://求租
                    PrivilinBrowser_House_ToHire.GetDetailResult(context, ref houseData);
                    break;
            }
        }

    }
}
