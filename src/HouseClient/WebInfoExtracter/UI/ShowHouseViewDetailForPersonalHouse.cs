
/*
 * Declares a callback carrying WebSiteUrl, a URL and a flag.
 */
namespace HouseClient.WebInfoExtracter.UI
{
    public delegate void ShowHouseViewDetailForPersonalHouse(WebSiteUrl webSiteUrl, string url,bool supportGetData);
}
