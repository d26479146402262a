namespace HouseClient
{
    /// <summary>
    /// 内网抓取：小马中介的房源明细页（按 CaptureReader 的标签读法）
    /// </summary>
    public class H0579Capture : CaptureReader
    {
    }
}
