using Partner.Common;
using HouseClient.CouldAres;

namespace HouseClient
{
    /// <summary>
    /// 房源跟进：服务器 /Handler/HouseFollowUp.ashx 的客户端。同步调用，异常抛给调用方。
    /// </summary>
    public static class HouseFollowUpM
    {
        public static HouseFollowUpSearchResult GetHouseFollowUpList(HouseFollowUpSearchArgs args)
        {
            string url = StringResource.ServerHost + CouldHelper.GetRequestUrl("/Handler/HouseFollowUp.ashx?a=list");
            return ProtobufHttpHelper.Post<HouseFollowUpSearchArgs, HouseFollowUpSearchResult>(url, args);
        }

        public static HouseFollowUpAddResult SaveHouseFollowUp(HouseFollowUpAddArgs args)
        {
            string url = StringResource.ServerHost + CouldHelper.GetRequestUrl("/Handler/HouseFollowUp.ashx?a=add");
            return ProtobufHttpHelper.Post<HouseFollowUpAddArgs, HouseFollowUpAddResult>(url, args);
        }
    }
}
