/*
 * Holds the client type code, the client and updater version numbers and the upgrade server host;
 * every property is marked XmlIgnore, so XmlSerializer writes none of them.
 */
using System;
using System.Xml.Serialization;

namespace HouseClient.Updater
{
    [Serializable]
    public class SystemSetting
    {
        public SystemSetting()
        {
            ClientType = "2011010101";
            // new DateTime() is 0001-01-01 00:00:00, which formats as "00010101000000" and
            // converts to 10101000000.
            ClientVersion = Convert.ToInt64(new DateTime().ToString("yyyyMMddHHmmss"));
            UpdaterVersion = Convert.ToInt64(new DateTime().ToString("yyyyMMddHHmmss"));
        }

        [XmlIgnore()]
        public string ClientType { get; set; }
        [XmlIgnore()]
        public Int64 ClientVersion { get; set; }
        [XmlIgnore()]
        public Int64 UpdaterVersion { get; set; }
        [XmlIgnore()]
        public string UpgradeServerHost { get; set; }
    }
}
