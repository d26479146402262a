/*
 * Builds HTTP requests that look like a browser, optionally through a configured proxy. An
 * instance keeps a cookie container and a text encoding across its requests. It stores the last
 * response so callers can read its status and headers, and Dispose closes that response.
 * GetHTMLTCP is a separate raw socket path that returns a response without following redirects, so
 * the redirect target can be read from the headers.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace HouseClient
{
    /// <summary>
    /// 程序自己的 Http 客户端：发一个请求，按网站编码读出网页。
    /// app.config 的 WebProxy（默认空，即直连）给出时，所有请求都经这个代理（本机的网站替身）发出。
    /// </summary>
    public class HttpClient : IDisposable
    {
        /// <summary>代理地址，如 http://127.0.0.1:8080/；空则不用代理。</summary>
        public static string ProxyAddress = ConfigurationManager.AppSettings["WebProxy"];

        public const string UserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0)";

        public HttpClient() : this(null, Encoding.UTF8) { }

        public HttpClient(CookieContainer cookies, Encoding encoding)
        {
            // Null arguments fall back to a fresh cookie container and UTF-8.
            Cookies = cookies ?? new CookieContainer();
            Encoding = encoding ?? Encoding.UTF8;
        }

        public CookieContainer Cookies { get; set; }

        public Encoding Encoding { get; set; }

        /// <summary>最后一次请求的响应（内容已读出）。</summary>
        public HttpWebResponse Response { get; private set; }

        /// <summary>GET 一个网页（跟随跳转），按 Encoding 解码；连不上时抛出 WebException。</summary>
        public string DownloadString(string url)
        {
            HttpWebRequest request = CreateRequest(new Uri(url));
            // The shared container sends cookies set by earlier responses and keeps the new ones.
            request.CookieContainer = Cookies;
            return Encoding.GetString(GetResponse(request, null));
        }

        /// <summary>建一个请求：代理设置、浏览器的 User-Agent 和 Accept、gzip 解压。</summary>
        public static HttpWebRequest CreateRequest(Uri url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // With no proxy configured, the request uses WebRequest.DefaultWebProxy, which is the
            // system proxy setting.
            request.Proxy = string.IsNullOrEmpty(ProxyAddress) ? WebRequest.DefaultWebProxy : new WebProxy(ProxyAddress);
            request.UserAgent = UserAgent;
            request.Accept = "*/*";
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            // Turns off the "Expect: 100-continue" handshake, so a POST body is sent at once
            // without waiting for the server's 100 reply.
            request.ServicePoint.Expect100Continue = false;
            return request;
        }

        /// <summary>
        /// 写入 body（非空时）并取回响应体。出错状态（4xx/5xx）的网页也照样读出，如浏览器所示；
        /// 连不上时抛出 WebException。
        /// </summary>
        public byte[] GetResponse(HttpWebRequest request, byte[] body)
        {
            if (body != null)
            {
                // HttpWebRequest needs ContentLength set before GetRequestStream is called.
                request.ContentLength = body.Length;
                using (Stream s = request.GetRequestStream())
                {
                    s.Write(body, 0, body.Length);
                }
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                response = (HttpWebResponse)ex.Response;
            }
            Response = response;
            using (Stream stream = response.GetResponseStream())
            using (MemoryStream ms = new MemoryStream())
            {
                // The whole body is buffered in memory before returning.
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 用裸 TCP 发一个 GET（不跟随跳转），返回整个响应原文（状态行、头和网页），
        /// 调用方从中找 "Location: "。失败时返回空串。
        /// </summary>
        public static string GetHTMLTCP(string url, Encoding encoding)
        {
            try
            {
                Uri uri = new Uri(url);
                Uri server = string.IsNullOrEmpty(ProxyAddress) ? uri : new Uri(ProxyAddress);
                string target = string.IsNullOrEmpty(ProxyAddress) ? uri.PathAndQuery : uri.AbsoluteUri;
                using (TcpClient tcp = new TcpClient(server.Host, server.Port))
                using (NetworkStream stream = tcp.GetStream())
                using (MemoryStream ms = new MemoryStream())
                {
                    string head = "GET " + target + " HTTP/1.1\r\nHost: " + uri.Authority + "\r\nUser-Agent: " + UserAgent
                        + "\r\nAccept: */*\r\nConnection: close\r\n\r\n";
                    byte[] bytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(bytes, 0, bytes.Length);
                    stream.CopyTo(ms);
                    // Headers and body are decoded together with one encoding.
                    return (encoding ?? Encoding.UTF8).GetString(ms.ToArray());
                }
            }
            catch (Exception)
            {
                // Any failure, such as a bad URL, a refused connection or a read error, gives an
                // empty string.
                return string.Empty;
            }
        }

        public void Dispose()
        {
            // Only the most recent response is closed here.
            if (Response != null)
            {
                Response.Close();
            }
        }
    }
}
