using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 跟进列表查询参数；PageIndex 从 1 起
    /// </summary>
    [ProtoContract]
    public class HouseFollowUpSearchArgs
    {
        [ProtoMember(1)]
        public int HouseId;

        [ProtoMember(2)]
        public int UserId;

        [ProtoMember(3)]
        public int PageSize;

        [ProtoMember(4)]
        public int PageIndex;
    }
}
