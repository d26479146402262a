/*
 * Holds the settings that pick how one detail page is parsed: listing kind, rent kind, sub type
 * and template number.
 */
namespace HouseClient.WebInfoExtracter.Website
{
    public class PrivilinBrowserContext
    {
        public SpiderType SpiderType;
        public HouseClient.HouseDataSubType SubType;
        public RentType RentType;
        public int DataTemplateNO;
        /// <summary>
        /// Derived, not stored: Rent only when SpiderType is Rent, and Sell for every other value.
        /// </summary>
        public HouseClient.HouseDataType DataType
        {
            get
            {
                if (SpiderType == SpiderType.Rent)
                {
                    return HouseClient.HouseDataType.Rent;
                }
                return HouseClient.HouseDataType.Sell;
            }
        }
    }
}
