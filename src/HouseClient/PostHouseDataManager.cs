/*
 * Queues post, refresh and delete jobs as one task per account and house, and runs them on a
 * single worker thread started through PostThreadManager. The add methods put each task into both
 * the pending list and the display list under one lock, then record them in LasterPostStatus.
 * Start launches RunProc only when no worker is running and work is pending. The worker repeatedly
 * takes all pending tasks of the first queued account, creates that site's handler, logs in once,
 * then waits for each planned task's time and runs it, blocking on the handler's callback. Each
 * finished task is removed from LasterPostStatus and triggers a status-window refresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace HouseClient
{
    /// <summary>
    /// 发布队列。MainForm 以 AddPostInfo / AddRefreshInfo / AddDeleteInfo 加入（账号 × 房源），Start 后在
    /// 工作线程上按账号逐个处理：建站点发布对象、登录、逐条执行，把结果写入发布记录与 LasterPostStatus。
    /// 加入时即记入 LasterPostStatus，每条结束后删去，因此中途退出后可续发。
    /// </summary>
    public class PostHouseDataManager
    {
        /// <summary>
        /// Shared instance; every piece of queue state below lives on it and is guarded by
        /// _syncRoot.
        /// </summary>
        private static readonly PostHouseDataManager _instance = new PostHouseDataManager();

        /// <summary>按站点键建发布对象（MainForm 设为 CreateManager.Create）。</summary>
        public static ICreatePostBase CreatePostHandler = null;

        /// <summary>等待登录结果（含用户输入验证码）的最长时间。</summary>
        public static TimeSpan LoginTimeout = TimeSpan.FromMinutes(10);

        /// <summary>等待一条房源结果的最长时间。</summary>
        public static TimeSpan ItemTimeout = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Guards _waitList, _taskList, _thread and _isRun; the UI callbacks and handler calls are
        /// made outside it.
        /// </summary>
        private readonly object _syncRoot = new object();

        /// <summary>
        /// Tasks not yet taken by the worker; TakeNextGroup removes one whole account at a time.
        /// </summary>
        private readonly List<HouseTaskInfo> _waitList = new List<HouseTaskInfo>();

        /// <summary>
        /// Every task added since the last Clear, finished or not; only Clear empties it.
        /// </summary>
        private readonly List<HouseTaskInfo> _taskList = new List<HouseTaskInfo>();

        private Thread _thread = null;

        /// <summary>
        /// Set by Start and reset in RunProc's finally or by Clear, so a second worker is not
        /// started while one is running.
        /// </summary>
        private bool _isRun = false;

        public static PostHouseDataManager Instance
        {
            get { return _instance; }
        }

        /// <summary>开始处理时调用（显示状态窗口）。</summary>
        public Action ShowPostStatusWindow { get; set; }

        /// <summary>每条有结果时调用（刷新状态窗口）。</summary>
        public Action RefreshStatusWindow { get; set; }

        /// <summary>站点要求输入验证码时调用。</summary>
        public InputImageCode UserInputImageCode { get; set; }

        /// <summary>是否仍有未处理完的队列。</summary>
        public bool IsRun
        {
            get
            {
                lock (_syncRoot)
                {
                    // Also true when tasks are queued but Start has not been called, or between
                    // groups.
                    return _isRun || _waitList.Count > 0;
                }
            }
        }

        /// <summary>本次运行加入过的全部任务（供状态窗口显示）。</summary>
        public List<HouseTaskInfo> TaskList
        {
            get
            {
                lock (_syncRoot)
                {
                    // Returns a copy so the caller can enumerate while the worker adds tasks; the
                    // HouseTaskInfo objects themselves are shared and updated by the worker.
                    return new List<HouseTaskInfo>(_taskList);
                }
            }
        }

        #region 加入队列

        public void AddPostInfo(List<SiteUserInfo> users, List<HouseData> dataList)
        {
            AddPostInfo(users, dataList, null);
        }

        /// <summary>postTime 不为 null 时，各房源依次间隔 PostMinute 分钟从该时刻起发布。</summary>
        public void AddPostInfo(List<SiteUserInfo> users, List<HouseData> dataList, DateTime? postTime)
        {
            AddInfo(users, dataList, PostAction.Normal, postTime);
        }

        /// <summary>postTime 为 DateTime.MinValue 时（预约刷新、高级刷新）从服务器日期上仍未到的下一个预约刷新时间起刷新。</summary>
        public void AddRefreshInfo(List<SiteUserInfo> users, List<HouseData> dataList, DateTime? postTime)
        {
            // A null postTime is not equal to MinValue, so it passes through unchanged and the
            // tasks run immediately.
            if (postTime == DateTime.MinValue)
            {
                // When every configured refresh time today has passed, this yields null and the
                // refresh runs unplanned instead of waiting for tomorrow.
                postTime = NextRefreshTime();
            }
            AddInfo(users, dataList, PostAction.Refresh, postTime);
        }

        /// <summary>刷新设置中今天（服务器日期）尚未到的最早预约时间（Width 为小时，Height 为分钟）；没有时为 null。</summary>
        private static DateTime? NextRefreshTime()
        {
            DateTime now = HouseGlobal.SrvDateTime;
            DateTime? next = null;
            foreach (Size size in PostEnableSiteManage.Instance.RefreshTimes)
            {
                // Example: at 14:20 with times (9,0), (15,30) and (20,0), the candidates after now
                // are 15:30 and 20:00, and 15:30 is kept.
                DateTime time = new DateTime(now.Year, now.Month, now.Day, size.Width, size.Height, 0);
                // Strictly later than now, so a time equal to the current server time is skipped.
                if (time > now && (!next.HasValue || time < next.Value))
                {
                    next = time;
                }
            }
            return next;
        }

        public void AddDeleteInfo(List<SiteUserInfo> users, List<HouseData> dataList)
        {
            AddInfo(users, dataList, PostAction.Delete, null);
        }

        private void AddInfo(List<SiteUserInfo> users, List<HouseData> dataList, PostAction action, DateTime? postTime)
        {
            // Empty or null input adds no task and leaves LasterPostStatus untouched.
            if (users == null || dataList == null || users.Count == 0 || dataList.Count == 0)
            {
                return;
            }
            List<HouseTaskInfo> tasks = null;
            // The schedule is built once per house index and shared by every account: with
            // postTime 10:00 and PostMinute 5, houses 0, 1 and 2 run at 10:00, 10:05 and 10:10 for
            // each account.
            if (postTime.HasValue)
            {
                tasks = new List<HouseTaskInfo>(dataList.Count);
                int minute = PostEnableSiteManage.Instance.PostMinute;
                for (int i = 0; i < dataList.Count; i++)
                {
                    // These entries only carry RunTime and IsPlanned; they serve as the schedule
                    // template and are passed to LasterPostStatus.
                    tasks.Add(new HouseTaskInfo { RunTime = postTime.Value.AddMinutes(minute * i), IsPlanned = true });
                }
            }
            lock (_syncRoot)
            {
                // Tasks are appended account by account, so TakeNextGroup later serves accounts in
                // the order they were given.
                foreach (SiteUserInfo user in users)
                {
                    for (int i = 0; i < dataList.Count; i++)
                    {
                        HouseTaskInfo task = new HouseTaskInfo();
                        task.User = user;
                        task.Data = dataList[i];
                        task.Action = action;
                        task.RunTime = tasks == null ? DateTime.MinValue : tasks[i].RunTime;
                        task.IsPlanned = tasks != null;
                        _waitList.Add(task);
                        _taskList.Add(task);
                    }
                }
            }
            // Done after the lock is released; a failure is only logged, so the tasks stay queued
            // even if the resume record was not written.
            try
            {
                LasterPostStatus.Instance.Update(users, dataList, action, tasks);
            }
            catch (Exception ex)
            {
                LogManager.Error("PostHouseDataManager.AddInfo", ex);
            }
        }

        #endregion

        #region 运行

        /// <summary>在工作线程上处理队列；已在运行时新加的任务由该线程接着处理。</summary>
        public void Start()
        {
            lock (_syncRoot)
            {
                // An already-running worker needs no restart: it keeps calling TakeNextGroup until
                // the pending list is empty, so newly added tasks are picked up by it.
                if (_isRun || _waitList.Count == 0)
                {
                    return;
                }
                _isRun = true;
            }
            // Started without a user, so the thread is unnamed; PostThreadManager also tracks it,
            // so its Clear can abort this worker too.
            _thread = PostThreadManager.Instace.GetUseThread(RunProc, null);
        }

        /// <summary>退出时：清空队列并结束处理线程。</summary>
        public void Clear()
        {
            Thread thread = null;
            lock (_syncRoot)
            {
                // Only the shared lists are emptied; a group already taken by the worker is held
                // in its own list and stops only when the thread is aborted below.
                _waitList.Clear();
                _taskList.Clear();
                thread = _thread;
                _thread = null;
                _isRun = false;
            }
            // When called on the worker itself, the lists are cleared but the thread is not
            // aborted, so the caller is not killed mid-call.
            if (thread != null && thread != Thread.CurrentThread && thread.IsAlive)
            {
                try
                {
                    thread.Abort();
                }
                catch (Exception ex)
                {
                    LogManager.Error("PostHouseDataManager.Clear", ex);
                }
            }
        }

        private void RunProc()
        {
            // Runs on the worker thread; any exception from the callback is logged by Invoke and
            // does not stop processing.
            Invoke(ShowPostStatusWindow);
            try
            {
                // Ends only when TakeNextGroup finds the pending list empty.
                while (true)
                {
                    List<HouseTaskInfo> group = TakeNextGroup();
                    if (group == null)
                    {
                        break;
                    }
                    RunGroup(group);
                }
            }
            finally
            {
                lock (_syncRoot)
                {
                    _isRun = false;
                    // Clears _thread only if it still refers to this thread, so a newer worker
                    // started after Clear keeps its reference.
                    if (_thread == Thread.CurrentThread)
                    {
                        _thread = null;
                    }
                }
            }
        }

        /// <summary>取出第一个账号的全部待处理任务。</summary>
        private List<HouseTaskInfo> TakeNextGroup()
        {
            lock (_syncRoot)
            {
                if (_waitList.Count == 0)
                {
                    return null;
                }
                // Groups by the first queued task's account; tasks for that account added after
                // this point form a later group.
                SiteUserInfo user = _waitList[0].User;
                List<HouseTaskInfo> group = _waitList.FindAll(t => t.User == user);
                _waitList.RemoveAll(t => t.User == user);
                return group;
            }
        }

        private void RunGroup(List<HouseTaskInfo> group)
        {
            SiteUserInfo user = group[0].User;
            HousePostBase post = null;
            try
            {
                // A missing factory, a thrown exception or a null result all end the whole group
                // with the unsupported-site message.
                post = CreatePostHandler == null ? null : CreatePostHandler(user.SiteName);
            }
            catch (Exception ex)
            {
                LogManager.Error("PostHouseDataManager.Create " + user.SiteName, ex);
            }
            if (post == null)
            {
                EndGroup(group, "暂不支持该网站");
                return;
            }

            // These settings are set once per group because the same handler object serves every
            // task of this account.
            post.CurrentSiteUser = user;
            post.UserInputImageCode = UserInputImageCode;
            post.GetProxyUrlHandler = GetProxyUrlProc;
            post.GetCurrentProxyHanlder = GetCurrentProxyStateProc;
            post.GetCurrentProxyDocumentHandler = GetCurrentProxyDocumentProc;

            string loginMsg = null;
            bool isLogin = false;
            using (ManualResetEvent loginEnd = new ManualResetEvent(false))
            {
                // Login reports through the callback; if it does not arrive within LoginTimeout,
                // isLogin stays false and the message becomes the timeout text.
                post.Login(user.UserName, user.Password, (ok, msg) =>
                {
                    isLogin = ok;
                    loginMsg = msg;
                    loginEnd.Set();
                });
                if (!loginEnd.WaitOne(LoginTimeout))
                {
                    loginMsg = "登录超时";
                }
            }
            try
            {
                // The login outcome is recorded whether it succeeded or not; a failure here is
                // only logged.
                LasterPostStatus.Instance.UpdateLoginInfo(user, isLogin);
            }
            catch (Exception ex)
            {
                LogManager.Error("PostHouseDataManager.UpdateLoginInfo", ex);
            }
            if (!isLogin)
            {
                // With no message from the site the text is just the bare failure prefix;
                // otherwise the message is appended after a full-width colon.
                EndGroup(group, "登录失败" + (string.IsNullOrEmpty(loginMsg) ? string.Empty : "：" + loginMsg));
                return;
            }

            // Tasks run one after another on the logged-in handler; a planned task blocks the
            // worker until its time, so later accounts wait too.
            foreach (HouseTaskInfo task in group)
            {
                WaitRunTime(task);
                RunTask(post, task);
            }
        }

        private static void WaitRunTime(HouseTaskInfo task)
        {
            // Re-reads server time each pass and sleeps at most one second; e.g. 0.4 s before
            // RunTime it sleeps 0.4 s and then exits. Unplanned tasks skip the loop.
            while (task.IsPlanned && task.RunTime > HouseGlobal.SrvDateTime)
            {
                TimeSpan left = task.RunTime - HouseGlobal.SrvDateTime;
                Thread.Sleep(left > TimeSpan.FromSeconds(1) ? TimeSpan.FromSeconds(1) : left);
            }
        }

        private void RunTask(HousePostBase post, HouseTaskInfo task)
        {
            HouseData data = task.Data;
            // Per-task fields are overwritten on the shared handler so nothing from the previous
            // task carries over.
            post.CurrentHouseData = data;
            post.CurUrl = string.Empty;
            post.Content = data.Content;
            post.MobileNo = HouseGlobal.CurrentUser.MobileNO;
            post.DisplayName = HouseGlobal.CurrentUser.DisplayName;
            post.CityId = HouseGlobal.CurrentUser.City;
            try
            {
                // New posts need no site id; refresh and delete look one up, and a lookup failure
                // falls back to an empty id.
                post.CurDataRefId = task.Action == PostAction.Normal ? string.Empty : GetRefId(task);
            }
            catch (Exception ex)
            {
                LogManager.Error("PostHouseDataManager.GetRefId", ex);
                post.CurDataRefId = string.Empty;
            }

            HousePostContinueType type = HousePostContinueType.TypePost;
            if (task.Action == PostAction.Refresh)
            {
                type = HousePostContinueType.TypeRefresh;
            }
            else if (task.Action == PostAction.Delete)
            {
                type = HousePostContinueType.TypeDelete;
            }

            bool isSuccess = false;
            string message = null;
            HousePostStatus status = null;
            using (ManualResetEvent itemEnd = new ManualResetEvent(false))
            {
                // RunItem reports through the callback; the worker blocks here until it fires or
                // ItemTimeout passes.
                post.RunItem(type, (ok, msg, st) =>
                {
                    isSuccess = ok;
                    message = msg;
                    status = st;
                    itemEnd.Set();
                });
                // On timeout the callback has not run, so isSuccess stays false and the timeout
                // text becomes the message.
                if (!itemEnd.WaitOne(ItemTimeout))
                {
                    message = "等待网站响应超时";
                }
            }

            task.IsSuccess = isSuccess;
            // For a successful post this message is what SavePostItem stores as the item's Url.
            task.Message = message ?? string.Empty;
            task.RefId = status == null ? string.Empty : status.RefId;
            task.IsEnd = true;
            // Only successful new posts are recorded; refresh and delete results leave the post
            // records unchanged.
            if (isSuccess && task.Action == PostAction.Normal)
            {
                SavePostItem(task);
            }
            EndTask(task);
        }

        /// <summary>
        /// Marks every task of the group as failed with the same message and ends each one, so they
        /// also leave the resume record.
        /// </summary>
        private void EndGroup(List<HouseTaskInfo> group, string message)
        {
            foreach (HouseTaskInfo task in group)
            {
                task.IsSuccess = false;
                task.Message = message;
                task.IsEnd = true;
                EndTask(task);
            }
        }

        /// <summary>一条结束：从续发记录中删去，刷新状态窗口。</summary>
        private void EndTask(HouseTaskInfo task)
        {
            try
            {
                // Planned tasks pass themselves so LasterPostStatus can match the scheduled entry;
                // unplanned ones pass null.
                LasterPostStatus.Instance.Delete(task.User, task.Data, task.Action, task.IsPlanned ? task : null);
            }
            catch (Exception ex)
            {
                LogManager.Error("PostHouseDataManager.EndTask", ex);
            }
            Invoke(RefreshStatusWindow);
        }

        /// <summary>
        /// A null callback is skipped and an exception from it is logged, so UI failures never stop
        /// the worker.
        /// </summary>
        private static void Invoke(Action action)
        {
            if (action == null)
            {
                return;
            }
            try
            {
                action();
            }
            catch (Exception ex)
            {
                LogManager.Error("PostHouseDataManager.Invoke", ex);
            }
        }

        #endregion

        #region 发布记录

        /// <summary>删除、刷新用的站点房源编号：高级刷新带来的 RefreshId，否则取该账号在该站点最近一次的发布记录。</summary>
        private static string GetRefId(HouseTaskInfo task)
        {
            // A RefreshId carried on the house data takes precedence over the stored post record.
            if (!string.IsNullOrEmpty(task.Data.RefreshId))
            {
                return task.Data.RefreshId;
            }
            PostWebSite site = task.User.WebSite;
            // Site id 0 is used when the account has no WebSite; no record found gives an empty
            // id.
            HousePostItem item = HouseDbHelper.GetPostItem(task.Data.DbId, site == null ? 0 : site.SiteId, task.User.UserName);
            return item == null ? string.Empty : item.DataId;
        }

        /// <summary>成功的发布记入发布记录表。</summary>
        private static void SavePostItem(HouseTaskInfo task)
        {
            try
            {
                PostWebSite site = task.User.WebSite;
                HousePostItem item = new HousePostItem();
                item.HouseId = task.Data.DbId;
                item.UserId = task.Data.UserId;
                item.AccountName = task.User.UserName;
                item.SiteId = site == null ? 0 : site.SiteId;
                item.Title = task.Data.Title;
                item.Url = task.Message;
                item.DataId = task.RefId;
                // Stamped with server time, matching the clock used for scheduling.
                item.PostTime = HouseGlobal.SrvDateTime;
                HouseDbHelper.SavePostItem(item);
            }
            catch (Exception ex)
            {
                LogManager.Error("PostHouseDataManager.SavePostItem", ex);
            }
        }

        #endregion

        #region 代理

        /// <summary>当前使用的代理地址（无代理为空串）。</summary>
        public static string GetProxyUrlProc()
        {
            // A null proxy address becomes an empty string, so callers never see null.
            return HttpClient.ProxyAddress ?? string.Empty;
        }

        /// <summary>是否正在使用代理。</summary>
        public static bool GetCurrentProxyStateProc()
        {
            // True exactly when GetProxyUrlProc returns a non-empty address.
            return !string.IsNullOrEmpty(GetProxyUrlProc());
        }

        /// <summary>代理设置的说明文本。</summary>
        public static string GetCurrentProxyDocumentProc()
        {
            string url = GetProxyUrlProc();
            // Empty when there is no proxy; otherwise the address with a "代理：" prefix.
            return string.IsNullOrEmpty(url) ? string.Empty : "代理：" + url;
        }

        #endregion
    }
}
