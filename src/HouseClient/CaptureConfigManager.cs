using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// 内网抓取工具的网站列表，读自程序目录的 CaptureConfig.xml
    /// </summary>
    public class CaptureConfigManager
    {
        private static readonly CaptureConfigManager _instance = new CaptureConfigManager();

        public static CaptureConfigManager Instance
        {
            get { return _instance; }
        }

        private List<CaptureConfig> _configs;

        /// <summary>配置文件</summary>
        public static string ConfigFile
        {
            get { return Path.Combine(HouseAreaManager.GetCurrentPath, "CaptureConfig.xml"); }
        }

        /// <summary>全部网站（没读过时先读）</summary>
        public List<CaptureConfig> Configs
        {
            get
            {
                if (_configs == null)
                {
                    Initial();
                }
                return _configs;
            }
        }

        /// <summary>读配置文件；没有或读不出时列表为空。</summary>
        public void Initial()
        {
            List<CaptureConfig> list = new List<CaptureConfig>();
            try
            {
                if (File.Exists(ConfigFile))
                {
                    using (FileStream fs = File.OpenRead(ConfigFile))
                    {
                        list = (List<CaptureConfig>)new XmlSerializer(typeof(List<CaptureConfig>)).Deserialize(fs);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error("CaptureConfigManager.Initial", ex);
            }
            _configs = list;
        }

        /// <summary>名字为 name 的网站，没有时为 null。</summary>
        public CaptureConfig GetCaptureConfig(string name)
        {
            return Configs.Find(c => c.Name == name);
        }

        /// <summary>
        /// 代码里写死的内网服务器地址换成 app.config 的 CaptureServerHost（默认本机 127.0.0.1）的主机，
        /// 端口和路径不变，这样运行和测试都不会访问那些地址。
        /// </summary>
        public static string LocalUrl(string url)
        {
            string host = ConfigurationManager.AppSettings["CaptureServerHost"];
            UriBuilder builder = new UriBuilder(url);
            builder.Host = string.IsNullOrEmpty(host) ? "127.0.0.1" : host;
            return builder.Uri.ToString();
        }
    }
}
