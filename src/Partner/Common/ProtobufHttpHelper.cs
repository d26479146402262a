/*
 * Sends one protobuf request by HTTP POST and returns the decoded reply: the request is serialized
 * by ProtoBufSerializer and written as the body, and the whole response body is buffered in memory
 * before it is decoded.
 */
using System.IO;
using System.Net;

namespace Partner.Common
{
    /// <summary>
    /// 以 protobuf 报文 POST 到服务器并解析应答
    /// </summary>
    public static class ProtobufHttpHelper
    {
        /// <summary>
        /// 超时（毫秒）
        /// </summary>
        private const int Timeout = 30000;

        /// <summary>
        /// 请求体是 req 的 protobuf 报文，应答体按 TResp 解析。HTTP 错误和网络错误以 WebException 抛出。
        /// </summary>
        public static TResp Post<TReq, TResp>(string url, TReq req)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-protobuf";
            // The 30-second limit applies both to getting the request stream and to getting the
            // response.
            request.Timeout = Timeout;
            using (MemoryStream body = ProtoBufSerializer.Serialize<TReq>(req))
            {
                // The length must be set before GetRequestStream, because headers cannot change
                // once the request stream is open.
                request.ContentLength = body.Length;
                using (Stream rs = request.GetRequestStream())
                {
                    body.CopyTo(rs);
                }
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                // 先读入内存：protobuf-net 需要可读到结尾的流
                MemoryStream ms = new MemoryStream();
                stream.CopyTo(ms);
                ms.Position = 0;
                return ProtoBufSerializer.Deserialize<TResp>(ms);
            }
        }
    }
}
