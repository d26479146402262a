using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// 用户的发布和采集设置，保存在用户目录的 PostEnableSite.xml；每次修改都保存
    /// </summary>
    public class PostEnableSiteManage
    {
        private static PostEnableSiteManage _instance;
        private static readonly object _lock = new object();

        /// <summary>
        /// 当前用户的设置（换了用户就重新读取）
        /// </summary>
        public static PostEnableSiteManage Instance
        {
            get
            {
                lock (_lock)
                {
                    string file = Path.Combine(CityManager.UserPath, "PostEnableSite.xml");
                    if (_instance == null || _instance._file != file)
                    {
                        _instance = new PostEnableSiteManage(file);
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// 保存的内容
        /// </summary>
        public class Setting
        {
            public List<string> SiteList = new List<string>();
            public List<string> AllSiteList = new List<string>();
            public List<string> LastPostSites = new List<string>();
            public int PostType;
            public int PostMinute;
            public int PostSelectedIndex;
            public List<Size> RefreshTimes = new List<Size>();
            public int SellSearchType;
            public int RentSearchType;
            public string[] SellUnColumns;
            public string[] RentUnColumns;
            public int HouseNo = 1;
            public string Wymc;
            public string CommonName;
            public bool IsWater;
            public string InnerCapture;
            public bool IsCaptureClear58Js;
            public bool IsCaptureClear58Iframe;
            public bool IsCaptureClearGanjiJs;
            public bool IsCaptureClearGanjiIframe;
            public string LastSellSite;
            public string LastRentSite;
        }

        private readonly string _file;
        private readonly Setting _setting;

        private PostEnableSiteManage(string file)
        {
            _file = file;
            _setting = new Setting();
            if (File.Exists(file))
            {
                using (FileStream fs = File.OpenRead(file))
                {
                    _setting = (Setting)new XmlSerializer(typeof(Setting)).Deserialize(fs);
                }
            }
        }

        private void Save()
        {
            lock (_lock)
            {
                using (FileStream fs = File.Create(_file))
                {
                    new XmlSerializer(typeof(Setting)).Serialize(fs, _setting);
                }
            }
        }

        /// <summary>
        /// 发布设置改变后调用（发布网站设置窗体）
        /// </summary>
        public Action PostSiteChanged;

        /// <summary>
        /// 允许发布的网站；为空时不限制
        /// </summary>
        public List<string> SiteList
        {
            get { return _setting.SiteList; }
        }

        /// <summary>
        /// 发布网站设置中列出的全部网站
        /// </summary>
        public List<string> AllSiteList
        {
            get { return _setting.AllSiteList; }
        }

        /// <summary>
        /// 账号方式：0 全部账号，1 指定账号
        /// </summary>
        public int PostType
        {
            get { return _setting.PostType; }
        }

        /// <summary>
        /// 发布间隔（分钟）
        /// </summary>
        public int PostMinute
        {
            get { return _setting.PostMinute; }
        }

        /// <summary>
        /// 上次选择的发布方式
        /// </summary>
        public int PostSelectedIndex
        {
            get { return _setting.PostSelectedIndex; }
        }

        /// <summary>
        /// 预约刷新时间：Width 为小时，Height 为分钟
        /// </summary>
        public List<Size> RefreshTimes
        {
            get { return _setting.RefreshTimes; }
        }

        /// <summary>
        /// 保存发布选择：网站、账号方式、间隔分钟、发布方式
        /// </summary>
        public void Update(List<string> siteNames, int postType, int postMinute, int postSelectedIndex)
        {
            _setting.LastPostSites = siteNames;
            _setting.PostType = postType;
            _setting.PostMinute = postMinute;
            _setting.PostSelectedIndex = postSelectedIndex;
            Save();
        }

        /// <summary>
        /// 保存预约刷新时间和间隔分钟
        /// </summary>
        public void UpdateRefreshInfo(List<Size> refreshTimes, int minutes)
        {
            _setting.RefreshTimes = refreshTimes;
            _setting.PostMinute = minutes;
            Save();
        }

        /// <summary>
        /// 保存允许发布的网站（发布网站设置窗体）
        /// </summary>
        public void UpdateSiteList(List<string> siteList, List<string> allSiteList)
        {
            _setting.SiteList = siteList;
            _setting.AllSiteList = allSiteList;
            Save();
        }

        public int SellSearchType
        {
            get { return _setting.SellSearchType; }
            set { _setting.SellSearchType = value; Save(); }
        }

        public int RentSearchType
        {
            get { return _setting.RentSearchType; }
            set { _setting.RentSearchType = value; Save(); }
        }

        /// <summary>
        /// 出售列表隐藏的列
        /// </summary>
        public string[] SellUnColumns
        {
            get { return _setting.SellUnColumns; }
            set { _setting.SellUnColumns = value; Save(); }
        }

        /// <summary>
        /// 出租列表隐藏的列
        /// </summary>
        public string[] RentUnColumns
        {
            get { return _setting.RentUnColumns; }
            set { _setting.RentUnColumns = value; Save(); }
        }

        /// <summary>
        /// 下一个房源编号
        /// </summary>
        public int HouseNo
        {
            get { return _setting.HouseNo; }
        }

        /// <summary>
        /// 用掉一个房源编号
        /// </summary>
        public void UpdateHouseNo()
        {
            _setting.HouseNo++;
            Save();
        }

        /// <summary>
        /// 上次录入的区域
        /// </summary>
        public string Wymc
        {
            get { return _setting.Wymc; }
        }

        /// <summary>
        /// 上次录入的小区
        /// </summary>
        public string CommonName
        {
            get { return _setting.CommonName; }
        }

        /// <summary>
        /// 记下录入的区域和小区
        /// </summary>
        public void UpdateWymc(string wymc, string commonName)
        {
            _setting.Wymc = wymc;
            _setting.CommonName = commonName;
            Save();
        }

        /// <summary>
        /// 图片是否加水印
        /// </summary>
        public bool IsWater
        {
            get { return _setting.IsWater; }
            set { _setting.IsWater = value; Save(); }
        }

        /// <summary>
        /// 内网采集的配置名称
        /// </summary>
        public string InnerCapture
        {
            get { return _setting.InnerCapture; }
            set { _setting.InnerCapture = value; Save(); }
        }

        public bool IsCaptureClear58Js
        {
            get { return _setting.IsCaptureClear58Js; }
            set { _setting.IsCaptureClear58Js = value; Save(); }
        }

        public bool IsCaptureClear58Iframe
        {
            get { return _setting.IsCaptureClear58Iframe; }
            set { _setting.IsCaptureClear58Iframe = value; Save(); }
        }

        public bool IsCaptureClearGanjiJs
        {
            get { return _setting.IsCaptureClearGanjiJs; }
            set { _setting.IsCaptureClearGanjiJs = value; Save(); }
        }

        public bool IsCaptureClearGanjiIframe
        {
            get { return _setting.IsCaptureClearGanjiIframe; }
            set { _setting.IsCaptureClearGanjiIframe = value; Save(); }
        }

        /// <summary>
        /// 上次采集的出售网站
        /// </summary>
        public string LastSellSite
        {
            get { return _setting.LastSellSite; }
            set { _setting.LastSellSite = value; Save(); }
        }

        /// <summary>
        /// 上次采集的出租网站
        /// </summary>
        public string LastRentSite
        {
            get { return _setting.LastRentSite; }
            set { _setting.LastRentSite = value; Save(); }
        }
    }
}
