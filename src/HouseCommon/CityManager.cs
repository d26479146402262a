/*
 * Central lookup for paths and place data. Static members give the program, config and per-user
 * folders, and they parse the embedded City.txt and Site.txt tables once and cache them. Instance
 * holds per-user data read from the user's area.txt and is rebuilt whenever the user folder
 * changes. CheckSubArea adds districts and communities to that per-user list and rewrites the
 * file, and the Check methods read site rows to decide what a site accepts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using HouseClient;

namespace HouseCommon
{
    /// <summary>
    /// 城市管理：程序目录、用户目录，城市的区域、小区，网站可发布的类型和刷新
    /// </summary>
    public class CityManager
    {
        private static CityManager _instance;
        /// <summary>
        /// Guards the creation and replacement of _instance in Instance; the per-user list is
        /// locked separately, on itself.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// 程序所在目录（以目录分隔符结尾）
        /// </summary>
        public static string CurrentPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// 程序的配置目录（Menu.xml、LoginConfig.xml、school.xml）
        /// </summary>
        public static string ZalvavanPath
        {
            get
            {
                string path = Path.Combine(CurrentPath, "Zalvavan");
                // The folder is created on first read, so callers can write into the returned path
                // directly.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        /// <summary>
        /// 当前用户的目录：用户的数据、设置和日志都在这里；未登录时为 default
        /// </summary>
        public static string UserPath
        {
            get
            {
                HouseUser user = HouseGlobal.CurrentUser;
                // A null user and an empty user name both map to the shared "default" folder.
                string name = (user == null || string.IsNullOrEmpty(user.UserName)) ? "default" : user.UserName;
                // A user named abc gets Users\abc under the program folder; the folder is created
                // if it is missing.
                string path = Path.Combine(Path.Combine(CurrentPath, "Users"), name);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        /// <summary>
        /// 当前用户的实例（换了用户就重新读取）
        /// </summary>
        public static CityManager Instance
        {
            get
            {
                lock (_lock)
                {
                    string file = Path.Combine(UserPath, "area.txt");
                    // The cached instance is compared by its area.txt path, so a different
                    // signed-in user gets a freshly read instance while the same user reuses the
                    // cached one.
                    if (_instance == null || _instance._file != file)
                    {
                        _instance = new CityManager(file);
                    }
                    return _instance;
                }
            }
        }

        #region 城市、网站数据（City.txt、Site.txt）
        private static List<CityItem> _cityList;
        private static Dictionary<string, string[]> _siteList;

        /// <summary>
        /// City.txt 中的城市，子项为区域
        /// </summary>
        internal static List<CityItem> CityList
        {
            get
            {
                // Parsed once on first use and served from the cache afterwards.
                if (_cityList == null)
                {
                    var list = new List<CityItem>();
                    foreach (string[] cols in ReadData("City.txt"))
                    {
                        // Columns 0 to 3 go to Text, Pingyin, PyHead and the comma-separated
                        // district list; a row with fewer than four columns throws here.
                        var city = new CityItem { Text = cols[0], Pingyin = cols[1], PyHead = cols[2], ChildList = new List<CityItem>() };
                        foreach (string area in Split(cols[3]))
                        {
                            city.ChildList.Add(new CityItem { Text = area, Parent = city });
                        }
                        list.Add(city);
                    }
                    // Assigned only after the whole list is built, so the field never holds a
                    // half-filled list.
                    _cityList = list;
                }
                return _cityList;
            }
        }

        internal static CityItem GetCity(string city)
        {
            foreach (CityItem item in CityList)
            {
                // Exact, case-sensitive match on the city name; the first match wins.
                if (item.Text == city)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Site.txt 中的一行：网站|城市|出售类型|出租类型|可刷新；没有列出的网站返回 null
        /// </summary>
        internal static string[] GetSite(string siteKey)
        {
            if (_siteList == null)
            {
                // Site keys are matched ignoring case; if a key repeats in Site.txt, the later row
                // replaces the earlier one.
                var dict = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
                foreach (string[] cols in ReadData("Site.txt"))
                {
                    dict[cols[0]] = cols;
                }
                _siteList = dict;
            }
            string[] site = null;
            if (siteKey != null)
            {
                // TryGetValue would throw on a null key, so a null key returns null here instead.
                _siteList.TryGetValue(siteKey, out site);
            }
            return site;
        }

        private static IEnumerable<string[]> ReadData(string name)
        {
            // Tables are embedded resources named with the "HouseCommon." prefix, for example
            // "HouseCommon.City.txt".
            using (Stream stream = typeof(CityManager).Assembly.GetManifestResourceStream("HouseCommon." + name))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    // Blank lines and lines starting with # are skipped; the check runs after
                    // trimming, so an indented # line is skipped too.
                    if (line.Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    // Columns are split on | and each one is trimmed; empty columns are kept, so
                    // column positions stay fixed.
                    string[] cols = line.Split('|');
                    for (int i = 0; i < cols.Length; i++)
                    {
                        cols[i] = cols[i].Trim();
                    }
                    yield return cols;
                }
            }
        }

        internal static string[] Split(string text)
        {
            // Empty pieces are dropped: "A,,B," gives A and B, and an empty string gives an empty
            // array.
            return text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
        #endregion

        /// <summary>
        /// 用户录入过的区域和小区（保存在用户目录的 area.txt：区域|小区,小区）
        /// </summary>
        private readonly string _file;
        /// <summary>
        /// Districts the user has entered, each with its communities as children; the list is
        /// locked on itself while it is read or changed.
        /// </summary>
        private readonly List<CityItem> _areaList = new List<CityItem>();

        private CityManager(string file)
        {
            _file = file;
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                {
                    // Unlike the embedded tables, these lines are not trimmed; a line without |
                    // becomes a district with no communities.
                    string[] cols = line.Split('|');
                    // Lines with an empty district name, including blank lines, are skipped.
                    if (cols[0].Length == 0)
                    {
                        continue;
                    }
                    var area = new CityItem { Text = cols[0], ChildList = new List<CityItem>() };
                    if (cols.Length > 1)
                    {
                        foreach (string comm in Split(cols[1]))
                        {
                            area.ChildList.Add(new CityItem { Text = comm, Parent = area });
                        }
                    }
                    _areaList.Add(area);
                }
            }
        }

        private CityItem GetArea(string wymc)
        {
            foreach (CityItem area in _areaList)
            {
                if (area.Text == wymc)
                {
                    return area;
                }
            }
            return null;
        }

        /// <summary>
        /// 当前城市的区域：城市的区域，加上用户录入过的其他区域
        /// </summary>
        public string[] GetAreaList()
        {
            var list = new List<string>();
            // The city's own districts come first, in table order, followed by any user-entered
            // ones not already listed.
            string[] cityAreas = HouseGlobal.CurrentUser == null ? null : AreaConfig.GetAreaList(HouseGlobal.CurrentUser.City);
            if (cityAreas != null)
            {
                list.AddRange(cityAreas);
            }
            lock (_areaList)
            {
                foreach (CityItem area in _areaList)
                {
                    // The comparison is exact, so names that differ only in case or spacing both
                    // appear.
                    if (!list.Contains(area.Text))
                    {
                        list.Add(area.Text);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// 区域下用户录入过的小区
        /// </summary>
        public string[] GetCommonList(string wymc)
        {
            var list = new List<string>();
            lock (_areaList)
            {
                // An unknown district gives an empty array rather than null.
                CityItem area = GetArea(wymc);
                if (area != null)
                {
                    foreach (CityItem comm in area.ChildList)
                    {
                        list.Add(comm.Text);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// 记下区域和小区（保存房源时），以后 GetCommonList 可以列出
        /// </summary>
        public void CheckSubArea(string wymc, string commonName)
        {
            // A call without a district records nothing, even when a community is given.
            if (string.IsNullOrEmpty(wymc))
            {
                return;
            }
            lock (_areaList)
            {
                bool changed = false;
                CityItem area = GetArea(wymc);
                if (area == null)
                {
                    area = new CityItem { Text = wymc, ChildList = new List<CityItem>() };
                    _areaList.Add(area);
                    changed = true;
                }
                // A community is added only when the district has no child found under that name;
                // an empty name adds none.
                if (!string.IsNullOrEmpty(commonName) && area.GetChild(commonName) == null)
                {
                    area.ChildList.Add(new CityItem { Text = commonName, Parent = area });
                    changed = true;
                }
                // The file is rewritten only when something was added, and the write happens while
                // the lock is held, so concurrent calls cannot interleave their writes.
                if (changed)
                {
                    var lines = new List<string>(_areaList.Count);
                    foreach (CityItem a in _areaList)
                    {
                        var comms = new List<string>(a.ChildList.Count);
                        foreach (CityItem c in a.ChildList)
                        {
                            comms.Add(c.Text);
                        }
                        // Uses the same layout the constructor reads: a district A with
                        // communities X and Y is written as "A|X,Y", and one with no communities
                        // as "A|".
                        lines.Add(a.Text + "|" + string.Join(",", comms.ToArray()));
                    }
                    // The whole file is replaced each time with every district held in memory.
                    File.WriteAllLines(_file, lines.ToArray(), Encoding.UTF8);
                }
            }
        }

        /// <summary>
        /// 城市的拼音；城市不在 City.txt 中时返回 false，pinyin 为空
        /// </summary>
        public bool GetPinYin(string city, out string pinyin)
        {
            CityItem item = GetCity(city);
            // Reads the shared city table, so the result is the same for every user's instance.
            pinyin = item == null ? string.Empty : item.Pingyin;
            return item != null;
        }

        /// <summary>
        /// 网站是否可以发布这种类型的出售（isSell）或出租房源
        /// </summary>
        public bool CheckPostType(string siteKey, HouseDataMainType postType, bool isSell)
        {
            string[] site = GetSite(siteKey);
            // Column 2 lists sale types and column 3 lists rental types.
            string types = site == null ? null : site[isSell ? 2 : 3];
            if (string.IsNullOrEmpty(types))
            {
                // A site missing from Site.txt, or one with that column empty, accepts every type.
                return true;
            }
            foreach (string name in Split(types))
            {
                // Each listed name is parsed as a HouseDataMainType and ANDed with postType, so
                // one overlapping flag is enough: a listed value of 1 against a postType of 3
                // gives 1 & 3 = 1 and passes. A name that is not a member makes Enum.Parse throw.
                if (((int)Enum.Parse(typeof(HouseDataMainType), name) & (int)postType) != 0)
                {
                    return true;
                }
            }
            // Reached only when none of the listed types overlaps postType.
            return false;
        }

        /// <summary>
        /// 网站是否支持刷新
        /// </summary>
        public bool CheckSiteRefresh(string siteKey)
        {
            string[] site = GetSite(siteKey);
            // Unlisted sites count as refreshable; a listed site refreshes unless column 4 is
            // exactly "0".
            return site == null || site[4] != "0";
        }
    }
}
