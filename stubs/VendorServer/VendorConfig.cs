// Stand-in for the vendor's server (see VendorServer.cs): what a run configures it with.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Stubs.Vendor
{
    /// <summary>
    /// 替身服务器的配置：可登录的账号、其他用户（共享对象）、网站列表、升级版本、公告。
    /// 没有任何会员、服务期或发布许可的设置：登录的账号总是未付费的。
    /// </summary>
    [XmlRoot("vendor")]
    public class VendorConfig
    {
        public VendorUser Account = new VendorUser();

        /// <summary>
        /// 其他用户（按手机号共享房源的对象）
        /// </summary>
        [XmlArray("Users"), XmlArrayItem("User")]
        public List<VendorUser> Users = new List<VendorUser>();

        [XmlArray("Sites"), XmlArrayItem("Site")]
        public List<VendorSite> Sites = new List<VendorSite>();

        /// <summary>
        /// 升级检查回答的最新版本号；0 表示没有新版本
        /// </summary>
        public long LastVersion;

        [XmlArray("Notices"), XmlArrayItem("Notice")]
        public List<string> Notices = new List<string>();

        public string NotifyCode;

        public static VendorConfig Load(string path)
        {
            using (FileStream fs = File.OpenRead(path))
            {
                return (VendorConfig)new XmlSerializer(typeof(VendorConfig)).Deserialize(fs);
            }
        }
    }

    public class VendorUser
    {
        public int UserId = 1;
        public string UserName;
        public string Password;
        public string DisplayName;
        public string City;
        public string CityArea;
        public string MobileNO;
        /// <summary>
        /// HouseSaveMode 的名字（None、Local、Net ……）
        /// </summary>
        public string SaveModel;
    }

    public class VendorSite
    {
        public int SiteId;
        public string SiteName;
        public string SiteKeyName;
        public string SitePic;
        public string PostSiteCode;
        public int Price;
        public bool Free;
        public string RegUrl;

        /// <summary>
        /// 登录账号在该网站上的账号
        /// </summary>
        [XmlArray("Accounts"), XmlArrayItem("Account")]
        public List<HouseClient.PostWebSiteUser> Accounts = new List<HouseClient.PostWebSiteUser>();
    }
}
