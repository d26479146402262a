/*
 * Drives client self-update through a separate updater program in the folder given by
 * HouseAreaManager.GetCurrentPath. GetUpdaterConfig asks the upgrade server for an XML description
 * of the latest release and maps the UpdateConfig node's attributes onto an UpdaterConfig.
 * StartUpdater() launches the updater executable with the client's details packed into one encoded
 * argument, or focuses an already running copy instead. The overload taking a callback starts a
 * shared background UpdaterThread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using HouseClientHelper;
using Gipmis.Client.Utils;
using System.Text;
using System.Net;
using System.Windows.Forms;
using HouseClient;
using HouseCommon;
using System.Configuration;
using System.Web;

namespace HouseClient.Updater
{
    public class UpdaterManager
    {
        public static string UpdaterName = "AutoUpdater.exe";

        /// <summary>
        /// Resolved once when the type initializes, from HouseAreaManager.GetCurrentPath, so the
        /// path stays fixed for the process lifetime.
        /// </summary>
        public static readonly string UpdaterFileName = Path.Combine(HouseAreaManager.GetCurrentPath, UpdaterName);

        static UpdaterThread updaterThread = null ;

        public static void StartUpdater(OnUpdater onUpdater)
        {
            // Only the first call creates the thread object, so its onUpdater is the one kept;
            // later calls pass theirs without effect and call Start again on the same object.
            if (updaterThread == null)
                updaterThread = new UpdaterThread(onUpdater);
            updaterThread.Start();
        }

        /// <summary>
        /// Returns null if the response is empty or an error comes before the config is created;
        /// once ret exists, an error on a later attribute, such as a missing one, returns the
        /// partly filled config.
        /// </summary>
        public static UpdaterConfig GetUpdaterConfig()
        {
            UpdaterConfig ret = null;
            string reqUrl = string.Empty;
            try
            {
                SystemSetting setting = SystemSettingManager.Setting;
                reqUrl = UpgradeServerManager.GetUpgradeUrl(HttpUtility.UrlEncode(setting.ClientVersion.ToString()));

                LogManager.Error("GetUpdaterConfig url : " + reqUrl);
                WebResponse response = HouseHelper.Instance.doGet(reqUrl);
                string responseXml = HouseHelper.Instance.GetResponseBody(response);
                if (string.IsNullOrEmpty(responseXml))
                {
                    LogManager.Error("GetUpdaterConfig responseXml is null .");
                    return ret;
                }
                LogManager.Error("GetUpdaterConfig responseXml : " + responseXml);
                XmlDocument m_xmlDoc = new XmlDocument();
                m_xmlDoc.LoadXml(responseXml);     
          
                XmlNode node = m_xmlDoc.SelectSingleNode("//UpdateConfig");                   
                ret = new UpdaterConfig();
                XmlAttribute attribute = node.Attributes["LastVersion"];
                long version = 0;
                // A LastVersion that does not parse leaves 0.
                long.TryParse(attribute.Value, out version);
                ret.LastVersion = version;

                attribute = node.Attributes["FriendlyName"];
                ret.FriendlyName = attribute.Value ;

                attribute = node.Attributes["DownloadUrl"];
                ret.Path = attribute.Value;

                attribute = node.Attributes["MustUpdate"];
                // Convert.ToBoolean accepts only true or false in any letter case; a value such as
                // 1 throws and ends parsing here.
                ret.MustUpdate = Convert.ToBoolean(attribute.Value);

                attribute = node.Attributes["NeedRestart"];
                ret.NeedRestart = Convert.ToBoolean(attribute.Value);

                attribute = node.Attributes["Detail"];
                ret.Detail = attribute.Value;

                attribute = node.Attributes["FileSize"];
                ret.FileSize = Convert.ToInt64(attribute.Value);

                attribute = node.Attributes["MD5"];
                ret.MD5 = attribute.Value;

                attribute = node.Attributes["UpdaterDownloadUrl"];
                ret.UpdaterDownloadUrl = attribute.Value;

                attribute = node.Attributes["ExceptionPath"];
                ret.UpdateExceptionUrl = attribute.Value;

                attribute = node.Attributes["UpdaterVersion"];
                long updaterVersion = 0;
                long.TryParse(attribute.Value,out updaterVersion);
                ret.UpdaterVersion = updaterVersion ;
            }
            catch (Exception ex)
            {
                LogManager.Error("GetUpdaterConfig error .", ex);
            }
            return ret;
        }

        /// <summary>
        /// Builds the updater's command line: the StartupArgs text is turned into bytes with the
        /// system default encoding and then into one string by StringHelper.ToHexString.
        /// </summary>
        static string GetStartupArgs()
        {
            SystemSetting setting = SystemSettingManager.Setting;
            StartupArgs startupArgs = new StartupArgs();
            startupArgs.ApplicationPath = System.Windows.Forms.Application.ExecutablePath;
            startupArgs.ProcessID = Process.GetCurrentProcess().Id;
            startupArgs.ProcessName = "单多多";
            startupArgs.ClientType = setting.ClientType;
            startupArgs.DBConnection = string.Empty ;
            startupArgs.AuthoritiesDownloadUrl = StringResource.AuthoritiesDownloadUrl;
            startupArgs.ClientVersion = setting.ClientVersion;
            // True only when the "Debug" setting is given.
            startupArgs.Debug = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["Debug"]);
            // Built the same way as the URL GetUpdaterConfig requests.
            startupArgs.UpdateUrl = UpgradeServerManager.GetUpgradeUrl(HttpUtility.UrlEncode(setting.ClientVersion.ToString()));
            return StringHelper.ToHexString(Encoding.Default.GetBytes(startupArgs.ToString()));
        }

        public static void StartUpdater()
        {
            LogManager.Error(string.Format("StartUpdater start updater fullname : {0}",UpdaterFileName));
            // A missing updater shows a message and then throws; this exception is outside the try
            // below, so the caller must handle it.
            if (!File.Exists(UpdaterFileName))
            {
                MessageBox.Show("抱歉,没有找到升级程序,请您联系客服.");
                throw new Exception("没有找到更新程序.");
            }
            // Any process named after the file without its extension counts as running; the first
            // one's main window gets focus and no second copy starts.
            Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(UpdaterFileName));
            if (processes.Length > 0)
            {
                LogManager.Error(UpdaterFileName + " is running , count : " + processes.Length);
                FormsHelper.SetFocus(processes[0].MainWindowHandle);
                return;
            }
            try
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.Arguments = GetStartupArgs();
                processStartInfo.FileName = UpdaterFileName;
                processStartInfo.ErrorDialog = true;
                processStartInfo.UseShellExecute = true;

                processStartInfo.CreateNoWindow = true;
                // Runs from the same folder UpdaterFileName is built from.
                processStartInfo.WorkingDirectory = HouseAreaManager.GetCurrentPath;
                Process.Start(processStartInfo);
            }
            catch (Exception ex)
            {
                // Start failures are reported and logged, not rethrown.
                MessageBox.Show("抱歉,启动升级失败,请您联系客服.");
                LogManager.Error("StartUpdater error .", ex);
            }
        }
    }
}
