/*
 * Caches the list of posting sites, fetched by posting the current user id as protobuf to the
 * server, behind one lock. Lookups go through WebSiteList, which loads on first use; Refresh
 * clears the cache and reloads, and Update does the same at most once a minute.
 * CheckCurrentUserIsVIP derives the membership expiry from the cached sites.
 */
using System;
using System.Collections.Generic;
using HouseClient.CouldAres;
using Partner.Common;

namespace HouseClient
{
    /// <summary>
    /// 发布网站列表（含用户的网站账号和服务期），从服务器 /Handler/PostWebSite.ashx 取得并缓存
    /// </summary>
    public class PostWebSiteManager
    {
        private static readonly PostWebSiteManager _instance = new PostWebSiteManager();

        public static PostWebSiteManager Instance
        {
            get { return _instance; }
        }

        private readonly object _lock = new object();
        private List<PostWebSite> _list;
        /// <summary>
        /// Server time of the last successful load; Update uses it for throttling.
        /// </summary>
        private DateTime _lastUpdate = DateTime.MinValue;

        /// <summary>
        /// 首次使用时从服务器取；取不到时返回空列表（不缓存，下次再取）
        /// </summary>
        public List<PostWebSite> WebSiteList
        {
            get
            {
                lock (_lock)
                {
                    // Loading happens inside the lock, so concurrent readers wait for a single
                    // request instead of each sending one.
                    if (_list == null)
                    {
                        try
                        {
                            _list = Load();
                            _lastUpdate = HouseGlobal.SrvDateTime;
                        }
                        catch (Exception ex)
                        {
                            LogManager.Error("PostWebSiteManager.WebSiteList", ex);
                            // A failed load leaves _list null, so the next read tries the server
                            // again.
                            return new List<PostWebSite>();
                        }
                    }
                    return _list;
                }
            }
        }

        private static List<PostWebSite> Load()
        {
            string url = StringResource.ServerHost + CouldHelper.GetRequestUrl("/Handler/PostWebSite.ashx?a=list");
            List<PostWebSite> list = ProtobufHttpHelper.Post<int, List<PostWebSite>>(url, HouseGlobal.CurrentUser.UserId);
            // A null response is cached as an empty list, so it is not retried until Refresh or
            // Update.
            return list ?? new List<PostWebSite>();
        }

        public PostWebSite GetPostWebSite(int siteId)
        {
            // Returns null when no site has that id.
            return WebSiteList.Find(ws => ws.SiteId == siteId);
        }

        /// <summary>
        /// 按网站标识（SiteKeyName）查找，不分大小写
        /// </summary>
        public PostWebSite GetPostWebSite(string siteKeyName)
        {
            // A null key matches only sites whose SiteKeyName is also null.
            return WebSiteList.Find(ws => string.Equals(ws.SiteKeyName, siteKeyName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 重新从服务器取；距上次取不到 1 分钟时不取，返回 false
        /// </summary>
        public bool Update()
        {
            lock (_lock)
            {
                // Example: last loaded at 10:00:30, so a call at 10:01:00 returns false and a call
                // at 10:01:30 reloads. With nothing cached it always reloads.
                if (_list != null && HouseGlobal.SrvDateTime < _lastUpdate.AddMinutes(1))
                {
                    return false;
                }
            }
            Refresh();
            return true;
        }

        /// <summary>
        /// 立即重新从服务器取（账号修改之后）
        /// </summary>
        public void Refresh()
        {
            ClearCachePostList();
            // Reading the property forces the reload; the result is not needed here.
            List<PostWebSite> list = WebSiteList;
        }

        public void ClearCachePostList()
        {
            lock (_lock)
            {
                _list = null;
            }
        }

        /// <summary>
        /// 会员是否有效：到期日取 注册时间+En（Et 为 "m" 按月，否则按天）与各网站 ServiceEndTime 中最晚的，
        /// 不早于服务器当天为有效。vipExpired 得到该到期日。
        /// </summary>
        public static bool CheckCurrentUserIsVIP(ref DateTime vipExpired)
        {
            DateTime time;
            // Only "m" counts months; any other value, including null, counts En as days.
            if (HouseGlobal.Et == "m")
            {
                time = HouseGlobal.CurrentUser.RegisterTime.AddMonths(HouseGlobal.En);
            }
            else
            {
                time = HouseGlobal.CurrentUser.RegisterTime.AddDays(HouseGlobal.En);
            }
            // A site whose ServiceEndTime is later than the registration-based date extends the
            // expiry; if loading fails the list is empty and only registration counts.
            foreach (PostWebSite site in Instance.WebSiteList)
            {
                if (site.ServiceEndTime > time)
                {
                    time = site.ServiceEndTime;
                }
            }
            vipExpired = time;
            // Compares dates only, so an expiry falling on today's server date still counts as
            // valid.
            return time.Date >= HouseGlobal.SrvDateTime.Date;
        }
    }
}
