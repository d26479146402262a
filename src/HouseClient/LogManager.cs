using System;
using HousePostCommon;

namespace HouseClient
{
    /// <summary>
    /// 程序日志（用户目录下 log\日期.log）
    /// </summary>
    public class LogManager
    {
        private static readonly LogHelper _log = new LogHelper(string.Empty);

        public static void Error(string msg)
        {
            _log.Error(null, null, msg);
        }

        public static void Error(string tag, Exception ex)
        {
            _log.Error(tag, ex, null);
        }

        public static void Error(string tag, Exception ex, string msg)
        {
            _log.Error(tag, ex, msg);
        }

        public static void ErrorFormat(Exception ex, string format, params object[] args)
        {
            _log.Error(null, ex, string.Format(format, args));
        }

        public static void Debug(string msg)
        {
            _log.Debug(msg);
        }
    }
}
