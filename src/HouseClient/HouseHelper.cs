using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using HtmlDocument = Openlab.Utils.Html.HtmlDocument;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient
{
    /// <summary>
    /// 客户端常用的小工具：网址与页面参数、颜色、图片下载、简单的 GET 请求。
    /// </summary>
    public class HouseHelper
    {
        private static readonly HouseHelper _instance = new HouseHelper();

        public static HouseHelper Instance
        {
            get { return _instance; }
        }

        /// <summary>网址查询串中名为 name 的参数值（已解码，不分大小写），没有时为空串。</summary>
        public string GetUrlParamByName(string url, string name)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }
            int q = url.IndexOf('?');
            string query = q < 0 ? url : url.Substring(q + 1);
            int hash = query.IndexOf('#');
            if (hash >= 0)
            {
                query = query.Substring(0, hash);
            }
            foreach (string pair in query.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && string.Equals(pair.Substring(0, eq), name, StringComparison.OrdinalIgnoreCase))
                {
                    return HttpUtility.UrlDecode(pair.Substring(eq + 1));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 页面中名为 name 的值：先找 name 或 id 为它的 input 的 value，再找脚本或 JSON 里的
        /// name=值、name:值、"name":"值"；都没有时为 defaultValue。
        /// </summary>
        public string GetValueByParamName(string html, string name, string defaultValue = "")
        {
            if (string.IsNullOrEmpty(html))
            {
                return defaultValue;
            }
            foreach (HtmlElement input in HtmlDocument.Create(html).GetElementsByTagName("input"))
            {
                if (input.GetAttributeString("name", string.Empty) == name || input.Id == name)
                {
                    return input.GetAttributeString("value", defaultValue);
                }
            }
            Match m = Regex.Match(html, "[\"']?\\b" + Regex.Escape(name) + "\\b[\"']?\\s*[:=]\\s*[\"']?([^\"'&;,\\s<>}]*)");
            return m.Success ? m.Groups[1].Value : defaultValue;
        }

        /// <summary>一段 HTML 的文字，如浏览器的 innerText。</summary>
        public string GetInnerText(string html)
        {
            return HtmlDocument.Create(html).Text;
        }

        /// <summary>脚本调用中用引号括起的各个参数，如 f('a','b') 得 a、b；引号可为单引号或双引号。</summary>
        public string[] ParseJsParam(string js)
        {
            var list = new List<string>();
            foreach (Match m in Regex.Matches(js ?? string.Empty, "'([^']*)'|\"([^\"]*)\""))
            {
                list.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            }
            return list.ToArray();
        }

        /// <summary>脚本中用 quote 括起的各个参数，依次排列。</summary>
        public string[] ParseJsParam(string js, char quote)
        {
            string q = Regex.Escape(quote.ToString());
            var list = new List<string>();
            foreach (Match m in Regex.Matches(js ?? string.Empty, q + "([^" + q + "]*)" + q))
            {
                list.Add(m.Groups[1].Value);
            }
            return list.ToArray();
        }

        /// <summary>按原顺序把列表装进一个新队列。</summary>
        public Queue<T> ListToQueue<T>(List<T> list)
        {
            return new Queue<T>(list);
        }

        /// <summary>0xRRGGBB 形式的颜色（不透明）。</summary>
        public static Color GetColor(int rgb)
        {
            return Color.FromArgb(255, Color.FromArgb(rgb));
        }

        /// <summary>打开或关闭控件的双缓冲（DoubleBuffered 是受保护的属性）。</summary>
        public static void SetDoubleBuffered(Control control, bool value)
        {
            PropertyInfo p = typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            p.SetValue(control, value, null);
        }

        /// <summary>在后台下载图片，下载好后以该图片调用 callback；失败时不调用。</summary>
        public void DownloadImage(string url, Action<Image> callback)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                Image image;
                try
                {
                    using (var client = new WebClient())
                    using (var stream = new MemoryStream(client.DownloadData(url)))
                    {
                        image = new Bitmap(stream);
                    }
                }
                catch (Exception)
                {
                    return;
                }
                callback(image);
            });
        }

        /// <summary>发出 GET 请求，返回回应；失败时为 null。</summary>
        public WebResponse doGet(string url)
        {
            try
            {
                return WebRequest.Create(url).GetResponse();
            }
            catch (WebException ex)
            {
                return ex.Response;
            }
        }

        /// <summary>读出回应的正文（按回应给出的字符集，缺省 UTF-8）并关闭回应；response 为 null 时为空串。</summary>
        public string GetResponseBody(WebResponse response)
        {
            if (response == null)
            {
                return string.Empty;
            }
            using (response)
            {
                Encoding encoding = Encoding.UTF8;
                var http = response as HttpWebResponse;
                if (http != null && !string.IsNullOrEmpty(http.CharacterSet))
                {
                    try
                    {
                        encoding = Encoding.GetEncoding(http.CharacterSet);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
                using (var reader = new StreamReader(response.GetResponseStream(), encoding))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
