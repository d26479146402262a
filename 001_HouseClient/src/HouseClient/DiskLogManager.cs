using System;
using HousePostCommon;

namespace HouseClient
{
    /// <summary>
    /// Static wrapper around a single LogHelper created once with the "Disk_" prefix. Every
    /// overload ends in the three-argument Error.
    /// </summary>
    public class DiskLogManager : LogManager
    {
        static LogHelper _diskLog = null;
        static DiskLogManager()
        {
            _diskLog = new LogHelper("Disk_");
        }
        public static LogHelper CurHelper
        {
            get
            {
                return _diskLog;
            }
        }
        public static void Error(string tag, Exception ex)
        {
            Error(tag, ex, null);
        }
        /// <summary>
        /// The two-argument call binds to Error(tag, ex), so the message is logged in the tag
        /// position.
        /// </summary>
        public static void Error(string msg)
        {
            Error(msg, null);
        }
        public static void Error(string tag, Exception ex, string msg)
        {
            _diskLog.Error(tag, ex, msg);
        }
    }
}
