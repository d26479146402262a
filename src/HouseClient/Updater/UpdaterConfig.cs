namespace HouseClient.Updater
{
    /// <summary>
    /// 升级服务器返回的升级说明
    /// </summary>
    public class UpdaterConfig
    {
        /// <summary>
        /// 最新版本号（yyyyMMddHHmmss）
        /// </summary>
        public long LastVersion { get; set; }
        public string FriendlyName { get; set; }
        /// <summary>
        /// 下载地址
        /// </summary>
        public string Path { get; set; }
        public bool MustUpdate { get; set; }
        public bool NeedRestart { get; set; }
        public string Detail { get; set; }
        public long FileSize { get; set; }
        public string MD5 { get; set; }
        public string UpdaterDownloadUrl { get; set; }
        public string UpdateExceptionUrl { get; set; }
        public long UpdaterVersion { get; set; }
    }
}
