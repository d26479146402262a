/*
 * Keeps one process-wide registry of site accounts, grouped by site key. Both methods take the
 * same lock. GetSiteUserInfo hands back the stored list itself, which AppendUserInfo later adds
 * to.
 */
using System.Collections.Generic;

namespace HouseClient
{
    /// <summary>
    /// 本次运行中已知的站点账号，按站点键分组。同一账号只登记一次，之后取到的都是同一对象。
    /// </summary>
    public class SiteUserManager
    {
        private static readonly SiteUserManager _instance = new SiteUserManager();

        private readonly Dictionary<string, List<SiteUserInfo>> _dict = new Dictionary<string, List<SiteUserInfo>>();

        private readonly object _syncRoot = new object();

        public static SiteUserManager Instance
        {
            get { return _instance; }
        }

        /// <summary>站点下的账号；没有登记过的站点返回 null。</summary>
        public List<SiteUserInfo> GetSiteUserInfo(string siteName)
        {
            lock (_syncRoot)
            {
                List<SiteUserInfo> list = null;
                // A null site name skips the lookup, because Dictionary keys cannot be null.
                if (siteName != null && _dict.TryGetValue(siteName, out list))
                {
                    return list;
                }
                return null;
            }
        }

        /// <summary>登记账号；同站点同用户名同 Id 的已存在时只更新密码。</summary>
        public void AppendUserInfo(SiteUserInfo user)
        {
            lock (_syncRoot)
            {
                List<SiteUserInfo> list = null;
                // A site gets its list when its first account is added, so after that
                // GetSiteUserInfo no longer returns null for it.
                if (!_dict.TryGetValue(user.SiteName, out list))
                {
                    list = new List<SiteUserInfo>();
                    _dict[user.SiteName] = list;
                }
                foreach (SiteUserInfo u in list)
                {
                    // Reference equality: if this very object is already registered, the call ends
                    // with nothing changed.
                    if (u == user)
                    {
                        return;
                    }
                    // Same Id and matching user name count as the same account. The stored object
                    // keeps its place and takes the new password, so the argument is never added.
                    if (u.Id == user.Id && CrawlHelper.EqualsString(u.UserName, user.UserName))
                    {
                        u.Password = user.Password;
                        return;
                    }
                }
                list.Add(user);
            }
        }
    }
}
