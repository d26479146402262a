namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 服务器版个人房源。
    /// </summary>
    public static class PSVManager
    {
        /// <summary>
        /// 服务器是否为本账号提供个人房源（服务器版）。登录时由服务器告知；本程序的服务器不提供，保持 false。
        /// </summary>
        public static bool SupportPerhouse;
    }
}
