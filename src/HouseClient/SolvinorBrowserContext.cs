/*
 * Holds one crawl's settings (listing kind, sub-site, rent type, template number) as public
 * fields, and derives the kind of data returned from the listing kind.
 */
using HouseClient.WebInfoExtracter;

namespace HouseClient
{
    public class SolvinorBrowserContext
    {
        // 信息类型：NULL：无，Sell：出售，Rent：出租
        public SpiderType SpiderType;

        // 子站点类型
        public HouseDataSubType SubType;

        // 出租类型（整租or合租）
        public RentType RentType;

        // 使用的模板号
        public int DataTemplateNO;

        // 返回数据类型
        public HouseDataType DataType
        {
            get
            {
                // Only Sell maps to Sell; every other value, NULL included, falls through to Rent.
                if (this.SpiderType == SpiderType.Sell)
                {
                    return HouseDataType.Sell;
                }
                else return HouseDataType.Rent;
            }
        }
    }
}
