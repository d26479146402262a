/*
 * Reads site login settings from LoginConfig.xml in the folder given by CityManager.ZalvavanPath
 * and serves them by key through one lazily created instance. Initial must run before
 * GetLoginConfig, because the dictionary stays null until then.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using HouseCommon;
using HouseClient;
using HouseClientHelper.Common;

namespace HouseClient 
{
    /// <summary>
    /// 保存自动登录网站的配置信息
    /// </summary>
    public class AutoLoginConfigManager
    {
        Dictionary<string, AutoLoginConfig> _list = null;
        string _filePath = null;
        private static AutoLoginConfigManager _instance = null;
        private AutoLoginConfigManager()
        {
            _filePath = CityManager.ZalvavanPath;
        }
        public void Initial()
        {
            // Each call builds a fresh dictionary, so reloading drops entries no longer in the
            // file.
            _list = new Dictionary<string, AutoLoginConfig>();
            XmlDocument document = new XmlDocument();
            document.Load(Path.Combine(_filePath, "LoginConfig.xml"));
            XmlElement rootNode = document.DocumentElement;
            // Only direct "site" children of the root element are read.
            foreach (XmlNode node in rootNode.SelectNodes("site"))
            {
                AutoLoginConfig config = new AutoLoginConfig(node);
                // Indexer assignment means a later site with a duplicate Key replaces the earlier
                // one.
                _list[config.Key] = config;
            }
        }
        public AutoLoginConfig GetLoginConfig(string key)
        {
            AutoLoginConfig config = null;
            // An unknown key leaves config null, so callers get null.
            _list.TryGetValue(key, out config);
            return config;
        }
        public static AutoLoginConfigManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new AutoLoginConfigManager();
                return _instance;
            }
        }

    }
}
