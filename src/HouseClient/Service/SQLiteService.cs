/*
 * Declares a callback delegate that receives a success flag and a message.
 */
namespace HouseClient.Service
{
    internal delegate void EditSiteUserHandler(bool isOk, string msg);

}
