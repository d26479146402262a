namespace HouseClient
{
    /// <summary>
    /// 从房源网址中取房源编号。
    /// </summary>
    public static class HouseIdHelper
    {
        /// <summary>
        /// 最后一个 start 之后、其后第一个 end 之前的文字（没有 end 时取到末尾），
        /// 如 ("http://a.com/sale/123.html", '/', '.') 得 "123"；没有 start 时为空串。
        /// </summary>
        public static string Substring(string source, char start, char end)
        {
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }
            int i = source.LastIndexOf(start);
            if (i < 0)
            {
                return string.Empty;
            }
            int j = source.IndexOf(end, i + 1);
            return j < 0 ? source.Substring(i + 1) : source.Substring(i + 1, j - i - 1);
        }

        /// <summary>来源网址中的房源编号：去掉查询串后，最后一段路径的文件名（不含扩展名）。</summary>
        public static string GetHouseIdFromSourceUrl(string websiteKey, string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }
            int q = url.IndexOfAny(new[] { '?', '#' });
            return Substring((q < 0 ? url : url.Substring(0, q)).TrimEnd('/'), '/', '.');
        }
    }
}
