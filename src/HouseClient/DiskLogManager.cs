/*
 * Sends client error logs to one LogHelper, created with the "Disk_" prefix in the static
 * constructor. Every Error overload passes into the three-argument form, which hands the tag,
 * exception and message straight to that helper.
 */
using System;
using HousePostCommon;

namespace HouseClient
{
    public class DiskLogManager : LogManager
    {
        static LogHelper _diskLog = null;
        static DiskLogManager()
        {
            _diskLog = new LogHelper("Disk_");
        }
        /// <summary>
        /// Gives callers the same shared helper that the Error overloads write to.
        /// </summary>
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
        /// Logs the message in the message position, with no tag and no exception.
        /// </summary>
        public static void Error(string msg)
        {
            Error(null, null, msg);
        }
        public static void Error(string tag, Exception ex, string msg)
        {
            _diskLog.Error(tag, ex, msg);
        }
    }
}
