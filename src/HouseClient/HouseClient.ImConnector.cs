/*
 * Defines a plain data holder for one private message: public fields for the post, the parties,
 * the user, link, title and times, with no behavior; only Guid starts with a non-default value, so
 * every other field begins null or default.
 */
using System;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Timers;
using System.Net.Sockets;
using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 私信Item
    /// </summary>
    public class ImMessageItem
    {
        public string PostId;
        public string Form ;
        public string To;
        public string UserName ;
        public string Url ;
        public string UserId;
        public string Title;
        public string UpdateTime;

        /// <summary>
        /// 服务器的时间
        /// </summary>
        public DateTime RecvTime;

        /// <summary>
        /// 客户端的时间
        /// </summary>
        public long Guid = 1385736542788;

        public string LastMsgId;
        public String Message;
    }
}
