using ProtoBuf;

namespace HouseClient.CouldAres
{
    /// <summary>
    /// 云端保存房源的应答：Id 大于 0 为房源Id，否则房源数已达上限
    /// </summary>
    [ProtoContract]
    public class HouseSaveResponse
    {
        [ProtoMember(1)]
        public int Id;
    }
}
