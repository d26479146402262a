/*
 * Turns the rented-house due counts into at most one reminder per calendar day, checked by a
 * timer. Init stores the handler and starts or restarts the timer, and each tick calls Check with
 * the current time. Check gives up when another check is running, when today has already been
 * reminded, when reminders are off or when nothing is due. Otherwise it builds the message and
 * passes it, with the server page address, to the handler.
 */
using System;
using System.Text;
using System.Threading;
using HouseClient.HouseManage.HasRentedHouse;

namespace HouseClient.HouseManage.RentedHouse
{
    /// <summary>
    /// 已出租房源的每日提醒：Init 后每分钟看一次，提醒打开且有要收租或快到租期的房源时，每天通知一次
    /// （文字和处理已出租房源的网页地址）。
    /// </summary>
    public static class RentedHouseManager
    {
        /// <summary>检查间隔</summary>
        public static TimeSpan CheckInterval = TimeSpan.FromMinutes(1);

        /// <summary>提醒中打开的网页（服务器上的已出租房源管理）</summary>
        public static string RemindUrl = "user/rentedhouse.aspx";

        /// <summary>
        /// Guards only Init. Check relies on _checking instead.
        /// </summary>
        private static readonly object _lock = new object();
        private static Action<string, string> _remindHandler;
        private static Timer _timer;
        /// <summary>
        /// Date of the last reminder sent. MinValue means none yet, so the first due check of any
        /// day notifies.
        /// </summary>
        private static DateTime _lastRemindDay = DateTime.MinValue;
        /// <summary>
        /// Holds 1 while a Check is running, so an overlapping timer callback returns false at once
        /// instead of running in parallel.
        /// </summary>
        private static int _checking;

        /// <summary>
        /// 开始定时检查；remindHandler 得到提醒文字和网页地址（再次调用时重新开始）
        /// </summary>
        public static void Init(Action<string, string> remindHandler)
        {
            lock (_lock)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                }
                _remindHandler = remindHandler;
                // Resetting the day lets a newly set handler receive today's reminder even if one
                // was sent before the restart.
                _lastRemindDay = DateTime.MinValue;
                // The first check comes one full interval after Init, not at once. Timer callbacks
                // run on a thread-pool thread, so the handler is called off the UI thread.
                _timer = new Timer(state => Check(DateTime.Now), null, CheckInterval, CheckInterval);
            }
        }

        /// <summary>
        /// 检查一次，返回是否通知了
        /// </summary>
        public static bool Check(DateTime now)
        {
            if (Interlocked.Exchange(ref _checking, 1) == 1)
            {
                return false;
            }
            try
            {
                // For example, a reminder sent at 09:00 sets the date, so every check until
                // midnight returns here.
                if (_lastRemindDay == now.Date || !DataAccess.IsEnableNotify())
                {
                    return false;
                }
                HasRentedHouseRemind remind = DataAccess.GetRemind(now);
                if (remind.ChargeCount == 0 && remind.MaturityCount == 0)
                {
                    return false;
                }
                // The day is recorded before the handler runs, so a handler that throws still uses
                // up today's reminder.
                _lastRemindDay = now.Date;
                StringBuilder sb = new StringBuilder();
                if (remind.ChargeCount > 0)
                {
                    sb.AppendFormat("您有{0}条出租的房源需要收租了", remind.ChargeCount);
                }
                if (remind.MaturityCount > 0)
                {
                    // When both counts are non-zero, the charge text comes first, then a comma,
                    // then the maturity text.
                    if (sb.Length > 0)
                    {
                        sb.Append("，");
                    }
                    sb.AppendFormat("您有{0}条出租房源快到租期了", remind.MaturityCount);
                }
                // The handler is read into a local once, so a concurrent Init cannot change it
                // between the null check and the call.
                Action<string, string> handler = _remindHandler;
                if (handler != null)
                {
                    handler(sb.ToString(), StringResource.ServerHost + RemindUrl);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogManager.Error("RentedHouseManager.Check", ex);
                return false;
            }
            finally
            {
                // Released in finally so the next tick can run even after an exception or an early
                // return.
                Interlocked.Exchange(ref _checking, 0);
            }
        }
    }
}
