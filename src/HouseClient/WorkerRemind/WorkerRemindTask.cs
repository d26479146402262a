/*
 * Defines the two reminder kinds and the record that WorkerRemindManager reads and writes.
 * RemindType is stored as its integer value.
 */
using System;

namespace HouseClient.WorkerRemind
{
    /// <summary>
    /// 工作提醒的种类
    /// </summary>
    public enum WorkerRemindType
    {
        /// <summary>联系求租客户</summary>
        Contact = 0,
        /// <summary>跟进出售客户</summary>
        FollowUp = 1
    }

    /// <summary>
    /// 用户记下的一条工作提醒：何时联系或跟进哪位客户
    /// </summary>
    public class WorkerRemindTask
    {
        /// <summary>
        /// Stays 0 until saved. Save inserts when Id is 0 or less and writes the new key back here.
        /// </summary>
        public int Id;
        public WorkerRemindType RemindType;
        public string Customer;
        public string Tel;
        public string Content;
        public DateTime RemindTime;
        /// <summary>已办完</summary>
        public bool IsDone;
    }
}
