namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    /// <summary>
    /// 个人房源查询所在的地区；查询条件只把它存下来。
    /// </summary>
    public class PerRegion
    {
    }
}
