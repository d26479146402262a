using ProtoBuf;

namespace HouseClient.CouldAres
{
    /// <summary>
    /// 云端房源列表查询；PageIndex 从 1 起
    /// </summary>
    [ProtoContract]
    public class HouseListReq
    {
        [ProtoMember(1)]
        public int UserId;

        [ProtoMember(2)]
        public HouseDataType Type;

        [ProtoMember(3)]
        public HouseDataSubType SubType;

        [ProtoMember(4)]
        public int PageIndex;

        [ProtoMember(5)]
        public int PageSize;
    }
}
