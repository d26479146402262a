using System;
using System.Diagnostics;

namespace HouseClient
{
    /// <summary>
    /// 全局信息：当前用户、服务器时间、会员期限
    /// </summary>
    public static class HouseGlobal
    {
        private static DateTime _srvDateTime;
        private static readonly Stopwatch _srvClock = new Stopwatch();

        /// <summary>
        /// 当前登录用户
        /// </summary>
        public static HouseUser CurrentUser;

        /// <summary>
        /// 会员期限单位："m" 按月，其他按天
        /// </summary>
        public static string Et;

        /// <summary>
        /// 会员期限数（按Et的单位，从注册时间算起）
        /// </summary>
        public static int En;

        /// <summary>
        /// 用户所在区域是否已有代理
        /// </summary>
        public static bool HasAgentInUserArea;

        /// <summary>
        /// 服务器时间：登录时设置，之后按本机经过的时间往前走；未设置时为本机时间
        /// </summary>
        public static DateTime SrvDateTime
        {
            get
            {
                if (!_srvClock.IsRunning)
                {
                    return DateTime.Now;
                }
                return _srvDateTime + _srvClock.Elapsed;
            }
            set
            {
                _srvDateTime = value;
                _srvClock.Restart();
            }
        }

        /// <summary>
        /// 用默认浏览器打开网址
        /// </summary>
        public static void OpenUrl(string url)
        {
            Process.Start(url);
        }
    }
}
