using System;
using HousePostCommon;

namespace HouseClient
{
    /// <summary>
    /// 房源采集和提醒的日志（用户目录下 log\Remind_日期.log）
    /// </summary>
    public class RemindLogManager : LogManager
    {
        private static readonly LogHelper _remindLog = new LogHelper("Remind_");

        public static new void Error(string msg)
        {
            _remindLog.Error(null, null, msg);
        }

        public static new void Error(string tag, Exception ex)
        {
            _remindLog.Error(tag, ex, null);
        }

        public static new void ErrorFormat(Exception ex, string format, params object[] args)
        {
            _remindLog.Error(null, ex, string.Format(format, args));
        }
    }
}
