namespace HouseClient
{
    /// <summary>
    /// 内网抓取：常州常居地产、嘉佳房产的房源明细页（按 CaptureReader 的标签读法）
    /// </summary>
    public class TorrorixCapture : CaptureReader
    {
    }
}
