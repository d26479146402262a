/*
 * Keeps one user's personal-listing settings in static fields, backed by ExtracterConfig.xml in
 * CityManager.UserPath. Every property getter and setter first calls EnsureLoaded, which reloads
 * when the user path differs from the one last loaded, so a path change discards unsaved changes.
 * Setters replace null with an empty value. Getters return the live lists and dictionary, so
 * editing them changes the settings directly. Save writes the same element layout that Load reads,
 * and RevertDefault resets everything and saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using HouseCommon;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 个人房源提醒的设置（每个用户一份，存在用户目录的 ExtracterConfig.xml）：版本、是否采集、是否桌面提醒、
    /// 采集的网站、按区域还是关键字、区域和地段、关键字、发布时间范围。改了之后 Save 才写盘。
    /// </summary>
    public static class ExtracterConfig
    {
        public const string FileName = "ExtracterConfig.xml";

        static readonly object _lock = new object();
        /// <summary>
        /// This is the path whose contents the fields now hold; it stays null until the first load.
        /// </summary>
        static string _loadedPath;

        static PerhouseVersionTypeEnum _perhouseVersionType;
        static bool _enableRemindPersonalHouse;
        static bool _enableNotify;
        static ExtracterByTypeEnum _extracterByType;
        static Dictionary<string, List<string>> _wymcAndCommDic;
        static List<string> _keywords;
        static List<string> _userRemindSites;
        static WithinTime _withinTime;

        static string FilePath
        {
            get { return Path.Combine(CityManager.UserPath, FileName); }
        }

        /// <summary>换了用户（目录不同）或第一次用时读入。</summary>
        static void EnsureLoaded()
        {
            // The path is computed outside the lock; comparing it with _loadedPath inside the lock
            // decides whether to reload.
            string path = FilePath;
            lock (_lock)
            {
                if (_loadedPath == path)
                {
                    return;
                }
                // Defaults are applied first, so a user without a file still gets a complete set
                // of settings.
                SetDefault();
                if (File.Exists(path))
                {
                    try
                    {
                        // Load casts elements without null checks, so a missing or malformed
                        // element throws. The catch then resets everything to defaults, so a
                        // partly valid file keeps none of its values.
                        Load(XDocument.Load(path).Root);
                    }
                    catch (Exception ex)
                    {
                        RemindLogManager.Error("读取个人房源设置失败", ex);
                        SetDefault();
                    }
                }
                // This is set even after a failed read, so a bad file is not reread on every
                // access until the user path changes.
                _loadedPath = path;
            }
        }

        static void SetDefault()
        {
            _perhouseVersionType = PerhouseVersionTypeEnum.客户端;
            _enableRemindPersonalHouse = true;
            _enableNotify = true;
            _extracterByType = ExtracterByTypeEnum.区域;
            _wymcAndCommDic = new Dictionary<string, List<string>>();
            _keywords = new List<string>();
            _userRemindSites = new List<string>();
            // By default both flags are on and collection is by area. No areas means the whole
            // city; there are no keywords or sites, and the time window is the last three days.
            _withinTime = new WithinTime { Value = 3, Unit = WithinTimeUnit.Day };
        }

        static void Load(XElement root)
        {
            _perhouseVersionType = (PerhouseVersionTypeEnum)Enum.Parse(typeof(PerhouseVersionTypeEnum), (string)root.Element("PerhouseVersionType"));
            _enableRemindPersonalHouse = (bool)root.Element("EnableRemindPersonalHouse");
            _enableNotify = (bool)root.Element("EnableNotify");
            _extracterByType = (ExtracterByTypeEnum)Enum.Parse(typeof(ExtracterByTypeEnum), (string)root.Element("ExtracterByType"));
            XElement w = root.Element("WithinTime");
            _withinTime = new WithinTime
            {
                Value = (int)w.Attribute("Value"),
                Unit = (WithinTimeUnit)Enum.Parse(typeof(WithinTimeUnit), (string)w.Attribute("Unit"))
            };
            _keywords = root.Element("Keywords").Elements("Keyword").Select(e => e.Value).ToList();
            _userRemindSites = root.Element("Sites").Elements("Site").Select(e => e.Value).ToList();
            _wymcAndCommDic = new Dictionary<string, List<string>>();
            foreach (XElement wymc in root.Element("Areas").Elements("Wymc"))
            {
                // If two Wymc elements share a Name, the later one's list wins.
                _wymcAndCommDic[(string)wymc.Attribute("Name")] = wymc.Elements("Comm").Select(e => e.Value).ToList();
            }
        }

        public static PerhouseVersionTypeEnum PerhouseVersionType
        {
            get { EnsureLoaded(); return _perhouseVersionType; }
            set { EnsureLoaded(); _perhouseVersionType = value; }
        }

        /// <summary>是否采集个人房源。</summary>
        public static bool EnableRemindPersonalHouse
        {
            get { EnsureLoaded(); return _enableRemindPersonalHouse; }
            set { EnsureLoaded(); _enableRemindPersonalHouse = value; }
        }

        /// <summary>有新房源时是否在桌面提醒。</summary>
        public static bool EnableNotify
        {
            get { EnsureLoaded(); return _enableNotify; }
            set { EnsureLoaded(); _enableNotify = value; }
        }

        public static ExtracterByTypeEnum ExtracterByType
        {
            get { EnsureLoaded(); return _extracterByType; }
            set { EnsureLoaded(); _extracterByType = value; }
        }

        /// <summary>选中的区域 → 该区域选中的地段（空表为整个区域）；没有区域时为全城。</summary>
        public static Dictionary<string, List<string>> WymcAndCommDic
        {
            get { EnsureLoaded(); return _wymcAndCommDic; }
            set { EnsureLoaded(); _wymcAndCommDic = value ?? new Dictionary<string, List<string>>(); }
        }

        public static List<string> Keywords
        {
            get { EnsureLoaded(); return _keywords; }
            set { EnsureLoaded(); _keywords = value ?? new List<string>(); }
        }

        /// <summary>选中的网站：站点标识，或“站点标识|房源子类型”（见 SpiderManager.TryParseSite）。</summary>
        public static List<string> UserRemindSites
        {
            get { EnsureLoaded(); return _userRemindSites; }
            set { EnsureLoaded(); _userRemindSites = value ?? new List<string>(); }
        }

        /// <summary>只要这段时间内发布的房源。</summary>
        public static WithinTime WithinTime
        {
            get { EnsureLoaded(); return _withinTime; }
            set { EnsureLoaded(); _withinTime = value ?? new WithinTime(); }
        }

        /// <summary>把当前设置写进用户目录。</summary>
        public static void Save()
        {
            // Loading first means that saving before any read writes the file's settings instead
            // of uninitialized fields.
            EnsureLoaded();
            lock (_lock)
            {
                // Booleans are written as true/false and enums by name, which Load's casts and
                // Enum.Parse read back. An area with a null list is written with no Comm children
                // and reads back as an empty list, meaning the whole area.
                XElement root = new XElement("ExtracterConfig",
                    new XElement("PerhouseVersionType", _perhouseVersionType.ToString()),
                    new XElement("EnableRemindPersonalHouse", _enableRemindPersonalHouse),
                    new XElement("EnableNotify", _enableNotify),
                    new XElement("ExtracterByType", _extracterByType.ToString()),
                    new XElement("WithinTime", new XAttribute("Value", _withinTime.Value), new XAttribute("Unit", _withinTime.Unit.ToString())),
                    new XElement("Keywords", _keywords.Select(k => new XElement("Keyword", k))),
                    new XElement("Sites", _userRemindSites.Select(s => new XElement("Site", s))),
                    new XElement("Areas", _wymcAndCommDic.Select(p => new XElement("Wymc", new XAttribute("Name", p.Key),
                        (p.Value ?? new List<string>()).Select(c => new XElement("Comm", c))))));
                new XDocument(root).Save(FilePath);
            }
        }

        /// <summary>恢复默认设置并写盘。</summary>
        public static void RevertDefault()
        {
            // Loading before the reset matters. Otherwise the EnsureLoaded inside Save could find
            // an unloaded path, read the file and overwrite the defaults just set.
            EnsureLoaded();
            lock (_lock)
            {
                SetDefault();
            }
            Save();
        }
    }
}
