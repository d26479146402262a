using System.Collections.Generic;

namespace HouseClient
{
    /// <summary>
    /// 接收新消息
    /// </summary>
    internal delegate void AppendMessage(ImChatForm form, List<ImMessageItem> msgs);
    /// <summary>
    /// 发送新消息
    /// </summary>
    internal delegate void SendMessageResult(ImChatForm form, string to, string msg,System.DateTime sendTime, bool isSend);

    /// <summary>
    /// 向用户发送消息
    /// </summary>
    public delegate void SendImMessage(ImChatForm form, string user, string msg);
}
