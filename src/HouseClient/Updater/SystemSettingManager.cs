namespace HouseClient.Updater
{
    /// <summary>
    /// 客户端版本设置
    /// </summary>
    public static class SystemSettingManager
    {
        private static readonly SystemSetting _setting = new SystemSetting();

        public static SystemSetting Setting
        {
            get { return _setting; }
        }
    }
}
