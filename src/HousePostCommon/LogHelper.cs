/*
 * Appends timestamped log lines to a daily file under the user folder's log directory. Error and
 * Debug both build one record through Write, which then appends it under a lock. The file name is
 * worked out again on every write, so records move to a new file when the date changes.
 */
using System;
using System.IO;
using System.Text;
using HouseCommon;

namespace HousePostCommon
{
    /// <summary>
    /// 写日志文件：用户目录下 log\前缀+日期.log
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// The lock is static, so writes from every LogHelper instance in the process are
        /// serialized, even when their prefixes differ.
        /// </summary>
        private static readonly object _lock = new object();
        private readonly string _prefix;

        public LogHelper(string prefix)
        {
            // A null prefix becomes empty, so the file name is then only the date.
            _prefix = prefix ?? string.Empty;
        }

        /// <summary>
        /// 今天的日志文件
        /// </summary>
        public string FileName
        {
            get
            {
                string path = Path.Combine(CityManager.UserPath, "log");
                // Because the date is read on each call, a long-running instance switches files
                // after midnight without being recreated.
                return Path.Combine(path, _prefix + DateTime.Now.ToString("yyyyMMdd") + ".log");
            }
        }

        /// <summary>
        /// 记录错误：标记、异常、信息（都可以为空）
        /// </summary>
        public void Error(string tag, Exception ex, string msg)
        {
            Write("ERROR", tag, ex, msg);
        }

        /// <summary>
        /// 记录调试信息
        /// </summary>
        internal void Debug(string msg)
        {
            Write("DEBUG", null, null, msg);
        }

        private void Write(string level, string tag, Exception ex, string msg)
        {
            var sb = new StringBuilder();
            // Each record starts with the local timestamp and the level, followed by the tag and
            // message only when they are non-empty.
            sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Append(' ').Append(level);
            if (!string.IsNullOrEmpty(tag))
            {
                sb.Append(' ').Append(tag);
            }
            if (!string.IsNullOrEmpty(msg))
            {
                sb.Append(' ').Append(msg);
            }
            sb.AppendLine();
            if (ex != null)
            {
                // The exception's full ToString, including its stack trace, goes on the lines
                // after the header line.
                sb.AppendLine(ex.ToString());
            }
            lock (_lock)
            {
                string file = FileName;
                // This creates the log folder on first use and does nothing if it already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.AppendAllText(file, sb.ToString(), Encoding.UTF8);
            }
        }
    }
}
