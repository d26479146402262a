/*
 * Holds the subtype, spider type and template number chosen for one page; DataType is derived from
 * SpiderType.
 */
namespace HouseClient
{
    public class XhjBrowserContext
    {
        public HouseClient.WebInfoExtracter.SpiderType SpiderType;
        public HouseDataSubType SubType;
        public RentType RentType;
        public HouseDataType DataType
        {
            get
            {
                // Rent maps to 出租; every other spider type maps to 出售.
                if (SpiderType == WebInfoExtracter.SpiderType.Rent)
                {
                    return HouseDataType.出租;
                }
                else
                {
                    return HouseDataType.出售;
                }
            }
        }
        public int DataTemplateNO;
    }
}
