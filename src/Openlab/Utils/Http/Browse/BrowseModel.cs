/*
 * Holds one session's request settings and its last response; a new session starts with an empty
 * cookie container, redirects followed, keep-alive off, a 60-second request timeout and a
 * 120-second read/write timeout.
 */
using System.Net;

namespace Openlab.Utils.Http.Browse
{
    /// <summary>
    /// 一个浏览会话的设置与状态：Cookie、是否保持连接、是否自动跳转、超时，以及最后一次响应。
    /// </summary>
    public class BrowseModel
    {
        public BrowseModel()
        {
            Cookies = new CookieContainer();
            Redirect = true;
            TimeOut = 60 * 1000;
            ReadWriteTimeout = 120 * 1000;
        }

        public CookieContainer Cookies { get; set; }

        public bool KeepAlive { get; set; }

        /// <summary>是否自动跟随 3xx 跳转。</summary>
        public bool Redirect { get; set; }

        /// <summary>请求超时（毫秒）。</summary>
        public int TimeOut { get; set; }

        /// <summary>读写超时（毫秒）。</summary>
        public int ReadWriteTimeout { get; set; }

        /// <summary>最后一次请求的响应（内容已读出）。</summary>
        public HttpWebResponse Response { get; set; }
    }
}
