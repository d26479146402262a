/*
 * Keeps, for each list kind, the regular expressions that recognise a site's house detail pages.
 * URLs are tested against them in the order they were added; the first pattern that matches wins
 * and is handed back to the caller.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 可采集的网站：站点标识、名称、各列表种类的房源明细页网址规则（第一组为房源编号）。
    /// </summary>
    public class WebSite
    {
        /// <summary>站点标识（与发布、读页面用的标识相同）</summary>
        public string EnName;
        public string Name;

        private readonly Dictionary<WebSiteType, List<Regex>> _infoUrlRegs = new Dictionary<WebSiteType, List<Regex>>();

        public void AddInfoUrlReg(WebSiteType type, string pattern)
        {
            if (!_infoUrlRegs.ContainsKey(type))
            {
                _infoUrlRegs[type] = new List<Regex>();
            }
            // Patterns are case-insensitive, and each call adds a pattern without replacing the
            // earlier ones for that kind.
            _infoUrlRegs[type].Add(new Regex(pattern, RegexOptions.IgnoreCase));
        }

        /// <summary>网址是不是这个网站该种类的房源明细页；是时 reg 为匹配的规则</summary>
        public bool CheckIsRightUrl(string url, WebSiteType type, out Regex reg)
        {
            reg = null;
            List<Regex> regs;
            // An empty URL, or a kind with no registered patterns, returns false and leaves reg
            // null.
            if (string.IsNullOrEmpty(url) || !_infoUrlRegs.TryGetValue(type, out regs))
            {
                return false;
            }
            foreach (Regex r in regs)
            {
                if (r.IsMatch(url))
                {
                    reg = r;
                    return true;
                }
            }
            return false;
        }

        /// <summary>同上（有的调用写成 ref）</summary>
        public bool CheckIsRightUrl(string url, WebSiteType type, ref Regex reg, bool refForm = true)
        {
            // Delegates to the out overload, so reg is overwritten and becomes null when nothing
            // matches.
            return CheckIsRightUrl(url, type, out reg);
        }
    }
}
