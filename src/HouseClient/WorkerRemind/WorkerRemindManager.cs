/*
 * Stores reminders in the [WorkerRemind] table through DbHelper and runs a thread-pool Timer that
 * calls Check every CheckInterval. Check counts overdue unfinished reminders through GetRemind and
 * GetList. It raises WorkerRemindHandler when the counts differ from the last notice, or when
 * RepeatInterval has passed since that notice. The shared state is the timer, guarded by _lock,
 * plus a re-entrancy flag and the last notice, which are kept between checks. Init stops any
 * earlier timer and clears the last notice, so calling it again restarts the cycle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace HouseClient.WorkerRemind
{
    /// <summary>
    /// 工作提醒到时的通知
    /// </summary>
    public delegate void WorkerRemindHandler(WorkerRemindItem item);

    /// <summary>
    /// 工作提醒：提醒存于用户的本地库（表 [WorkerRemind]）；Init 后每分钟查一次到时未办的提醒，
    /// 有时调 WorkerRemindHandler。数目不变时 30 分钟内不重复通知。
    /// </summary>
    public static class WorkerRemindManager
    {
        /// <summary>有到时的提醒时调用（主窗体弹出提醒窗口）</summary>
        public static WorkerRemindHandler WorkerRemindHandler;

        /// <summary>检查间隔</summary>
        public static TimeSpan CheckInterval = TimeSpan.FromMinutes(1);

        /// <summary>数目不变时再次通知的间隔</summary>
        public static TimeSpan RepeatInterval = TimeSpan.FromMinutes(30);

        private static readonly object _lock = new object();
        private static Timer _timer;
        /// <summary>
        /// Set to 1 while a Check runs. Interlocked sets and clears it, so a timer callback that
        /// overlaps a running check skips instead of running alongside it.
        /// </summary>
        private static int _checking;
        /// <summary>
        /// Counts and time of the last notice. Null means no notice is pending, so the next
        /// non-zero result notifies at once.
        /// </summary>
        private static WorkerRemindItem _lastItem;
        private static DateTime _lastTime;

        /// <summary>
        /// 建表并开始定时检查（DbHelper.Initial 之后调用；再次调用时重新开始）
        /// </summary>
        public static void Init()
        {
            // Stopping first keeps a second Init from leaving the earlier timer running.
            Stop();
            // IF NOT EXISTS leaves an existing table and its rows untouched on later calls.
            DbHelper.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS [WorkerRemind] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [RemindType] INTEGER NOT NULL DEFAULT 0, " +
                "[Customer] TEXT, [Tel] TEXT, [Content] TEXT, [RemindTime] DATETIME, [IsDone] INTEGER NOT NULL DEFAULT 0)");
            lock (_lock)
            {
                _lastItem = null;
                // The first check fires one CheckInterval after Init, not at once. The callback
                // runs on a thread-pool thread, so WorkerRemindHandler is called off the UI
                // thread.
                _timer = new Timer(state => Check(DateTime.Now), null, CheckInterval, CheckInterval);
            }
        }

        /// <summary>
        /// 停止定时检查
        /// </summary>
        public static void Stop()
        {
            lock (_lock)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        /// <summary>
        /// 检查一次：有到时未办的提醒，且数目与上次通知不同或距上次通知已满 RepeatInterval 时通知。返回是否通知了。
        /// </summary>
        public static bool Check(DateTime now)
        {
            // A call made while another check is running returns false at once, without querying.
            if (Interlocked.Exchange(ref _checking, 1) == 1)
            {
                return false;
            }
            try
            {
                WorkerRemindItem item = GetRemind(now);
                if (item.ContactCount + item.FollowUpCount == 0)
                {
                    // Forgetting the last notice means a reminder that later comes due is
                    // announced at once, even if its counts equal an earlier notice.
                    _lastItem = null;
                    return false;
                }
                // Example, with the default 30 minutes: a notice at 10:00 for 2 contacts and 1
                // follow-up suppresses the same counts until 10:30. A change to 3 and 1 at 10:10
                // notifies at once and restarts the 30 minutes from 10:10.
                if (_lastItem != null && _lastItem.ContactCount == item.ContactCount && _lastItem.FollowUpCount == item.FollowUpCount
                    && now - _lastTime < RepeatInterval)
                {
                    return false;
                }
                _lastItem = item;
                _lastTime = now;
                // Copying the delegate to a local means a handler cleared between the test and the
                // call is not called through null.
                WorkerRemindHandler handler = WorkerRemindHandler;
                if (handler != null)
                {
                    handler(item);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Errors from the query or the handler are logged and reported as no notice. If
                // the handler throws, the notice is already recorded, so the same counts wait for
                // RepeatInterval.
                LogManager.Error("WorkerRemindManager.Check", ex);
                return false;
            }
            finally
            {
                Interlocked.Exchange(ref _checking, 0);
            }
        }

        /// <summary>
        /// 到 now 为止未办的提醒，按种类计数
        /// </summary>
        public static WorkerRemindItem GetRemind(DateTime now)
        {
            WorkerRemindItem item = new WorkerRemindItem();
            // Reads only unfinished tasks and counts those whose RemindTime is at or before now.
            // Any type other than Contact is counted as a follow-up.
            foreach (WorkerRemindTask task in GetList(false))
            {
                if (task.RemindTime > now)
                {
                    continue;
                }
                if (task.RemindType == WorkerRemindType.Contact)
                {
                    item.ContactCount++;
                }
                else
                {
                    item.FollowUpCount++;
                }
            }
            return item;
        }

        /// <summary>
        /// 提醒列表（按提醒时间）；includeDone 为 false 时只列未办的
        /// </summary>
        public static List<WorkerRemindTask> GetList(bool includeDone)
        {
            // The WHERE clause is added only when finished tasks are excluded. Rows come back
            // earliest reminder first.
            string sql = "SELECT [Id],[RemindType],[Customer],[Tel],[Content],[RemindTime],[IsDone] FROM [WorkerRemind]" +
                (includeDone ? string.Empty : " WHERE [IsDone]=0") + " ORDER BY [RemindTime]";
            List<WorkerRemindTask> list = new List<WorkerRemindTask>();
            foreach (DataRow row in DbHelper.ExecuteQueryDataSet(sql).Tables[0].Rows)
            {
                WorkerRemindTask task = new WorkerRemindTask();
                task.Id = Convert.ToInt32(row["Id"]);
                task.RemindType = (WorkerRemindType)Convert.ToInt32(row["RemindType"]);
                // The as cast turns a database NULL (DBNull) into null instead of throwing.
                task.Customer = row["Customer"] as string;
                task.Tel = row["Tel"] as string;
                task.Content = row["Content"] as string;
                // Convert.ToDateTime throws on a NULL RemindTime, so every stored row needs one.
                task.RemindTime = Convert.ToDateTime(row["RemindTime"]);
                task.IsDone = Convert.ToInt32(row["IsDone"]) != 0;
                list.Add(task);
            }
            return list;
        }

        /// <summary>
        /// 保存一条提醒（Id 为 0 时新增并回填 Id）
        /// </summary>
        public static void Save(WorkerRemindTask task)
        {
            // An Id of 0 or less inserts and takes the new key from ExecuteInsert. A positive Id
            // updates that row, and an Id that matches no row changes nothing.
            if (task.Id <= 0)
            {
                task.Id = DbHelper.ExecuteInsert("INSERT INTO [WorkerRemind] ([RemindType],[Customer],[Tel],[Content],[RemindTime],[IsDone]) VALUES (@p0,@p1,@p2,@p3,@p4,@p5)",
                    (int)task.RemindType, task.Customer, task.Tel, task.Content, task.RemindTime, task.IsDone ? 1 : 0);
            }
            else
            {
                // Values bind by position to the @p numbers. Here Id is @p0, while the insert
                // starts at @p0 with RemindType.
                DbHelper.ExecuteNonQuery("UPDATE [WorkerRemind] SET [RemindType]=@p1,[Customer]=@p2,[Tel]=@p3,[Content]=@p4,[RemindTime]=@p5,[IsDone]=@p6 WHERE [Id]=@p0",
                    task.Id, (int)task.RemindType, task.Customer, task.Tel, task.Content, task.RemindTime, task.IsDone ? 1 : 0);
            }
        }

        /// <summary>
        /// 删除一条提醒
        /// </summary>
        public static void Delete(int id)
        {
            // Deleting an Id that does not exist affects no rows.
            DbHelper.ExecuteNonQuery("DELETE FROM [WorkerRemind] WHERE [Id]=@p0", id);
        }
    }
}
