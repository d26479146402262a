/*
 * Wraps one site's browsing session. Every download, form post and upload goes through Send, which
 * builds an HttpWebRequest on the shared BrowseModel cookie container and settings, runs it with
 * the HttpClient and records the final address in Url. Text results pass through Decode, which
 * also keeps them in CurHtml. Form posts are URL-encoded here with the chosen encoding, and
 * multipart bodies are built by Multipart from the page's checked fields. The cookie helpers work
 * on the same container, so cookies from one request are sent with the later ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Openlab.Utils.Html;
using Openlab.Utils.Http.Browse;

namespace HouseClient
{
    /// <summary>
    /// 一个网站的浏览会话（发布类的 PostHelper）：在同一个 Cookie 容器里下载网页、提交表单、上传图片。
    /// 网页按 HtmEncoding 编码和解码。连不上网站时返回空串（图片返回 null），由调用方按失败处理。
    /// </summary>
    public class HousePostData
    {
        /// <summary>
        /// Shared by all instances, and used only for the random pause before each request.
        /// </summary>
        private static readonly Random _random = new Random();
        private readonly HttpClient _client;

        public HousePostData(Encoding encoding, HttpClient client)
        {
            // A null encoding falls back to UTF-8, and a null client to a new HttpClient.
            HtmEncoding = encoding ?? Encoding.UTF8;
            _client = client ?? new HttpClient();
            BrowseModel = new BrowseModel();
            // The pause is on by default, so each request waits 100 to 299 ms first.
            IsSleep = true;
        }

        /// <summary>网站的编码。</summary>
        public Encoding HtmEncoding { get; set; }

        public BrowseModel BrowseModel { get; private set; }

        /// <summary>最后一次请求最终到达的地址（跟随跳转之后）。</summary>
        public string Url { get; private set; }

        /// <summary>当前网页：最后一次取回的内容。</summary>
        public string CurHtml { get; set; }

        /// <summary>每次请求前是否稍停片刻，像人在浏览（默认是）。</summary>
        public bool IsSleep { get; set; }

        #region 下载

        public string DownloadString(string url)
        {
            return DownloadString(url, null);
        }

        public string DownloadString(string url, string referer)
        {
            string body, responseUrl;
            DownloadString(url, referer, null, out body, out responseUrl);
            return body;
        }

        /// <summary>GET：body 为网页，responseUrl 为跟随跳转后的地址。</summary>
        public void DownloadString(string url, string referer, Dictionary<string, string> headers, ref string body, ref string responseUrl)
        {
            // The ref overloads forward to the out versions, so values passed in through body and
            // responseUrl are ignored and overwritten.
            DownloadString(new Uri(url), referer, headers, out body, out responseUrl);
        }

        public void DownloadString(Uri url, string referer, Dictionary<string, string> headers, ref string body, ref string responseUrl)
        {
            DownloadString(url, referer, headers, out body, out responseUrl);
        }

        public void DownloadString(string url, string referer, Dictionary<string, string> headers, out string body, out string responseUrl, Encoding encoding = null)
        {
            DownloadString(new Uri(url), referer, headers, out body, out responseUrl, encoding);
        }

        public void DownloadString(Uri url, string referer, Dictionary<string, string> headers, out string body, out string responseUrl, Encoding encoding = null)
        {
            // A failed request gives null data, which Decode turns into an empty string. Url then
            // holds the requested address.
            body = Decode(Send("GET", url, referer, headers, null, null), encoding);
            responseUrl = Url;
        }

        /// <summary>取一张图片（如验证码），取不到时为 null。</summary>
        public Image GetImage(string url, string referer, Dictionary<string, string> headers = null)
        {
            byte[] data = Send("GET", new Uri(url), referer, headers, null, null);
            // No data means the request failed.
            if (data == null) return null;
            try
            {
                // The result is copied into a new Bitmap before the stream is disposed, because an
                // Image read from a stream needs that stream kept open.
                using (MemoryStream ms = new MemoryStream(data))
                using (Image image = Image.FromStream(ms))
                {
                    return new Bitmap(image);
                }
            }
            catch (ArgumentException)
            {
                // Data that is not a readable image, such as an error page, gives null.
                return null;
            }
        }

        #endregion

        #region 提交

        /// <summary>按表单（application/x-www-form-urlencoded）提交网页的字段。</summary>
        public void PostForm(string url, string referer, HousePostWebPage page, Dictionary<string, string> headers, ref string body)
        {
            PostForm(new Uri(url), referer, page, headers, out body, null);
        }

        public void PostForm(string url, string referer, HousePostWebPage page, Dictionary<string, string> headers, out string body, Encoding encoding = null)
        {
            PostForm(new Uri(url), referer, page, headers, out body, encoding);
        }

        public void PostForm(string url, HousePostWebPage page, ref string body)
        {
            PostForm(new Uri(url), null, page, null, out body, null);
        }

        public void PostForm(string url, HousePostWebPage page, out string body, Encoding encoding = null)
        {
            PostForm(new Uri(url), null, page, null, out body, encoding);
        }

        /// <summary>encoding 为空时用 HtmEncoding，表单和回应都按它编解码。</summary>
        public void PostForm(Uri url, string referer, HousePostWebPage page, Dictionary<string, string> headers, out string body, Encoding encoding)
        {
            // The same encoding is used both to encode the form and to decode the reply.
            Encoding enc = encoding ?? HtmEncoding;
            StringBuilder form = new StringBuilder();
            foreach (TextField field in page.Fields)
            {
                // Unchecked fields are left out, as a browser leaves out unticked inputs.
                if (!field.Checked) continue;
                if (form.Length > 0) form.Append('&');
                // Code fields are added raw, without name or escaping, so their value must already
                // be an encoded name=value pair.
                if (field.FieldType == TextFieldType.Code)
                {
                    form.Append(field.FieldValue);
                }
                else
                {
                    // For example, name "a" with value "x y" becomes "a=x+y". Non-ASCII text turns
                    // into percent-escaped bytes of enc, so the same text gives different bytes
                    // under UTF-8 and a legacy codepage.
                    form.Append(HttpUtility.UrlEncode(field.FieldName ?? string.Empty, enc)).Append('=')
                        .Append(HttpUtility.UrlEncode(field.FieldValue ?? string.Empty, enc));
                }
            }
            byte[] data = Send("POST", url, referer, headers, "application/x-www-form-urlencoded", enc.GetBytes(form.ToString()));
            body = Decode(data, enc);
        }

        /// <summary>按 multipart/form-data 提交网页的字段，FileTextField 作为文件上传。</summary>
        public void UploadImages(string url, string referer, HousePostWebPage page, Dictionary<string, string> headers, ref string body)
        {
            string boundary;
            byte[] form = Multipart(page, out boundary);
            // The reply is decoded with HtmEncoding.
            body = Decode(Send("POST", new Uri(url), referer, headers, "multipart/form-data; boundary=" + boundary, form), null);
        }

        public void UploadData(string url, string referer, HousePostWebPage page, Dictionary<string, string> headers, ref string body)
        {
            UploadImages(url, referer, page, headers, ref body);
        }

        /// <summary>multipart 提交，回应原样给出（data）及其 Content-Type（mime）；连不上时最多试 tries 次。</summary>
        public void UploadData(Uri url, string referer, HousePostWebPage page, Dictionary<string, string> headers, HttpMethod method, ref byte[] data, ref string mime, int tries)
        {
            string boundary;
            byte[] form = Multipart(page, out boundary);
            data = null;
            // Sends until data comes back or the tries run out. A tries value of zero or less
            // sends nothing and leaves both data and mime null.
            for (int i = 0; i < tries && data == null; i++)
            {
                data = Send(method.ToString(), url, referer, headers, "multipart/form-data; boundary=" + boundary, form);
            }
            // The content type is read from the response that Send saved in BrowseModel.
            mime = data == null ? null : BrowseModel.Response.ContentType;
        }

        private byte[] Multipart(HousePostWebPage page, out string boundary)
        {
            // The boundary is built from the current tick count in hex.
            boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            MemoryStream ms = new MemoryStream();
            foreach (TextField field in page.Fields)
            {
                if (!field.Checked) continue;
                string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.FieldName + "\"";
                byte[] content;
                if (field.FieldType == TextFieldType.File)
                {
                    // 文件字段的值为本地文件路径；页面上未选文件的文件框如浏览器那样发一个空文件。
                    string path = field.FieldValue ?? string.Empty;
                    FileTextField file = field as FileTextField;
                    head += "; filename=\"" + Path.GetFileName(path) + "\"\r\nContent-Type: "
                        + (file != null && !string.IsNullOrEmpty(file.ContentType) ? file.ContentType : "application/octet-stream");
                    // An empty path sends an empty file part. A missing file makes
                    // File.ReadAllBytes throw here, before any request is sent, and Send does not
                    // catch it.
                    content = path.Length == 0 ? new byte[0] : File.ReadAllBytes(path);
                }
                else
                {
                    // Text values are encoded with HtmEncoding, unlike the ASCII closing boundary.
                    content = HtmEncoding.GetBytes(field.FieldValue ?? string.Empty);
                }
                // The blank line separates the part's headers from its content.
                byte[] headBytes = HtmEncoding.GetBytes(head + "\r\n\r\n");
                ms.Write(headBytes, 0, headBytes.Length);
                ms.Write(content, 0, content.Length);
                // Each part ends with CRLF before the next boundary.
                ms.Write(new byte[] { 13, 10 }, 0, 2);
            }
            // The closing boundary carries two trailing dashes.
            byte[] end = Encoding.ASCII.GetBytes("--" + boundary + "--\r\n");
            ms.Write(end, 0, end.Length);
            return ms.ToArray();
        }

        #endregion

        #region Cookie

        public Cookie FindCookie(string url, string name)
        {
            // The indexer returns null when no cookie by that name applies to url.
            return BrowseModel.Cookies.GetCookies(new Uri(url))[name];
        }

        /// <summary>加入一个 Cookie；没有域时用当前网页的主机。</summary>
        public void SetCookie(Cookie cookie)
        {
            // Only a cookie without a domain is changed, and it takes the host of the latest
            // request.
            if (string.IsNullOrEmpty(cookie.Domain) && Url != null)
            {
                cookie.Domain = new Uri(Url).Host;
            }
            BrowseModel.Cookies.Add(cookie);
        }

        /// <summary>把 url 下的 Cookie 复制到 domain 下，让该域的请求也带上它们。</summary>
        public void ChangeCookieUrl(string url, string domain)
        {
            foreach (Cookie cookie in BrowseModel.Cookies.GetCookies(new Uri(url)))
            {
                // Copies are added and the originals kept. Only name, value and path carry over,
                // with domain replaced.
                BrowseModel.Cookies.Add(new Cookie(cookie.Name, cookie.Value, cookie.Path, domain));
            }
        }

        /// <summary>从响应头 Set-Cookie 的值（多个以逗号相连）读出 Cookie，没有域的归 host。</summary>
        public CookieCollection GetCookiesFromReponseHead(string setCookieHead, string host)
        {
            CookieContainer container = new CookieContainer();
            // The host is wrapped in an http address so that SetCookies can assign it to cookies
            // without a domain.
            Uri uri = new Uri("http://" + host + "/");
            if (!string.IsNullOrEmpty(setCookieHead))
            {
                try
                {
                    // A CookieException from a malformed header is swallowed, and whatever the
                    // container holds is returned.
                    container.SetCookies(uri, setCookieHead);
                }
                catch (CookieException)
                {
                }
            }
            return container.GetCookies(uri);
        }

        public CookieCollection GetCookiesFromReponseHeadEx(string setCookieHead, string host)
        {
            return GetCookiesFromReponseHead(setCookieHead, host);
        }

        #endregion

        /// <summary>发一个请求，返回回应的网页；连不上时为 null。</summary>
        private byte[] Send(string method, Uri url, string referer, Dictionary<string, string> headers, string contentType, byte[] body)
        {
            if (IsSleep)
            {
                // Random.Next excludes its upper bound, so the pause is 100 to 299 ms.
                Thread.Sleep(_random.Next(100, 300));
            }
            try
            {
                HttpWebRequest request = HttpClient.CreateRequest(url);
                request.Method = method;
                // Every request shares this container, which is how login cookies reach the later
                // requests.
                request.CookieContainer = BrowseModel.Cookies;
                request.KeepAlive = BrowseModel.KeepAlive;
                request.AllowAutoRedirect = BrowseModel.Redirect;
                request.Timeout = BrowseModel.TimeOut;
                request.ReadWriteTimeout = BrowseModel.ReadWriteTimeout;
                request.Accept = "text/html, application/xhtml+xml, */*";
                if (!string.IsNullOrEmpty(referer)) request.Referer = referer;
                if (contentType != null) request.ContentType = contentType;
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        // Accept, Content-Type, Referer and User-Agent must be set through request
                        // properties, because HttpWebRequest throws when they are set through
                        // Headers. All other names go into Headers as given.
                        switch (header.Key.ToLowerInvariant())
                        {
                            case "accept": request.Accept = header.Value; break;
                            case "content-type": request.ContentType = header.Value; break;
                            case "referer": request.Referer = header.Value; break;
                            case "user-agent": request.UserAgent = header.Value; break;
                            default: request.Headers[header.Key] = header.Value; break;
                        }
                    }
                }
                // The body, when not null, is sent as the request content by
                // HttpClient.GetResponse.
                byte[] data = _client.GetResponse(request, body);
                // The response is kept so that UploadData can read its content type.
                BrowseModel.Response = _client.Response;
                // The address after redirects, so callers can see where a post landed.
                Url = _client.Response.ResponseUri.ToString();
                return data;
            }
            catch (Exception ex)
            {
                // On any error Url is set to the requested address and null is returned. The error
                // text goes only to Trace.
                Url = url.ToString();
                System.Diagnostics.Trace.WriteLine(method + " " + url + ": " + ex.Message);
                return null;
            }
        }

        private string Decode(byte[] data, Encoding encoding)
        {
            // A null response is stored as an empty string, so CurHtml is never null after a
            // request that is decoded.
            CurHtml = data == null ? string.Empty : (encoding ?? HtmEncoding).GetString(data);
            return CurHtml;
        }
    }
}
