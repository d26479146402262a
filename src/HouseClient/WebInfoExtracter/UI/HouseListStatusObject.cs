/*
 * Bundles a house-list form with its website list in one object for a form's Tag; the constructor
 * stores both references exactly as they are passed.
 */
namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 房源查看窗体（旧版 HousePageForm）的 Tag：窗体和房源所在的网站列表。
    /// </summary>
    public class HouseListStatusObject
    {
        public HouseListStatusObject(Collection.HouseListPageForm currentForm, WebSiteUrl currentUrl)
        {
            CurrentForm = currentForm;
            CurrentUrl = currentUrl;
        }

        public Collection.HouseListPageForm CurrentForm;

        /// <summary>房源所在的网站列表；找不到网站时为 null</summary>
        public WebSiteUrl CurrentUrl;
    }
}
