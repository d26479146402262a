/*
 * Protobuf-serialized description of a posting site and the current user's accounts on it; the
 * numbered members 1–11 form the wire contract with the server, while IsDownload and the image are
 * local only. SiteImage loads the icon lazily from a per-site file under CityManager.CurrentPath.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using HouseCommon;
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 一个发布网站及当前用户在其上的账号、服务期；EnabledPost 和 ServiceEndTime 按服务器的回答
    /// </summary>
    [ProtoContract]
    public class PostWebSite
    {
        /// <summary>
        /// Matched by PostWebSiteManager lookups and stored as SiteId in post records.
        /// </summary>
        [ProtoMember(1)]
        public int SiteId;

        [ProtoMember(2)]
        public string SiteName;

        /// <summary>
        /// 网站标识（如 privilin、58vip）
        /// </summary>
        [ProtoMember(3)]
        public string SiteKeyName;

        /// <summary>
        /// 图标地址，相对 StringResource.ServerHost
        /// </summary>
        [ProtoMember(4)]
        public string SitePic;

        /// <summary>
        /// 主窗体上显示该网站图标的控件名
        /// </summary>
        [ProtoMember(5)]
        public string PostSiteCode;

        /// <summary>
        /// 服务价格，0 表示免费
        /// </summary>
        [ProtoMember(6)]
        public int Price;

        [ProtoMember(7)]
        public bool Free;

        /// <summary>
        /// 服务器是否允许向该网站发布（服务期内）
        /// </summary>
        [ProtoMember(8)]
        public bool EnabledPost;

        /// <summary>
        /// PostWebSiteManager.CheckCurrentUserIsVIP treats this as a candidate membership expiry,
        /// keeping the latest value.
        /// </summary>
        [ProtoMember(9)]
        public DateTime ServiceEndTime;

        /// <summary>
        /// 网站注册页
        /// </summary>
        [ProtoMember(10)]
        public string RegUrl;

        /// <summary>
        /// 用户在该网站的账号；没有账号时为空列表
        /// </summary>
        [ProtoMember(11)]
        public List<PostWebSiteUser> Users = new List<PostWebSiteUser>();

        /// <summary>
        /// Another name for Users; it returns the same list object.
        /// </summary>
        public List<PostWebSiteUser> SiteUsers
        {
            get { return Users; }
        }

        /// <summary>
        /// False when Users is null or empty.
        /// </summary>
        public bool HasAddedUser
        {
            get { return Users != null && Users.Count > 0; }
        }

        /// <summary>
        /// 图标已从服务器下载
        /// </summary>
        public bool IsDownload;

        /// <summary>
        /// 图标在本地的文件
        /// </summary>
        public string SiteImagePath
        {
            // Example: SiteKeyName "58vip" gives CurrentPath\SiteImages\58vip.png.
            get { return Path.Combine(Path.Combine(CityManager.CurrentPath, "SiteImages"), SiteKeyName + ".png"); }
        }

        private Image _siteImage;

        /// <summary>
        /// 图标；未设置时读本地文件，没有文件为 null
        /// </summary>
        public Image SiteImage
        {
            get
            {
                // Once loaded the image is cached; while the file is missing, each get checks
                // again.
                if (_siteImage == null && File.Exists(SiteImagePath))
                {
                    // 读入内存，不锁住文件
                    _siteImage = Image.FromStream(new MemoryStream(File.ReadAllBytes(SiteImagePath)));
                }
                return _siteImage;
            }
            set { _siteImage = value; }
        }
    }
}
