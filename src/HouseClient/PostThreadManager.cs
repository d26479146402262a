/*
 * Starts background STA threads for given actions and tracks them in a locked list, so Clear can
 * abort any that are still alive; each thread removes itself from the list when its action ends,
 * however it ends.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace HouseClient
{
    /// <summary>
    /// 后台工作线程：发布、登录、取验证码等耗时操作都在这里起线程；退出时 Clear 结束仍在运行的线程。
    /// </summary>
    public class PostThreadManager
    {
        private static readonly PostThreadManager _instance = new PostThreadManager();

        /// <summary>
        /// Threads started here that have not yet finished; guarded by _syncRoot.
        /// </summary>
        private readonly List<Thread> _threads = new List<Thread>();

        private readonly object _syncRoot = new object();

        public static PostThreadManager Instace
        {
            get { return _instance; }
        }

        /// <summary>
        /// 起一个后台线程执行 action（user 为其服务的账号，仅作线程名）。action 的异常记入日志。
        /// </summary>
        public Thread GetUseThread(Action action, SiteUserInfo user = null)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    // An abort from Clear lands here and is not logged; the runtime re-raises
                    // ThreadAbortException after the catch, but the finally still runs.
                    action();
                }
                catch (ThreadAbortException)
                {
                }
                catch (Exception ex)
                {
                    LogManager.Error("PostThreadManager", ex);
                }
                finally
                {
                    lock (_syncRoot)
                    {
                        // Each thread removes its own entry, so the list holds only unfinished
                        // threads.
                        _threads.Remove(Thread.CurrentThread);
                    }
                }
            });
            thread.IsBackground = true;
            // Must be set before Start, which is why it comes before the thread is launched.
            thread.SetApartmentState(ApartmentState.STA);
            if (user != null)
            {
                thread.Name = user.ToString();
            }
            lock (_syncRoot)
            {
                // Added before Start so that even a thread that finishes at once has an entry to
                // remove.
                _threads.Add(thread);
            }
            thread.Start();
            return thread;
        }

        /// <summary>结束所有仍在运行的线程。</summary>
        public void Clear()
        {
            List<Thread> list;
            lock (_syncRoot)
            {
                // Snapshot and empty the list under the lock, then abort outside it, since aborted
                // threads take the same lock in their finally.
                list = new List<Thread>(_threads);
                _threads.Clear();
            }
            foreach (Thread t in list)
            {
                try
                {
                    // The calling thread is never aborted, and threads that have already ended are
                    // skipped.
                    if (t != Thread.CurrentThread && t.IsAlive)
                    {
                        t.Abort();
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error("PostThreadManager.Clear", ex);
                }
            }
        }
    }
}
