namespace HouseClient
{
    /// <summary>
    /// 内网抓取工具的一个网站（CaptureConfig.xml 中的一项）
    /// </summary>
    public class CaptureConfig
    {
        /// <summary>网站名（抓取工具按名字选抓取类）</summary>
        public string Name;

        /// <summary>登录地址</summary>
        public string Url;

        /// <summary>房源明细页地址中的一段（用来认出明细页）</summary>
        public string InfoUrl;

        /// <summary>网页编码</summary>
        public string Encode = "utf-8";

        /// <summary>打开前要输入密码</summary>
        public bool NeedPassword;
    }
}
