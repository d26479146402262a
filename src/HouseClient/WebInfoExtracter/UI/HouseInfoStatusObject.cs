/*
 * Carries a house's website list as a form Tag, so that later handlers can read which site and
 * list the house came from.
 */
namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 房源明细窗体的 Tag：房源所在的网站列表（抓取时据此取网站标识和出售/出租）。
    /// </summary>
    public class HouseInfoStatusObject
    {
        public HouseInfoStatusObject(WebSiteUrl currentUrl)
        {
            CurrentUrl = currentUrl;
        }

        /// <summary>房源所在的网站列表；找不到网站时为 null</summary>
        public WebSiteUrl CurrentUrl;
    }
}
