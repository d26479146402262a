namespace HouseClient.WorkerRemind
{
    /// <summary>
    /// 一次工作提醒：到时未办的求租客户联系数、出售客户跟进数
    /// </summary>
    public class WorkerRemindItem
    {
        /// <summary>要联系的求租客户数</summary>
        public int ContactCount { get; set; }

        /// <summary>要跟进的出售客户数</summary>
        public int FollowUpCount { get; set; }
    }
}
