/*
 * Describes one queued task: which site account acts on which listing, with what action and when.
 * The queue fills IsEnd, IsSuccess, Message and RefId once it has run.
 */
using System;

namespace HouseClient
{
    /// <summary>
    /// 队列中的一项：某账号对某房源的一次发布、刷新或删除，及其计划时间与结果。
    /// </summary>
    public class HouseTaskInfo
    {
        public SiteUserInfo User { get; set; }

        public HouseData Data { get; set; }

        public PostAction Action { get; set; }

        /// <summary>计划执行时间；未到时等待。</summary>
        public DateTime RunTime { get; set; }

        /// <summary>加入队列时是否带计划时间（laster.dml 按此记录时刻）。</summary>
        public bool IsPlanned { get; set; }

        public bool IsEnd { get; set; }

        public bool IsSuccess { get; set; }

        /// <summary>成功时为房源地址，失败时为原因。</summary>
        public string Message { get; set; }

        /// <summary>站点上的房源编号。</summary>
        public string RefId { get; set; }
    }
}
