/*
 * Kinds of listing a collector targets. Many names are aliases with the same value as Rent, Sell,
 * ToHire or ToBuy, so collectors can use their own spelling and still compare equal. Person and
 * the values from 11 up are distinct codes.
 */
namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 采集的信息类型。各文件的写法不同，同一类的别名都等于第一个名字（ToString 得第一个名字）。
    /// </summary>
    public enum SpiderType
    {
        /// <summary>出租</summary>
        Rent = 1,
        /// <summary>
        /// These names all have the value 1, so SpiderType.出租 == SpiderType.Rent is true, and two
        /// of them cannot both be case labels in one switch.
        /// </summary>
        出租 = Rent, RentData = Rent, t_Rent = Rent, HouseRent = Rent, 租房 = Rent, 出租二手房 = Rent,
        RentList = Rent, REMIND_RENT = Rent, GetRentInfo = Rent, CzList = Rent, ForLease = Rent,

        /// <summary>出售</summary>
        Sell = 2,
        出售 = Sell, SellData = Sell, 卖 = Sell, t_Sell = Sell, HouseSell = Sell, 二手房出售 = Sell,
        出售二手房 = Sell, SellList = Sell, REMIND_SELL = Sell, GetSaleInfo = Sell, CsList = Sell, Sale = Sell,
        ForSale = Sell,

        /// <summary>求租</summary>
        ToHire = 3,
        求租 = ToHire, HouseToHire = ToHire, WantedLease = ToHire,

        /// <summary>求购</summary>
        ToBuy = 4,
        求购 = ToBuy, HouseToBuy = ToBuy, WantedBuy = ToBuy,

        /// <summary>个人（不分租售的列表）</summary>
        Person = 5,

        // 服务器版个人房源的分类（015 Perhouse 的查询条件用），各自独立
        NewHouseInfo = 11,
        /// <summary>
        /// Unlike the groups above, each of these values is its own code; none is an alias.
        /// </summary>
        SecondhandHouseInfo = 12,
        RentHouseInfo = 13,
        SecondhandCommerceHouseInfo = 14,
        TaoFangRent = 21,
        TaoFangSell = 22,
        FangGouRent = 23,
        FangGouSell = 24
    }
}
