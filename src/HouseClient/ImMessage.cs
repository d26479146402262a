/*
 * Wraps a site's web IM service behind an abstract send/receive pair bound to a HousePostBase,
 * whose PostHelper makes every HTTP call and holds the cookies. ImMessageGanji takes the account
 * id from a PostGanji and reuses or creates a uuid cookie. Its first GetMessageInfo call downloads
 * the unread backlog, and later calls poll a push endpoint. Every received message is cached by
 * sender name, and after a non-empty batch the last message id is acknowledged. SendMessage reads
 * that cache, so a user can be answered only after a message from them has been received.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using Gipmis.Client.Utils;
using Openlab.Utils.Html;

namespace HouseClient
{
    public abstract class ImMessage
    {
        /// <summary>
        /// Supplies the PostHelper used for all requests and the CurrentSiteUser whose name is sent
        /// as the sender.
        /// </summary>
        protected HousePostBase PostBase;
        public string Name = string.Empty;

        public ImMessage(HousePostBase post)
        {
            this.PostBase = post;
        }

        /// <summary>
        /// Returns true only when the service reply signals acceptance; userName must match a
        /// sender name seen by GetMessageInfo.
        /// </summary>
        public abstract bool SendMessage(string userName, string msg);

        /// <summary>
        /// May return null when nothing was received or decoded, so callers must check before use.
        /// </summary>
        public abstract List<ImMessageItem> GetMessageInfo();
    }

    public class ImMessageGanji : ImMessage
    {
        /// <summary>
        /// Account id copied from the PostGanji; it is put into every URL, form and message JSON.
        /// </summary>
        private string userId = null;
        private string uuid = null;
        /// <summary>
        /// Sent as the referrer on every request.
        /// </summary>
        private string refUrl = null;
        /// <summary>
        /// True until the first GetMessageInfo call, which switches all later calls from the
        /// backlog request to push polling.
        /// </summary>
        private bool isFirst = true;
        /// <summary>
        /// Latest received item per sender name; a newer message from the same sender overwrites
        /// the older one, and SendMessage takes talk, post and message ids from it.
        /// </summary>
        Dictionary<string, ImMessageItem> _dictMessages = new Dictionary<string, ImMessageItem>();

        public ImMessageGanji(HousePostBase post)
            : base(post)
        {
            // The post must be a PostGanji; otherwise uu is null and reading UserId throws
            // NullReferenceException.
            PostGanji uu = post as PostGanji;
            this.userId = uu.UserId;
            this.refUrl = "http://webim.ganji.com/jsonpproxy.html";
            // An existing uuid cookie is reused, so the id sent when polling matches the cookie
            // already in the session.
            Cookie cookie = post.PostHelper.FindCookie("http://www.ganji.com/", "ganji_uuid");
            if (cookie != null)
            {
                this.uuid = cookie.Value;
            }
            else
            {
                // The new id is two random integers in [101010600, 992050695) joined by "1995",
                // e.g. 123456789 and 987654321 give "1234567891995987654321"; it is stored as a
                // cookie so later requests carry it.
                Random rndom = new Random();
                string newUuid = string.Format("{0}1995{1}"
                    , rndom.Next(101010600, 992050695)
                    , rndom.Next(101010600, 992050695));

                post.PostHelper.SetCookie(new Cookie("ganji_uuid", newUuid, "/", ".ganji.com"));
                this.uuid = newUuid;
            }
        }

        public override bool SendMessage(string userName, string msg)
        {
            string requestUrl = "http://webim.ganji.com/index.php?op=sendmsg&domain=ganji.com";
            // Quotes are dropped, not escaped. Backslashes are doubled before CR, LF and tab
            // become two-character escapes, so the backslashes those escapes add are not doubled
            // again: a\b followed by a newline becomes the text a\\b\n.
            msg = msg.Replace("\'", string.Empty).Replace("\"", string.Empty);
            msg = msg.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
            HousePostWebPage resultPost = new HousePostWebPage();
            string result = null;

            // Precondition: userName must already be a key added by GetMessageInfo, or the indexer
            // throws KeyNotFoundException.
            ImMessageItem item = _dictMessages[userName];
            // The incremented Guid becomes the outgoing message id in the msgs array.
            item.Guid++;
            // Unix seconds taken from HouseGlobal.SrvDateTime rather than the local clock; the
            // value fills every update-time field of the message.
            string times = ((long)(HouseGlobal.SrvDateTime - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            item.UpdateTime = times;
            // The JSON is built by concatenation: the sender is the current account, the recipient
            // and post come from the cached item, and the talk id has the form "<recipient
            // id>-0_0_0_0".
            string message = "{\"fromUser\":{\"id\":"
                                + this.userId + ",\"name\":\"" + PostBase.CurrentSiteUser.UserName + "\",\"status\":1,\"clientType\":\"pc\",\"isRegisterUser\":1},"
                                + "\"toUser\":{\"id\":\"" + item.UserId + "\",\"name\":\"" + item.UserName + "\",\"status\":true"
                                + ",\"picUrl\":\"http://sta.ganjistatic1.com/src/att/vip/normal-headphoto.png\",\"registerUser\":\"0\""
                                + ",\"clientType\":null,\"isRegisterUser\":0,\"userName\":\"" + item.UserName + "\",\"pic_url\":null,\"signature\":null"
                                + ",\"categoryId\":\"255053\",\"type\":1}"
                                + ",\"post\":{\"id\":\"" + item.PostId + "\",\"title\":\"" + item.Title + "\",\"url\":\"" + item.Url + "\""
                                + ",\"userId\":\"" + this.userId + "\",\"updatetime\":\"" + item.UpdateTime + "\"" + ",\"ad_types\":\"0\"}"
                                + ",\"talk\":{\"id\":\"" + item.UserId + "-0_0_0_0\",\"fromUserId\":" + this.userId + ",\"toUserId\":\"" + item.UserId + "\",\"postId\":\"" + item.PostId + "\""
                                + ",\"channel\":0,\"fromTalkId\":\"" + item.UserId + "\",\"toTalkId\":\"" + item.UserId + "\""
                                + ", \"updateTime\":\"" + item.UpdateTime + "\",\"recvTime\":" + item.UpdateTime + ",\"unread\":0,\"lastMsgId\":\"" + item.LastMsgId + "\",\"status\":\"show\"}"
                                + ",\"msgs\":[{\"id\":\"" + item.Guid + "\",\"fromUserId\":" + this.userId + ",\"talkId\":\"" + item.UserId + "-0_0_0_0\"" + ",\"postId\":\"" + item.PostId + "\",\"content\":\""
                                + msg + "\",\"updateTime\":" + item.UpdateTime + "}]}";

            // The whole JSON document travels as the single form field "aa".
            resultPost.AddField(new TextField("aa", message));
            PostBase.PostHelper.PostForm(requestUrl, this.refUrl, resultPost, null, out result);
            // Success is judged by substring matches on the raw reply, without parsing it; an
            // empty or null reply counts as failure.
            if (!string.IsNullOrEmpty(result) && (result.Contains("\"status\":true") || result.Contains("\"data\":{\"talk\"")))
            {
                return true;
            }
            return false;
        }

        public override List<ImMessageItem> GetMessageInfo()
        {
            var result = string.Empty;
            var uid = string.Empty;
            List<ImMessageItem> listResult = null;
            string url = null;
            string sRes;

            if (this.isFirst)
            {
                // Cleared before the download, so a failed first request is not retried as a
                // backlog request.
                this.isFirst = false;
                url = "http://webim.ganji.com/index.php?op=getnotrecvmsgs&userId=" + this.userId + "&channel=0&maxTalkNum=10&rnd=0.27571279113180935";
                sRes = this.PostBase.PostHelper.DownloadString(url, this.refUrl);
                // Each element of data is expected to carry fromUser, talk, post and msgs objects;
                // a reply that is not a JSON object yields null.
                Hashtable ht = JSON.JsonDecode(sRes) as Hashtable;
                if (ht != null && ht.ContainsKey("data") && ht["data"] != null)
                {
                    Dictionary<string, string> dictUser = new Dictionary<string, string>();
                    ArrayList arrData = ht["data"] as ArrayList;
                    if (arrData != null && arrData.Count > 0)
                    {
                        listResult = new List<ImMessageItem>();
                        foreach (var msgItem in arrData)
                        {
                            var item = msgItem as Hashtable;
                            Hashtable fuser = item["fromUser"] as Hashtable; var formname= fuser["name"].ToString();

                            // Backlog items are labelled and keyed by the sender (fromUser), and
                            // their UserId is the sender's id, so replies go to the sender.
                            Hashtable tuser = item["toUser"] as Hashtable;
                            Hashtable talk = item["talk"] as Hashtable;
                          
                            Hashtable post = item["post"] as Hashtable;
                            ArrayList msgs = item["msgs"] as ArrayList;

                            // Overwritten for every talk, so the acknowledgement uses the talk id
                            // of the last talk in the list.
                            result = talk["fromTalkId"].ToString();
                            foreach (var msgItem2 in msgs)
                            {
                                var ahh = msgItem2;
                                var item2 = ahh as Hashtable;

                                ImMessageItem folk = new ImMessageItem();
                                // updateTime is read as Unix seconds and shifted by 28800 seconds;
                                // int.Parse throws if the field is not an integer.
                                folk.RecvTime = new DateTime(1970, 1, 1).AddSeconds(int.Parse(item2["updateTime"].ToString()) + 28800);
                                folk.LastMsgId = item2["id"].ToString();
                                folk.Form = formname;
                                folk.PostId = post["id"].ToString();
                                folk.Title = post["title"].ToString();
                                folk.UpdateTime = item2["updateTime"].ToString();
                                folk.Url = post["url"].ToString();

                                folk.UserId = fuser["id"].ToString();
                                folk.UserName = formname;
                                folk.Message = item2["content"].ToString();
                                // Tracks the id of the last message processed across all talks; it
                                // becomes lastMsgId in the acknowledgement.
                                uid = folk.LastMsgId;

                                listResult.Add(folk);
                                // Keyed by sender name, so with several messages from one sender
                                // the last one is kept for replies.
                                _dictMessages[formname] = folk;
                            }
                        }
                    }
                }
            }
            else
            {
                // This polling request carries the uuid created or read in the constructor.
                url = "http://webimget.ganji.com/recvmsg?userid=" + this.userId + "&channels=0,1000&rnd=0.2508888798765838&clientType=pc&cometType=jsonp&isCometExist=true&webimCometPageMark=0.7878581041004509&uuid=" + this.uuid;
                sRes = this.PostBase.PostHelper.DownloadString(url, this.refUrl);
                // The push reply is JSONP. Only the JSON between ".recvMsg(" and ");" is decoded,
                // and if the markers are missing or it is not a JSON object nothing is returned.
                if (CrawlHelper.TrySubString2(sRes, ".recvMsg(", ");", out sRes))
                {
                    Hashtable ht = JSON.JsonDecode(sRes) as Hashtable;
                    if (ht == null)
                    {
                        // Returning here skips the acknowledgement.
                        return null;
                    }
                    Hashtable fuser = ht["fromUser"] as Hashtable;
                    var formname = fuser["name"].ToString();
                    Hashtable post = ht["post"] as Hashtable;
                    ArrayList msgs = ht["msgs"] as ArrayList;
                    Hashtable talk = ht["talk"] as Hashtable;

                    // When msgs is missing or empty, listResult stays null and the method returns
                    // null.
                    if (msgs != null && msgs.Count > 0)
                    {
                        listResult = new List<ImMessageItem>();
                        foreach (var msgItem in msgs)
                        {
                            var item = msgItem as Hashtable;
                            ImMessageItem folk = new ImMessageItem();
                            folk.RecvTime = new DateTime(1970, 1, 1).AddSeconds(int.Parse(item["updateTime"].ToString()) + 28800);
                            folk.LastMsgId = item["id"].ToString();
                            folk.Form = formname;
                            folk.PostId = post["id"].ToString();
                            folk.Title = post["title"].ToString();
                            folk.UpdateTime = item["updateTime"].ToString();
                            folk.Url = post["url"].ToString();

                            folk.UserId = fuser["id"].ToString();
                            folk.UserName = formname;
                            folk.Message = item["content"].ToString();
                            uid = folk.LastMsgId;
                            // The push branch acknowledges with toTalkId, while the backlog branch
                            // uses fromTalkId.
                            result = talk["toTalkId"].ToString();
                            listResult.Add(folk);
                            _dictMessages[formname] = folk;
                        }
                    }
                }
            }

            // The acknowledgement is sent only after at least one message; it posts the last talk
            // id and message id seen in this batch.
            if (listResult != null && listResult.Count > 0)
            {
                sRes = null;
                string toMsg = HousePostBase.GetContextUrl("http://webim.ganji.com/", "/index.php?op=ackrecvmsgbylastmsgid");
                HousePostWebPage toPost = new HousePostWebPage();
                toPost.SetValue("talkId", result);
                toPost.SetValue("lastMsgId", uid);
                toPost.SetValue("channel", "0");
                toPost.SetValue("userId", this.userId);

                this.PostBase.PostHelper.PostForm(toMsg, this.refUrl, toPost, null, out sRes);
            }
            // null when no batch was decoded; the backlog branch can also return an empty list
            // when every talk has an empty msgs array.
            return listResult;
        }
    }
}
