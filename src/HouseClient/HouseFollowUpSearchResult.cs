using System.Collections.Generic;
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 跟进列表一页；没有记录时 List 为 null
    /// </summary>
    [ProtoContract]
    public class HouseFollowUpSearchResult
    {
        [ProtoMember(1)]
        public List<HouseFollowUp> List;

        [ProtoMember(2)]
        public int PageCount;

        [ProtoMember(3)]
        public int DataCount;
    }
}
