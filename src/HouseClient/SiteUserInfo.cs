/*
 * Holds one site account's credentials and resolves its site from the site key. ToString joins the
 * two names.
 */
namespace HouseClient
{
    /// <summary>
    /// 一个站点账号。SiteName 为站点键（PostWebSite.SiteKeyName）。
    /// 作为字典键时按对象区分，同一账号应取 SiteUserManager 中的同一对象。
    /// </summary>
    public class SiteUserInfo
    {
        public int Id { get; set; }

        public string SiteName { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>账号所属站点（按 SiteName 从 PostWebSiteManager 取）。</summary>
        public PostWebSite WebSite
        {
            // The site is looked up again on every read, so nothing is cached here.
            get { return PostWebSiteManager.Instance.GetPostWebSite(SiteName); }
        }

        public override string ToString()
        {
            // For example, SiteName "A" and UserName "u" give "A:u".
            return SiteName + ":" + UserName;
        }
    }
}
