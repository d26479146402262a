/*
 * Runs personal-listing collection on one background thread and stores new listings through
 * DataAccess. Start creates the thread with its own stop event. Run initializes the store, calls
 * InitOver once, then runs RunOnce each Interval while collection is enabled, until Stop sets the
 * event. RunOnce parses each configured site entry with TryParseSite and expands the settings into
 * SpiderKey conditions with CreateKeys. It then creates one Spider per condition, whose Crawl
 * reports records that are added when recent and not yet stored. The site list is built from
 * SiteTable by reflection on first use and cached.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 个人房源提醒：在后台按用户的设置（ExtracterConfig）采集选中网站（及其住宅、商铺、写字楼）的出租、出售个人房源，
    /// 新的存进本地库（DataAccess）。
    /// 每个网站的采集器由站点表（站点标识 → Spider 子类）建立，与 CreateManager 为读取页面建立 HouseData 的方式相同。
    /// </summary>
    public class SpiderManager
    {
        /// <summary>站点标识 → 采集器类（HouseClient.WebInfoExtracter. 之后的名字）；类不在本程序中的站点略过。</summary>
        static readonly string[,] SiteTable = new string[,]
        {
            { "0356f", "Website.H0356fSpider" },
            { "052360", "Website.F052360Spider" },
            { "05384", "Website.P05384Spider" },
            { "0570", "Website.Qz0570Spider" },
            { "0597house", "Website.P0597houseSpider" },
            { "0719house", "Website.P0719houseSpider" },
            { "0731fdc", "Website.F0731fdcSpider" },
            { "0756fang", "Website.D0756fangSpider" },
            { "21918", "Website.P21918Spider" },
            { "596fc", "Website.P596fcSpider" },
            { "5khouse", "Website.P5khouseSpider" },
            { "9ihome", "Website.F9ihomeHouseSpider" },
            { "byfcw", "Website.ByfcwSpider" },
            { "cqqq", "Website.CqqqSpider" },
            { "csgfw", "Website.CsgfwSpider" },
            { "czfcw", "Website.CzfcwSpider" },
            { "dyfcw", "Website.DyfcwSpider" },
            { "esfxx", "Website.EsfxxSpider" },
            { "fccs", "Website.FccsSpider" },
            { "fdc", "Website.FdcHouseSpider" },
            { "fdc0594", "Website.Fdc0594Spider" },
            { "feicheng", "Website.FeichengSpider" },
            { "fufangwang", "Website.FfwSpider" },
            { "fw0579", "Website.Fw0579Spider" },
            { "fzbm", "Website.FzbmSpider" },
            { "fzhfc", "Website.FzhfcHouseSpider" },
            { "gaogulou", "Website.GaogulouSpider" },
            { "gmfdc", "Website.GmfdcSpider" },
            { "guilinlife", "Website.GuilinlifeSpider" },
            { "gxfdcw", "Website.GxfdcwSpider" },
            { "gxsky", "Website.GxskySpider" },
            { "gyfce", "Website.GyfceSpider" },
            { "h0591", "Website.H0591Spider" },
            { "haozu", "Website.HaozuSpider" },
            { "hihifang", "Website.HihifangSpider" },
            { "house365", "Website.House365HouseSpider" },
            { "htfce", "Website.HtfceSpider" },
            { "hualongxiang", "Website.HualongxiangHouseSpider" },
            { "hzfc", "Website.HzfcSpider" },
            { "hzfdc", "Website.HzfdcSpider" },
            { "jiading", "Website.JiadingSpider" },
            { "jiaodong", "Website.JiaodongSpider" },
            { "jnhouse", "Website.JnhouseSpider" },
            { "js_zjgzf", "Website.ZjgzfSpider" },
            { "kaifc", "Website.KaifcSpider" },
            { "lcfcw", "Website.LcfcwSpider" },
            { "linzi123", "Website.Linzi123Spider" },
            { "lywww", "Website.LywwwSpider" },
            { "mzhw", "Website.MzhwSpider" },
            { "ndfc", "Website.NdfcHouseSpider" },
            { "ndfdc", "Website.NdfdcSpider" },
            { "nhaidu", "Website.NhaiduSpider" },
            { "privilin", "Website.PrivilinSpider" },
            { "qingdaonews", "Website.QingdaonewsSpider" },
            { "qufu123", "Website.Qufu123Spider" },
            { "qz0595", "Website.Fkt0595qzSpider" },
            { "qzfce", "Website.QzfceSpider" },
            { "qzfclm", "Website.QzfclmSpider" },
            { "sf0797", "Sf0797Spider" },
            { "shangdu", "Website.ShangduHouseSpider" },
            { "sinalejufree", "Website.SinalejufreeSpider" },
            { "sqdyf", "Website.SqdyfSpider" },
            { "srtong", "SrtongSpider" },
            { "suinf", "Website.SuinfSpider" },
            { "syhfw", "Website.SyhfwSpider" },
            { "tiboo", "TibooSpider" },
            { "wf777", "Website.Wf777Spider" },
            { "wfinfo", "Website.WfinfoSpider" },
            { "whhouse", "Website.WhhouseSpider" },
            { "whinfo", "Website.WhinfoSpider" },
            { "wj", "WjSpider" },
            { "xiaomayi", "Website.XiaomayiSpider" },
            { "xizi", "Website.XiziSpider" },
            { "xj_fcdbz", "Website.FcdbzSpider" },
            { "xjfc", "Website.XjfcSpider" },
            { "xmhouse", "Website.XmhouseSpider" },
            { "xyfcw", "Website.XyfcwSpider" },
            { "ybvv", "Website.YbvvSpider" },
            { "ybzfw", "Website.YbzfwSpider" },
            { "yzfdc", "Website.YzfdcSpider" },
            { "zbinfo", "Website.ZbinfoSpider" },
            { "zblz", "Website.ZblzSpider" },
            { "zp365", "Website.Zp365Spider" },
            { "zshouse", "Website.ZshouseSpider" },
            { "zzfcw", "Website.ZzfcwHouseSpider" },
        };

        /// <summary>
        /// The shared instance; the thread, stop event and counters below live on it.
        /// </summary>
        static readonly SpiderManager _instance = new SpiderManager();
        /// <summary>
        /// Static cache filled on the first read of Websites and reused afterwards.
        /// </summary>
        static Dictionary<string, SpiderWebsite> _websites;

        /// <summary>个人房源版本改变后（设置窗体保存时）调用，由主窗体挂上。</summary>
        public static Action ChangeVersinHandler;

        public static SpiderManager Instance
        {
            get { return _instance; }
        }

        /// <summary>后台采集开始（库已就绪）时调用一次，主窗体在此建立个人房源列表和提醒定时器。</summary>
        public Action InitOver;

        /// <summary>两轮采集之间的间隔。</summary>
        public TimeSpan Interval = TimeSpan.FromMinutes(10);

        /// <summary>开始以来存进库的新房源条数。</summary>
        public int NewHouseCount
        {
            get { return _newHouseCount; }
        }

        /// <summary>
        /// Guards _thread and _stop so that Start and Stop see a consistent pair.
        /// </summary>
        readonly object _lock = new object();
        Thread _thread;
        ManualResetEvent _stop;
        /// <summary>
        /// Keeps InitOver to a single call even when ReStart starts a new thread.
        /// </summary>
        bool _initOverCalled;
        /// <summary>
        /// Incremented with Interlocked on the collecting thread while other threads read
        /// NewHouseCount.
        /// </summary>
        int _newHouseCount;

        /// <summary>本程序中有采集器的网站，按站点标识。</summary>
        public static Dictionary<string, SpiderWebsite> Websites
        {
            get
            {
                // Each SiteTable row's class name is resolved under this namespace. A row whose
                // class is not found, or does not derive from Spider, gets no entry. A later row
                // with the same key overwrites an earlier one.
                if (_websites == null)
                {
                    Dictionary<string, SpiderWebsite> dic = new Dictionary<string, SpiderWebsite>();
                    Assembly assembly = typeof(SpiderManager).Assembly;
                    for (int i = 0; i < SiteTable.GetLength(0); i++)
                    {
                        Type type = assembly.GetType("HouseClient.WebInfoExtracter." + SiteTable[i, 1]);
                        if (type == null || !typeof(Spider).IsAssignableFrom(type))
                        {
                            continue;
                        }
                        // The display name comes from the class's ClassDescriptionAttribute, or is
                        // the site key when the attribute is absent.
                        ClassDescriptionAttribute desc = (ClassDescriptionAttribute)Attribute.GetCustomAttribute(type, typeof(ClassDescriptionAttribute));
                        dic[SiteTable[i, 0]] = new SpiderWebsite(SiteTable[i, 0], desc == null ? SiteTable[i, 0] : desc.Description, type);
                    }
                    _websites = dic;
                }
                return _websites;
            }
        }

        /// <summary>站点标识对应的网站；表中没有时为只有标识的网站（不能采集）。</summary>
        public static SpiderWebsite GetWebsite(string key)
        {
            SpiderWebsite site;
            if (!string.IsNullOrEmpty(key) && Websites.TryGetValue(key, out site))
            {
                return site;
            }
            // An empty or unknown key gets a website with a null SpiderClass, so CreateSpider on
            // it cannot create a collector.
            return new SpiderWebsite(key, key, null);
        }

        /// <summary>是否在采集个人房源：客户端版、采集开着、选了网站。</summary>
        public static bool IsPersonalHouseSrcRemind()
        {
            // All three settings must hold. Run checks this before each round, so changed settings
            // take effect on the next round.
            return ExtracterConfig.PerhouseVersionType == PerhouseVersionTypeEnum.客户端
                && ExtracterConfig.EnableRemindPersonalHouse
                && ExtracterConfig.UserRemindSites.Count > 0;
        }

        /// <summary>开始后台采集（已在采集时不动）。</summary>
        public void Start()
        {
            lock (_lock)
            {
                // A second Start while a thread is running does nothing.
                if (_thread != null)
                {
                    return;
                }
                // Each start gets a new event, passed to the thread as its argument. A thread
                // being stopped keeps its own signalled event even after a later Start.
                _stop = new ManualResetEvent(false);
                _thread = new Thread(Run);
                _thread.IsBackground = true;
                _thread.Name = "SpiderManager";
                _thread.Start(_stop);
            }
        }

        /// <summary>停止后台采集，等当前这一页做完（最多 10 秒）。</summary>
        public void Stop()
        {
            Thread thread;
            lock (_lock)
            {
                thread = _thread;
                if (thread == null)
                {
                    return;
                }
                // The event is set and _thread cleared under the lock; the Join below is outside
                // it, so Start is not blocked while waiting.
                _stop.Set();
                _thread = null;
            }
            // After 10 seconds Stop returns anyway. The old thread exits at its next stop check:
            // between conditions in RunOnce, or at the interval wait in Run.
            thread.Join(TimeSpan.FromSeconds(10));
        }

        /// <summary>按新的设置重新开始。</summary>
        public void ReStart()
        {
            Stop();
            Start();
        }

        void Run(object state)
        {
            ManualResetEvent stop = (ManualResetEvent)state;
            // If the store cannot be initialized, the thread ends without collecting and InitOver
            // is not called.
            try
            {
                DataAccess.Init();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("个人房源库初始化失败", ex);
                return;
            }
            // An exception from InitOver is logged and collection still starts.
            if (!_initOverCalled && InitOver != null)
            {
                _initOverCalled = true;
                try
                {
                    InitOver();
                }
                catch (Exception ex)
                {
                    RemindLogManager.Error("InitOver", ex);
                }
            }
            // WaitOne(0) polls without blocking. WaitOne(Interval) waits between rounds but
            // returns true at once when Stop sets the event.
            while (!stop.WaitOne(0))
            {
                if (IsPersonalHouseSrcRemind())
                {
                    RunOnce(stop);
                }
                if (stop.WaitOne(Interval))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 采集一轮：选中的每个网站、出租和出售、每个区域（或关键字），把发布时间在范围内、库中没有的房源存进库。
        /// 返回存入的条数。
        /// </summary>
        public int RunOnce(WaitHandle stop)
        {
            int count = 0;
            // The cutoff time is computed once per round and used for every site.
            DateTime since = ExtracterConfig.WithinTime.GetDateTime();
            foreach (string entry in ExtracterConfig.UserRemindSites)
            {
                SpiderWebsite site;
                HouseDataSubType subType;
                if (!TryParseSite(entry, out site, out subType))
                {
                    continue;
                }
                foreach (SpiderKey key in CreateKeys(subType))
                {
                    // Stop is checked only between conditions. A crawl already running finishes
                    // its pages before the round returns.
                    if (stop != null && stop.WaitOne(0))
                    {
                        return count;
                    }
                    try
                    {
                        Spider spider = site.CreateSpider(key);
                        // A record counts as new when it has no parsed time (MinValue) or was
                        // published at or after the cutoff, and its URL is not yet stored. A
                        // record published one day before the cutoff is skipped, which also ends
                        // that crawl once a whole page is like it.
                        spider.Crawl(
                            info => (info.PublishTime == DateTime.MinValue || info.PublishTime >= since) && !DataAccess.Exists(info.PageURL),
                            info =>
                            {
                                // Only records that Add reports as stored are counted, both for
                                // this round's return value and for the lifetime NewHouseCount.
                                if (DataAccess.Add(info))
                                {
                                    count++;
                                    Interlocked.Increment(ref _newHouseCount);
                                }
                            });
                    }
                    catch (Exception ex)
                    {
                        // A failure in one site or condition is logged with the site key and the
                        // condition text, and the round goes on with the next condition.
                        RemindLogManager.Error(site.Key + " " + key, ex);
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// 设置中的一个网站：“站点标识”（住宅）或“站点标识|房源子类型”（如 "fccs|Shop"、"fccs|写字楼"，设置窗体的商铺、写字楼页）。
        /// 站点不在站点表中或子类型认不出时 false。
        /// </summary>
        public static bool TryParseSite(string entry, out SpiderWebsite site, out HouseDataSubType subType)
        {
            site = null;
            subType = HouseDataSubType.House;
            // "key" gives that site with House. "key|Shop" gives Shop when the enum has that
            // case-sensitive name. "a|b|c" is rejected. Enum.TryParse also accepts numeric text.
            string[] parts = (entry ?? string.Empty).Split('|');
            if (parts.Length > 2 || !Websites.TryGetValue(parts[0].Trim(), out site))
            {
                return false;
            }
            if (parts.Length == 2 && !Enum.TryParse(parts[1].Trim(), out subType))
            {
                // Site is cleared so that a false result never comes with a site.
                site = null;
                return false;
            }
            return true;
        }

        /// <summary>按设置列出采集条件：出租、出售 × 各区域（或地段、关键字）；没有选区域或关键字时为全城。</summary>
        static List<SpiderKey> CreateKeys(HouseDataSubType subType)
        {
            // City is null when there is no current user, and every key gets that null.
            string city = HouseGlobal.CurrentUser == null ? null : HouseGlobal.CurrentUser.City;
            List<SpiderKey> keys = new List<SpiderKey>();
            foreach (SpiderType type in new[] { SpiderType.Rent, SpiderType.Sell })
            {
                List<SpiderKey> part = new List<SpiderKey>();
                // In area mode, an area without communities gives one key, and an area with
                // communities gives one key each. Area A with [c1, c2] and area B empty give three
                // keys per type: A/c1, A/c2 and B.
                if (ExtracterConfig.ExtracterByType == ExtracterByTypeEnum.区域)
                {
                    foreach (KeyValuePair<string, List<string>> p in ExtracterConfig.WymcAndCommDic)
                    {
                        if (p.Value == null || p.Value.Count == 0)
                        {
                            part.Add(new SpiderKey(city, type, subType) { Wymc = p.Key });
                        }
                        else
                        {
                            foreach (string comm in p.Value)
                            {
                                part.Add(new SpiderKey(city, type, subType) { Wymc = p.Key, Comm = comm });
                            }
                        }
                    }
                }
                else
                {
                    foreach (string keyword in ExtracterConfig.Keywords)
                    {
                        part.Add(new SpiderKey(city, type, subType) { Keyword = keyword });
                    }
                }
                // With no areas or keywords configured, one city-wide key is used for this type.
                if (part.Count == 0)
                {
                    part.Add(new SpiderKey(city, type, subType));
                }
                // Rent keys come before sell keys, and each type gets the same set of conditions.
                keys.AddRange(part);
            }
            return keys;
        }
    }
}
