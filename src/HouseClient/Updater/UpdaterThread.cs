using System;
using System.Threading;

namespace HouseClient.Updater
{
    /// <summary>
    /// 后台检查升级：服务器的最新版本高于本客户端版本时 needUpgrade 为 true
    /// </summary>
    public class UpdaterThread
    {
        private readonly OnUpdater _onUpdater;

        public UpdaterThread(OnUpdater onUpdater)
        {
            _onUpdater = onUpdater;
        }

        /// <summary>
        /// 每次调用都在新的后台线程上检查一次；取不到升级说明时视为不需升级
        /// </summary>
        public void Start()
        {
            Thread t = new Thread(() =>
            {
                bool needUpgrade = false;
                try
                {
                    UpdaterConfig config = UpdaterManager.GetUpdaterConfig();
                    needUpgrade = config != null && config.LastVersion > SystemSettingManager.Setting.ClientVersion;
                }
                catch (Exception ex)
                {
                    LogManager.Error("UpdaterThread", ex);
                }
                if (_onUpdater != null)
                {
                    _onUpdater(needUpgrade);
                }
            });
            t.IsBackground = true;
            t.Start();
        }
    }
}
