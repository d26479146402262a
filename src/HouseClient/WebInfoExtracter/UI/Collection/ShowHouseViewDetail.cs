/*
 * Declares a detail-view callback; handlers can set the ref cancel flag.
 */
namespace HouseClient.WebInfoExtracter.UI.Collection
{
    public delegate void ShowHouseViewDetail(string baseUrl, string url, ref bool cancel);
}
