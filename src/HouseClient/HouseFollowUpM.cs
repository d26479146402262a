using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// 房源列表的跟进次数（跟进记录数）和带看次数（其中“带客户看房”的数目）；出错时记日志，未取到的为 0
        /// </summary>
        public static void SetFollowUpCount(List<HouseData> list)
        {
            try
            {
                foreach (HouseData data in list)
                {
                    data.FlowCount = 0;
                    data.DaikanCount = 0;
                    for (int page = 1; ; page++)
                    {
                        HouseFollowUpSearchResult result = GetHouseFollowUpList(new HouseFollowUpSearchArgs { HouseId = data.DbId, UserId = HouseGlobal.CurrentUser.UserId, PageSize = 20, PageIndex = page });
                        if (result == null)
                        {
                            break;
                        }
                        data.FlowCount = result.DataCount;
                        if (result.List != null)
                        {
                            data.DaikanCount += result.List.Count(f => f.Type == "带客户看房");
                        }
                        if (page >= result.PageCount)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error("SetFollowUpCount error", ex);
            }
        }
    }
}
