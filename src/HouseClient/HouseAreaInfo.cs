namespace HouseClient
{
    /// <summary>
    /// 小区名称和拼音（自动完成用）
    /// </summary>
    public class HouseAreaInfo
    {
        /// <summary>
        /// 小区名称
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 全拼音
        /// </summary>
        public string Py { get; set; }

        /// <summary>
        /// 拼音首字母
        /// </summary>
        public string ShortPy { get; set; }
    }
}
