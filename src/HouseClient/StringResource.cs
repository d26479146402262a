using System.Configuration;

namespace HouseClient
{
    /// <summary>
    /// 提示信息和服务器地址
    /// </summary>
    public static class StringResource
    {
        private static string _serverHost = ConfigurationManager.AppSettings["ServerHost"] ?? "http://127.0.0.1:8087/";

        /// <summary>
        /// 服务器地址（以 / 结尾）：设置 ServerHost，默认为本机的服务器
        /// </summary>
        public static string ServerHost
        {
            get { return _serverHost; }
            set { _serverHost = value; }
        }

        /// <summary>
        /// 客服电话（设置 ServicePhone）
        /// </summary>
        public static string ServicePhone
        {
            get { return ConfigurationManager.AppSettings["ServicePhone"] ?? string.Empty; }
        }

        /// <summary>
        /// 网站续费的网址（{0} 为网站Id，相对于服务器地址）
        /// </summary>
        public const string OnlinePayBySiteIdUrl = "user/pay.aspx?siteid={0}";

        /// <summary>
        /// 升级程序下载权限文件的网址
        /// </summary>
        public static string AuthoritiesDownloadUrl
        {
            get { return ServerHost + "upgrade/authorities.aspx"; }
        }

        /// <summary>
        /// 图片原图备份的扩展名（加在图片文件名后）
        /// </summary>
        public const string ImageExtName = ".bak";

        /// <summary>
        /// 网站返回的页面不能识别
        /// </summary>
        public const string FormError = "网站页面已变化或返回错误，请稍后再试";

        /// <summary>
        /// 网站上没有房源所在的区域
        /// </summary>
        public const string AreaError = "网站上找不到房源所在的区域，请检查房源的区域";

        /// <summary>
        /// 网站登录失败
        /// </summary>
        public const string LoginErrorUser = "用户名或密码错误";

        /// <summary>
        /// 网站要求验证手机（{0} 为网站名称）
        /// </summary>
        public const string CheckMobileInfo = "请先登录[{0}]完成手机验证";
    }
}
