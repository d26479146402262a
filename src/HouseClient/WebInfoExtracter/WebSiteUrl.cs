namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 网站的一个房源列表：出售或出租，列表页网址（{0} 为城市拼音），可采集的房源类型。
    /// </summary>
    public class WebSiteUrl
    {
        public WebSite WebSite;
        public WebSiteType WebSiteType;
        /// <summary>列表的标识（同一网站有几个列表时用来区分）；空时用网站的标识</summary>
        public string Key;
        /// <summary>列表的名称；空时显示网站名称</summary>
        public string ListName;
        /// <summary>列表页网址，{0} 为城市拼音</summary>
        public string Url;
        /// <summary>可采集的房源类型，HouseDataMainType 的位；0 为只有住宅</summary>
        public int ExpType;
    }
}
