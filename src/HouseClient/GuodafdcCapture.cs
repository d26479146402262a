namespace HouseClient
{
    /// <summary>
    /// 内网抓取：国大地产的房源明细页（按 CaptureReader 的标签读法）
    /// </summary>
    public class GuodafdcCapture : CaptureReader
    {
    }
}
