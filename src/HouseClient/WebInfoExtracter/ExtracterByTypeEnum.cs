/*
 * Chooses whether personal listings are collected by area or by keyword.
 */
namespace HouseClient.WebInfoExtracter
{
    /// <summary>个人房源按区域还是按关键字采集。</summary>
    public enum ExtracterByTypeEnum
    {
        区域,
        关键字
    }
}
