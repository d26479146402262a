/*
 * Blocks the calling thread for a whole number of seconds.
 */
using System.Threading;

namespace HouseClient
{
    /// <summary>
    /// 线程辅助
    /// </summary>
    public static class SimpleThread
    {
        /// <summary>
        /// 当前线程暂停若干秒
        /// </summary>
        public static void SleepBySeconds(int seconds)
        {
            // For example, 3 seconds becomes 3000 milliseconds.
            Thread.Sleep(seconds * 1000);
        }
    }
}
