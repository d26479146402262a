/*
 * Keeps a saved record, per site and per account, of the houses queued for posting, refreshing or
 * deleting, each with the hour and minute of its run. A single shared instance loads the XML file
 * at FilePath on first use and builds a tree of WebSite, WebSiteUser and HouseInfo objects. Update
 * and Delete change that tree and then rewrite the whole file through Save. GetLastInfo turns the
 * stored post entries back into accounts and house records. The static _syncRoot guards both
 * creation of the instance and the tree in GetLastInfo, Save, UpdateLoginInfo, Update and Delete.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseCommon;
using System.Xml;
using System.IO;

namespace HouseClient
{
    public class LasterPostStatus
    {
        /// <summary>
        /// Created lazily by Instance, and the constructor reads the file, so the first caller pays
        /// for the load.
        /// </summary>
        private static LasterPostStatus _instance = null;
        private static object _syncRoot = new object();
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists. The
        /// inner test stops two threads that both saw null from each building an instance and
        /// loading the file.
        /// </summary>
        public static LasterPostStatus Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new LasterPostStatus();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// One site's entry in the file, holding its accounts in insertion order; LasterPostStatus
        /// finds it by name through _dict.
        /// </summary>
        private class WebSite
        {
            private string _siteName;
            public string SiteName
            {
                get { return _siteName; }
                set { _siteName = value; }
            }

            private List<WebSiteUser> _list = null;

            public WebSite()
            {
                _list = new List<WebSiteUser>();
            }

            /// <summary>
            /// Only the first user with a matching name is touched, and nothing happens if the name
            /// is not listed. Both flags feed WebSiteUser.IsEnabled, which decides whether the user
            /// is written by Save.
            /// </summary>
            public void UpdateLoginInfo(string userName, bool isLogin)
            {
                foreach (WebSiteUser f in _list)
                {
                    if (f.UserName == userName)
                    {
                        f.IsLoginEd = true;
                        f.IsLoginFail = isLogin;
                        break;
                    }
                }
            }

            /// <summary>
            /// Returns a shallow copy, so a caller can loop over it while the site's own list
            /// changes, though the WebSiteUser objects themselves are shared.
            /// </summary>
            public List<WebSiteUser> GetAllUsers()
            {
                return _list.GetRange(0, _list.Count);
            }

            /// <summary>
            /// Routes the entry to the named account, creating and appending that account on first
            /// use; the account itself ignores a repeat of the same house and time.
            /// </summary>
            public void AddHouseInfo(string userName, int houseId, PostAction action, int hour, int minute)
            {
                bool isFound = false;
                WebSiteUser user = null;
                foreach (WebSiteUser u in _list)
                {
                    user = u;
                    if (user.UserName == userName)
                    {
                        user.AddHouseInfo(houseId, action, hour, minute);
                        isFound = true;
                        break;
                    }
                }
                if (!isFound)
                {
                    user = new WebSiteUser();
                    user.UserName = userName;
                    _list.Add(user);

                    user.AddHouseInfo(houseId, action, hour, minute);
                }
            }

            /// <summary>
            /// Does nothing when the name is unknown; the account also ignores an entry it does not
            /// hold.
            /// </summary>
            public void DeleteHouseInfo(string userName, int houseId, PostAction action, int hour, int minute)
            {
                foreach (WebSiteUser user in _list)
                {
                    if (user.UserName == userName)
                    {
                        user.DeleteHouseInfo(houseId, action, hour, minute);
                        break;
                    }
                }
            }

            /// <summary>
            /// Rebuilds a site from a site element. Accounts that IsEnabled reports as disabled are
            /// dropped here, so they are gone from the next file written.
            /// </summary>
            public static WebSite Parse(XmlElement ele)
            {
                WebSite ws = new WebSite();
                ws._siteName = ele.GetAttribute("name");

                foreach (XmlNode node in ele.ChildNodes)
                {
                    XmlElement e = node as XmlElement;
                    WebSiteUser user = WebSiteUser.Parse(e);
                    if (user.IsEnabled)
                    {
                        ws._list.Add(user);
                    }
                }

                return ws;
            }

            /// <summary>
            /// Writes the site element even when none of its users are enabled, so a site with no
            /// users can stay in the file.
            /// </summary>
            public void Append(XmlElement parent, XmlDocument doc)
            {
                XmlElement site = doc.CreateElement("site");
                site.SetAttribute("name", _siteName);
                parent.AppendChild(site);

                foreach (WebSiteUser user in _list)
                {
                    user.Append(site, doc);
                }
            }
        }

        /// <summary>
        /// Holds one account's pending entries in three lists, one per PostAction, plus the login
        /// flags that decide whether the account is saved.
        /// </summary>
        private class WebSiteUser
        {
            private bool _isLoginEd = false;
            private bool _isLoginFail = false;
            private string _userName;

            private List<HouseInfo> _postList = null;
            private List<HouseInfo> _refreshList = null;
            private List<HouseInfo> _deleteList = null;

            public WebSiteUser()
            {
                _postList = new List<HouseInfo>();
                _refreshList = new List<HouseInfo>();
                _deleteList = new List<HouseInfo>();
            }

            public bool IsLoginEd
            {
                get { return _isLoginEd; }
                set { _isLoginEd = value; }
            }

            public bool IsLoginFail
            {
                get { return _isLoginFail; }
                set { _isLoginFail = value; }
            }

            public string UserName
            {
                get { return _userName; }
                set { _userName = value; }
            }

            public List<HouseInfo> PostList
            {
                get { return _postList; }
                set { _postList = value; }
            }

            public List<HouseInfo> RefreshList
            {
                get { return _refreshList; }
                set { _refreshList = value; }
            }

            public List<HouseInfo> DeleteList
            {
                get { return _deleteList; }
                set { _deleteList = value; }
            }

            /// <summary>
            /// True only when the account is not logged in or its fail flag is set, and at least
            /// one list has an entry. Example: IsLoginEd true with IsLoginFail false gives false
            /// whatever the lists hold; IsLoginEd false with one delete entry gives true.
            /// </summary>
            public bool IsEnabled
            {
                get
                {
                    bool flag = false;
                    if (!_isLoginEd || _isLoginFail)
                    {
                        if (_postList.Count > 0 || _refreshList.Count > 0 || _deleteList.Count > 0)
                        {
                            flag = true;
                        }
                    }
                    return flag;
                }
            }

            /// <summary>
            /// Reads a user element: each child subList carries the action as its integer type
            /// attribute, and its i children hold a v attribute of the form id_hour_minute, the
            /// reverse of HouseInfo.ToString. Example: v="1203_9_30" gives house 1203 at 9:30. A
            /// non-numeric part makes int.Parse throw, and the constructor's catch then deletes the
            /// file.
            /// </summary>
            public static WebSiteUser Parse(XmlElement ele)
            {
                WebSiteUser user = new WebSiteUser();
                user._userName = ele.GetAttribute("name");

                foreach (XmlNode node in ele.ChildNodes)
                {
                    XmlElement e = node as XmlElement;

                    int type = 0;
                    // A missing or non-numeric type attribute leaves type at 0 before the cast.
                    int.TryParse(e.GetAttribute("type"), out type);
                    PostAction action = (PostAction)type;
                    List<HouseInfo> subList = null;

                    switch (action)
                    {
                        case PostAction.Normal:
                            subList = user._postList;
                            break;
                        case PostAction.Delete:
                            subList = user._deleteList;
                            break;
                        case PostAction.Refresh:
                            subList = user._refreshList;
                            break;
                    }

                    foreach (XmlNode i in node.ChildNodes)
                    {
                        XmlElement item = i as XmlElement;
                        string ss = item.GetAttribute("v");
                        string[] sInfo = ss.Split('_');
                        HouseInfo hi = new HouseInfo();
                        hi.HouseId = int.Parse(sInfo[0]);
                        hi.Hour = int.Parse(sInfo[1]);
                        hi.Minute = int.Parse(sInfo[2]);
                        subList.Add(hi);
                    }
                }

                return user;
            }

            /// <summary>
            /// Disabled accounts are skipped entirely, and empty lists produce no subList element,
            /// so the file only holds entries still waiting.
            /// </summary>
            public void Append(XmlElement parent, XmlDocument doc)
            {
                if (IsEnabled)
                {
                    XmlElement user = doc.CreateElement("user");
                    user.SetAttribute("name", _userName);
                    parent.AppendChild(user);

                    if (_postList.Count > 0)
                    {
                        AppendSubList(_postList, user, doc, PostAction.Normal);
                    }
                    if (_refreshList.Count > 0)
                    {
                        AppendSubList(_refreshList, user, doc, PostAction.Refresh);
                    }
                    if (_deleteList.Count > 0)
                    {
                        AppendSubList(_deleteList, user, doc, PostAction.Delete);
                    }
                }
            }

            /// <summary>
            /// Stores the action as its integer value, matching the int.TryParse and cast that
            /// Parse uses to read it back.
            /// </summary>
            private void AppendSubList(List<HouseInfo> subList, XmlElement parent, XmlDocument doc, PostAction action)
            {
                XmlElement subEle = doc.CreateElement("subList");
                subEle.SetAttribute("type", ((int)action).ToString());
                parent.AppendChild(subEle);

                XmlElement item = null;
                foreach (HouseInfo hi in subList)
                {
                    item = doc.CreateElement("i");
                    item.SetAttribute("v", hi.ToString());
                    subEle.AppendChild(item);
                }
            }

            /// <summary>
            /// Adds the entry to the list for the action unless one with the same house id, hour
            /// and minute is already there, so repeating a task at the same time does not duplicate
            /// it. The same house at another time is a separate entry.
            /// </summary>
            public void AddHouseInfo(int houseId, PostAction action, int hour, int minute)
            {
                List<HouseInfo> subList = null;
                switch (action)
                {
                    case PostAction.Normal:
                        subList = _postList;
                        break;
                    case PostAction.Refresh:
                        subList = _refreshList;
                        break;
                    case PostAction.Delete:
                        subList = _deleteList;
                        break;
                }

                int count = -1;
                bool isFound = false;
                HouseInfo hi = null;
                foreach (HouseInfo info in subList)
                {
                    hi = info;
                    if (hi.HouseId == houseId && hi.Hour == hour && hi.Minute == minute)
                    {
                        isFound = true;
                        break;
                    }
                    count ++;
                }

                if (!isFound)
                {
                    hi = new HouseInfo();
                    hi.HouseId = houseId;
                    hi.Hour = hour;
                    hi.Minute = minute;
                    subList.Add(hi);
                }
            }

            /// <summary>
            /// Removes the first entry matching house id, hour and minute exactly. The loop breaks
            /// before count is incremented on a match, so count is that entry's index; with no
            /// match nothing is removed.
            /// </summary>
            public void DeleteHouseInfo(int houseId, PostAction action, int hour, int minute)
            {
                List<HouseInfo> subList = null;
                switch (action)
                {
                    case PostAction.Normal:
                        subList = _postList;
                        break;
                    case PostAction.Refresh:
                        subList = _refreshList;
                        break;
                    case PostAction.Delete:
                        subList = _deleteList;
                        break;
                }

                int count = 0;
                bool isFound = false;
                foreach (HouseInfo hi in subList)
                {
                    if (hi.HouseId == houseId && hi.Hour == hour && hi.Minute == minute)
                    {
                        isFound = true;
                        break;
                    }
                    count++;
                }

                if (isFound)
                {
                    subList.RemoveAt(count);
                }
            }
        }

        /// <summary>
        /// One queued house at a time of day. Its text form, for example 1203_9_30 for house 1203
        /// at 9:30, is what WebSiteUser.Parse splits back into three numbers.
        /// </summary>
        private class HouseInfo
        {
            private int _houseId;
            public int HouseId
            {
                get { return _houseId; }
                set { _houseId = value; }
            }

            private int _hour = 0;
            public int Hour
            {
                get { return _hour; }
                set { _hour = value; }
            }

            private int _minute = 0;
            public int Minute
            {
                get { return _minute; }
                set { _minute = value; }
            }

            public override string ToString()
            {
                return _houseId + "_" + _hour + "_" + _minute;
            }
        }

        /// <summary>
        /// Sites keyed by name; if the file holds the same site name twice, the later element
        /// replaces the earlier one.
        /// </summary>
        private Dictionary<string, WebSite> _dict = null;

        /// <summary>
        /// Loads the file if it exists. Any exception while loading or parsing deletes the file,
        /// leaving only the sites added to _dict before the failure.
        /// </summary>
        private LasterPostStatus()
        {
            _dict = new Dictionary<string, WebSite>();

            string path = FilePath;
            if (File.Exists(path))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(path);
                    XmlElement root = doc.DocumentElement;
                    foreach (XmlNode node in root.ChildNodes)
                    {
                        XmlElement ele = node as XmlElement;
                        WebSite site = WebSite.Parse(ele);
                        _dict[site.SiteName] = site;
                    }
                }
                catch
                {
                    File.Delete(path);
                }
            }
        }

        /// <summary>
        /// Resolves a stored account name to a SiteUserInfo. It first looks for an exact name in
        /// SiteUserManager's list for the site, then compares names with CrawlHelper.EqualsString
        /// among PostWebSiteManager's users. A match from that second source is copied into a new
        /// SiteUserInfo and registered through SiteUserManager.AppendUserInfo. Returns null when
        /// neither source has the name.
        /// </summary>
        private SiteUserInfo GetSiteUserInfo(string siteName, string userName)
        {
            List<SiteUserInfo> list = SiteUserManager.Instance.GetSiteUserInfo(siteName);
            SiteUserInfo suser = null;
            if (list != null)
            {
                foreach (var u in list)
                {
                    SiteUserInfo sinfo = u;
                    if (sinfo.UserName == userName)
                    {
                        suser = sinfo;
                        break;
                    }
                }
            }

            if (suser == null)
            {
                PostWebSite ws = PostWebSiteManager.Instance.GetPostWebSite(siteName);
                if (ws != null)
                {
                    foreach (PostWebSiteUser ws2 in ws.Users)
                    {
                        if (CrawlHelper.EqualsString(ws2.UserName, userName))
                        {
                            suser = new SiteUserInfo();
                            suser.Id = ws2.Id;
                            suser.Password = ws2.Password;
                            suser.SiteName = siteName;
                            suser.UserName = ws2.UserName;
                            SiteUserManager.Instance.AppendUserInfo(suser);
                            break;
                        }
                    }
                }
            }

            return suser;
        }

        /// <summary>
        /// Builds, for each account that resolves, the HouseData list for its Normal (post)
        /// entries; refresh and delete entries are not read. dic2 caches database lookups across
        /// all accounts, so a house queued by several accounts is loaded once. A house queued at
        /// two times is added twice, and houses the database does not return are skipped.
        /// </summary>
        public Dictionary<SiteUserInfo, List<HouseData>> GetLastInfo()
        {
            Dictionary<SiteUserInfo, List<HouseData>> dict = new
                Dictionary<SiteUserInfo, List<HouseData>>();
            Dictionary<int, HouseData> dic2 = new Dictionary<int, HouseData>();

            lock (_syncRoot)
            {
                foreach (var siteEntity in _dict.Values)
                {
                    foreach (var userEntity in siteEntity.GetAllUsers())
                    {
                        SiteUserInfo suser = GetSiteUserInfo(siteEntity.SiteName, userEntity.UserName);
                        if (suser != null)
                        {
                            List<HouseData> list = null;
                            if (!dict.TryGetValue(suser, out list))
                            {
                                list = new List<HouseData>();
                                dict[suser] = list;
                            }

                            foreach (var info in userEntity.PostList)
                            {
                                HouseData data = null;
                                if (!dic2.TryGetValue(info.HouseId, out data))
                                {
                                    data = HouseDbHelper.GetHouseData(info.HouseId);
                                    if (data != null)
                                    {
                                        dic2[data.DbId] = data;
                                    }
                                }
                                if (data != null)
                                {
                                    list.Add(data);
                                }
                            }
                            break;
                        }
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// File name fixed under CityManager.UserPath; the path is rebuilt on each read, so it
        /// follows any change to UserPath.
        /// </summary>
        public string FilePath
        {
            get
            {
                string path = Path.Combine(CityManager.UserPath, "laster.dml");
                return path;
            }
        }

        /// <summary>
        /// When the file exists, deletes it and starts a new, empty site map.
        /// </summary>
        public void Clear()
        {
            string path = FilePath;
            if (File.Exists(path))
            {
                File.Delete(path);
                _dict = new Dictionary<string, WebSite>();
            }
        }

        /// <summary>
        /// Rebuilds the whole document from the tree and overwrites the file as indented UTF-8.
        /// Update and Delete already hold _syncRoot when they call this; Monitor locks are
        /// re-entrant, so the nested lock succeeds on the same thread.
        /// </summary>
        private void Save()
        {
            lock (_syncRoot)
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("root");
                doc.AppendChild(root);

                foreach (WebSite ws in _dict.Values)
                {
                    ws.Append(root, doc);
                }
                string path = FilePath;
                using (XmlTextWriter writer = new XmlTextWriter(path, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    doc.Save(writer);
                }
            }
        }

        /// <summary>
        /// Changes only the in-memory flags and saves nothing, so they reach the file with the next
        /// Update or Delete. An unknown site is ignored.
        /// </summary>
        public void UpdateLoginInfo(SiteUserInfo user, bool isLogin)
        {
            lock (_syncRoot)
            {
                WebSite ws = null;
                string siteName = user.SiteName;

                if (_dict.TryGetValue(siteName, out ws))
                {
                    ws.UpdateLoginInfo(user.UserName, isLogin);
                }
            }
        }

        /// <summary>
        /// Records every house in dataList for every account in users under one action, creating
        /// sites as needed, then saves once. When tasks is given it is read in step with dataList,
        /// so it needs at least as many entries; without it every entry gets the time 0:00.
        /// </summary>
        public void Update(List<SiteUserInfo> users, List<HouseData> dataList,
            PostAction action, List<HouseTaskInfo> tasks)
        {
            lock (_syncRoot)
            {
                WebSite ws = null;

                foreach (var user in users)
                {
                    ws = null;
                    string siteName = user.SiteName;
                    if (!_dict.TryGetValue(siteName, out ws))
                    {
                        ws = new WebSite();
                        ws.SiteName = user.SiteName;
                        _dict[siteName] = ws;
                    }

                    int index = 0;
                    foreach (HouseData data in dataList)
                    {
                        int hour = 0;
                        int minute = 0;
                        if (tasks != null)
                        {
                            // Example: dataList [A, B] with tasks running at 8:15 and 20:00 stores
                            // A as id_8_15 and B as id_20_0.
                            hour = tasks[index].RunTime.Hour;
                            minute = tasks[index].RunTime.Minute;
                        }
                        index++;

                        ws.AddHouseInfo(user.UserName, data.DbId, action, hour, minute);
                    }
                }
                Save();
            }
        }

        /// <summary>
        /// Removes one entry. The time comes from curTask, or is 0:00 without it, and must equal
        /// what Update stored for the entry to be found. The file is saved even when the site is
        /// unknown.
        /// </summary>
        public void Delete(SiteUserInfo user, HouseData data, PostAction action, HouseTaskInfo curTask)
        {
            lock (_syncRoot)
            {
                WebSite ws = null;
                string siteName = user.SiteName;

                if (_dict.TryGetValue(siteName, out ws))
                {
                    int hour = 0;
                    int minute = 0;
                    if (curTask != null)
                    {
                        hour = curTask.RunTime.Hour;
                        minute = curTask.RunTime.Minute;
                    }
                    ws.DeleteHouseInfo(user.UserName, data.DbId, action, hour, minute);
                }

                Save();
            }
        }
    }
}
