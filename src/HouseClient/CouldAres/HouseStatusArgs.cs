using System;
using ProtoBuf;

namespace HouseClient.CouldAres
{
    /// <summary>
    /// 云端房源状态修改
    /// </summary>
    [ProtoContract]
    public class HouseStatusArgs
    {
        [ProtoMember(1)]
        public int HouseId;

        [ProtoMember(2)]
        public int UserId;

        [ProtoMember(3)]
        public string Stauts;

        [ProtoMember(4)]
        public DateTime CreateDate;
    }
}
