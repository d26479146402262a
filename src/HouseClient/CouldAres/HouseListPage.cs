using System.Collections.Generic;
using ProtoBuf;

namespace HouseClient.CouldAres
{
    /// <summary>
    /// 云端房源列表的一页，带回查询条件
    /// </summary>
    [ProtoContract]
    public class HouseListPage
    {
        [ProtoMember(1)]
        public HouseListReq Req;

        [ProtoMember(2)]
        public int RecoredCount;

        [ProtoMember(3)]
        public List<HouseData> List;
    }
}
