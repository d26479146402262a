/*
 * Recovers a full phone number for a 58 listing whose desktop page masks it. GetWapUrl maps a
 * city-subdomain address to the m.58.com path. TryGetTelText downloads that page and takes the
 * first tel: link whose digits agree with the visible prefix and suffix of the masked text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 58 同城的电话：电脑版页面把个人房源的电话遮成“138****5678”，手机版（m.58.com）页面上的拨号链接是完整号码。
    /// </summary>
    public static class TC58WapHelper
    {
        /// <summary>
        /// 电脑版网址对应的手机版网址，如 http://bj.58.com/zufang/123x.shtml → http://m.58.com/bj/zufang/123x.shtml；
        /// 不是 58 城市分站网址时为空串。
        /// </summary>
        public static string GetWapUrl(string url)
        {
            Match m = Regex.Match(url ?? string.Empty, @"^https?://(\w+)\.58\.com/(.+)$", RegexOptions.IgnoreCase);
            // A host of "m" is already the mobile site, so like a non-58 address it gets no mobile
            // URL.
            if (!m.Success || m.Groups[1].Value.Equals("m", StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }
            return "http://m.58.com/" + m.Groups[1].Value + "/" + m.Groups[2].Value;
        }

        /// <summary>
        /// 取手机版页面上与遮住的号码 maskedText 前后几位相符的拨号号码（tel: 链接）。取到时 tel 为号码，
        /// telHtml 为替换电脑版号码的 span。referer 为空时用 url。
        /// </summary>
        public static bool TryGetTelText(string url, string maskedText, string referer, out string telHtml, out string tel)
        {
            telHtml = string.Empty;
            tel = string.Empty;
            string wapUrl = GetWapUrl(url);
            if (wapUrl.Length == 0)
            {
                return false;
            }
            string html = null;
            string responseUrl = null;
            try
            {
                HousePostData post = new HousePostData(Encoding.UTF8, new HttpClient(null, Encoding.UTF8));
                post.DownloadString(wapUrl, string.IsNullOrEmpty(referer) ? url : referer, (Dictionary<string, string>)null, out html, out responseUrl);
            }
            catch (Exception ex)
            {
                // Download failures are logged and reported as no number instead of being thrown.
                RemindLogManager.Error("TC58WapHelper " + wapUrl, ex);
                return false;
            }
            string masked = Regex.Replace(maskedText ?? string.Empty, @"\s", "");
            // For example "138****5678" splits into prefix 138 and suffix 5678. Text not in the
            // digits-stars-digits form leaves mm unmatched, and then the first tel: link is
            // accepted as is.
            Match mm = Regex.Match(masked, @"^(\d*)\*+(\d*)$");
            foreach (Match m in Regex.Matches(html ?? string.Empty, @"tel:([\d\-]{7,})", RegexOptions.IgnoreCase))
            {
                // Dashes are removed, so "138-1234-5678" is compared as 13812345678.
                string number = m.Groups[1].Value.Replace("-", "");
                if (mm.Success && !(number.StartsWith(mm.Groups[1].Value) && number.EndsWith(mm.Groups[2].Value)))
                {
                    continue;
                }
                tel = number;
                telHtml = "<span class=\"tel-num tel-num-geren pl30 f30\">" + HttpUtility.HtmlEncode(number) + "</span>";
                return true;
            }
            return false;
        }
    }
}
