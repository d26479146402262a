namespace HouseClient
{
    /// <summary>
    /// 内网抓取：河北正大房产、河北瑞友房产、红旗店的房源明细页（按 CaptureReader 的标签读法）
    /// </summary>
    public class ZdCapture : CaptureReader
    {
    }
}
