/*
 * Holds one source site's key and display name for personal listings.
 */
namespace HouseClient.WebInfoExtracter.A
{
    /// <summary>
    /// 个人房源的来源网站：站点标识和名称。
    /// </summary>
    public class Website
    {
        public string WebsiteKey;
        public string WebsiteName;
    }
}
