/*
 * Declares SelectedWebSiteHandler, a callback type with no parameters and no return value.
 */
namespace HouseClient.WebInfoExtracter
{
    public delegate void SelectedWebSiteHandler();
}
