/*
 * Numbers the twelve dash-separated slots of the search query string, from the information type at
 * 0 to the keyword at 11.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    /// <summary>
    /// 查询条件在网址 s=i0-i1-…-i11 中的位置（值即位置，不能改动顺序）。
    /// </summary>
    public enum SearchPageIndexEnum
    {
        SpiderType = 0,
        Wymc = 1,
        PriceOfSell = 2,
        PriceOfRent = 3,
        Area = 4,
        UseType = 5,
        HouseType = 6,
        Floor = 7,
        FitmentType = 8,
        Website = 9,
        DataYear = 10,
        Keyword = 11
    }
}
