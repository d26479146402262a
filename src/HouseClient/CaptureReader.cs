using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using HouseClient.WebInfoExtracter;

namespace HouseClient
{
    /// <summary>
    /// 内网抓取（ZdCapture、TorrorixCapture、H0579Capture、GuodafdcCapture 共用）：从浏览器里打开的房源明细页读出房源，
    /// 交给回调。各公司内网的页面没有样子可依，所以只按“标签：值”读：值在标签同一格的冒号后，
    /// 或者标签单独一格时在下一格；没有的标签不填。图片取页面上的全部图片。
    /// </summary>
    public class CaptureReader
    {
        /// <summary>
        /// 读浏览器当前的明细页（连同各框架）写进 data；读出了房源才调用 callback(data)。
        /// </summary>
        public static void Capture(WebBrowser browser, HouseData data, Action<HouseData> callback)
        {
            string url = browser.Url != null ? browser.Url.AbsoluteUri : null;
            if (Read(GetHtml(browser.Document), url, data))
            {
                callback(data);
            }
            else
            {
                LogManager.Error("Capture: 明细页上没有读到房源 " + url);
            }
        }

        /// <summary>网页和它各框架的 HTML 连在一起；读不到的框架（如跨域）跳过。</summary>
        static string GetHtml(HtmlDocument doc)
        {
            StringBuilder html = new StringBuilder();
            if (doc == null)
            {
                return string.Empty;
            }
            foreach (HtmlElement root in doc.GetElementsByTagName("html"))
            {
                html.Append(root.OuterHtml);
            }
            if (doc.Window != null)
            {
                foreach (HtmlWindow frame in doc.Window.Frames)
                {
                    try
                    {
                        html.Append(GetHtml(frame.Document));
                    }
                    catch (Exception ex)
                    {
                        LogManager.Error("Capture.GetHtml frame", ex);
                    }
                }
            }
            return html.ToString();
        }

        /// <summary>标签（去掉空白后整格相同）和读到它时填的字段</summary>
        static readonly Dictionary<string, Action<HouseData, string>> Fields = new Dictionary<string, Action<HouseData, string>>();

        static void Field(Action<HouseData, string> set, params string[] labels)
        {
            foreach (string label in labels)
            {
                Fields[label] = set;
            }
        }

        static CaptureReader()
        {
            Field((d, v) => d.Title = v, "标题", "房源标题");
            Field((d, v) => d.UserDefineCode = v, "房源编号", "房源号", "编号");
            Field((d, v) => { d.DataType = HouseDataType.Sell; d.Price = d.GetPrice(v); }, "售价", "总价");
            Field((d, v) => { d.DataType = HouseDataType.Rent; d.Price = d.GetPrice(v); }, "租金", "月租");
            Field((d, v) => d.BuildArea = d.GetAreaSize(v), "建筑面积", "面积");
            Field((d, v) => d.HouseType = new HouseType(v), "户型", "房型");
            Field((d, v) => d.HouseFloor = HouseFloor.Create1(v), "楼层");
            Field((d, v) => d.HouseOri = v, "朝向");
            Field((d, v) => d.FitmentType = v, "装修");
            Field((d, v) => d.AreaName = v, "小区", "小区名称", "楼盘");
            Field((d, v) => d.Wymc = v, "区域", "城区");
            Field((d, v) => d.CommName = v, "地段", "商圈");
            Field((d, v) => d.Address = v, "地址");
            Field((d, v) => { Match y = Regex.Match(v, @"(19|20)\d\d"); if (y.Success) d.HouseAge = int.Parse(y.Value); }, "建筑年代", "年代");
            Field((d, v) => d.Privilege = v, "产权");
            Field((d, v) => d.Content = v, "房源描述", "描述");
            Field((d, v) => d.CustomerData.Customer = v, "业主", "联系人");
            Field((d, v) => d.CustomerData.CustomerTel = v, "联系电话", "电话");
        }

        /// <summary>
        /// 从明细页的 HTML 读出房源写进 data：各标签的字段（同一标签只取第一个）、图片（相对地址按 url 补全），
        /// 没有“标题”时用网页标题，没有“房源编号”时用地址中的 fyhao。至少读出一个标签时返回 true。
        /// </summary>
        public static bool Read(string html, string url, HouseData data)
        {
            if (string.IsNullOrEmpty(html))
            {
                return false;
            }
            data.CurrentUrl = url;
            html = Regex.Replace(html, @"<(script|style)\b.*?</\1\s*>|<!--.*?-->", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            string title = null;
            List<string> cells = new List<string>();
            foreach (string part in Regex.Split(html, @"<[^>]*>"))
            {
                string cell = HttpUtility.HtmlDecode(part).Replace('\u00a0', ' ').Replace('\u3000', ' ').Trim();
                if (cell.Length > 0)
                {
                    cells.Add(cell);
                }
            }
            Match t = Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (t.Success)
            {
                title = HttpUtility.HtmlDecode(t.Groups[1].Value).Trim();
            }

            List<Action<HouseData, string>> done = new List<Action<HouseData, string>>();
            for (int i = 0; i < cells.Count; i++)
            {
                int colon = cells[i].IndexOfAny(new char[] { '：', ':' });
                string label = Regex.Replace(colon < 0 ? cells[i] : cells[i].Substring(0, colon), @"\s", "");
                Action<HouseData, string> set;
                if (!Fields.TryGetValue(label, out set) || done.Contains(set))
                {
                    continue;
                }
                string value = colon < 0 ? string.Empty : cells[i].Substring(colon + 1).Trim();
                if (value.Length == 0 && i + 1 < cells.Count)
                {
                    value = cells[++i];
                }
                set(data, value);
                done.Add(set);
            }
            if (string.IsNullOrEmpty(data.Title))
            {
                data.Title = title;
            }
            if (string.IsNullOrEmpty(data.UserDefineCode))
            {
                data.UserDefineCode = HouseHelper.Instance.GetUrlParamByName(url, "fyhao");
            }

            foreach (Match img in Regex.Matches(html, @"<img\b[^>]*?\bsrc\s*=\s*[""']?([^""'\s>]+)", RegexOptions.IgnoreCase))
            {
                string src = FFHelper.GetAbsoluteUrl(HttpUtility.HtmlDecode(img.Groups[1].Value), url);
                if (src != null && src.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    HouseImage image = new HouseImage();
                    image.Image = src;
                    image.ImageType = HouseImageEnum.Normal;
                    data.AddPictureByHouseImage(image);
                }
            }
            return done.Count > 0;
        }
    }
}
