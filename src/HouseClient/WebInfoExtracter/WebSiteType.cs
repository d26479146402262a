/*
 * Two list kinds, sell and rent, each with an alias that shares its value.
 */
namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 采集网站的列表种类：出售（二手房）或出租。
    /// </summary>
    public enum WebSiteType
    {
        SellSite,
        ZFSell = SellSite,
        RentSite,
        Rent = RentSite
    }
}
