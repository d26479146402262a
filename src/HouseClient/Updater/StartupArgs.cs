/*
 * Carries the settings a client hands to the auto-updater at startup: debug flag, local version,
 * client type, application path, process ID and name, update and permission-file URLs, and
 * database connection. ToString renders them as one XML-like element.
 */
using System;
using System.Text;
namespace HouseClient.Updater
{
    /// <summary>
    /// 客户端启动自动更新参数
    /// </summary>
    [Serializable]
    public class StartupArgs
    {
        /// <summary>
        /// 是否调试
        /// </summary>
        public bool Debug { get; set; }
        /// <summary>
        /// 本地客户端版本号
        /// </summary>
        public long ClientVersion { get; set; }
        /// <summary>
        /// 客户端类型
        /// </summary>
        public string ClientType { get; set; }
        /// <summary>
        /// 应用程序路径
        /// </summary>
        public string ApplicationPath { get; set; }
        /// <summary>
        /// 客户端进程ID
        /// </summary>
        public int ProcessID { get; set; }
        /// <summary>
        /// 进程名称
        /// </summary>
        public string ProcessName { get; set; }
        /// <summary>
        /// 升级地址
        /// </summary>
        public string UpdateUrl { get; set; }
        /// <summary>
        /// 权限文件下载地址
        /// </summary>
        public string AuthoritiesDownloadUrl { get; set; }
        /// <summary>
        /// 数据库连接
        /// </summary>
        public string DBConnection { get; set; }

        /// <summary>
        /// Each value is written inside double quotes as its ToString text, with no escaping. A
        /// quote or angle bracket inside a string property ends up verbatim in the output. A null
        /// string property appears as an empty attribute value.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The trailing space after the tag name and after each attribute keeps the attributes
            // apart. The final attribute closes the element with "/>", e.g. Debug="False"
            // ClientVersion="3" ... DBConnection="x" />.
            sb.Append( "<StartupArgs ");
            sb.AppendFormat("Debug=\"{0}\" ", this.Debug);
            sb.AppendFormat("ClientVersion=\"{0}\" ", this.ClientVersion);
            sb.AppendFormat("ClientType=\"{0}\" ", this.ClientType);
            sb.AppendFormat("ApplicationPath =\"{0}\" ", this.ApplicationPath);
            sb.AppendFormat("ProcessID=\"{0}\" ", this.ProcessID);
            sb.AppendFormat("ProcessName=\"{0}\" ", this.ProcessName);
            sb.AppendFormat("UpdateUrl=\"{0}\" ", this.UpdateUrl);
            sb.AppendFormat("AuthoritiesDownloadUrl=\"{0}\" ", this.AuthoritiesDownloadUrl);
            sb.AppendFormat("DBConnection=\"{0}\" /> ", this.DBConnection);
            return sb.ToString();
        }
    }
}
