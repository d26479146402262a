namespace HouseClient.Updater
{
    /// <summary>
    /// 升级服务器地址
    /// </summary>
    public static class UpgradeServerManager
    {
        /// <summary>
        /// 取升级说明（UpdateConfig XML）的地址；version 为已编码的客户端版本号。
        /// 服务器为 SystemSetting.UpgradeServerHost，未设置时为 StringResource.ServerHost。
        /// </summary>
        public static string GetUpgradeUrl(string version)
        {
            string host = SystemSettingManager.Setting.UpgradeServerHost;
            if (string.IsNullOrEmpty(host))
            {
                host = StringResource.ServerHost;
            }
            return host.TrimEnd('/') + "/Handler/Upgrade.ashx?ver=" + version;
        }
    }
}
