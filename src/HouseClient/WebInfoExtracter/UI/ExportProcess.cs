/*
 * Tracks export progress for one information type: the houses to write and how many have been
 * written so far.
 */
using System.Collections.Generic;

namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 导出中一种信息类型的进度：要导出的房源和已写出的条数。
    /// </summary>
    public class ExportProcess
    {
        public List<RemindHouseInfo> RemindHouseInfoList = new List<RemindHouseInfo>();
        public int OverCount;
    }
}
