/*
 * Follow-up record for a house and user, serialized by protobuf-net through its numbered fields.
 */
using System;
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 房源跟进记录（保存在服务器）
    /// </summary>
    [ProtoContract]
    public class HouseFollowUp
    {
        /// <summary>
        /// Lets protobuf-net create an instance before it fills the fields during deserialization.
        /// </summary>
        private HouseFollowUp()
        {
        }

        public HouseFollowUp(int houseId, int userId)
        {
            HouseId = houseId;
            UserId = userId;
        }

        /// <summary>
        /// Tag numbers identify fields on the wire, so changing one breaks reading data written
        /// earlier.
        /// </summary>
        [ProtoMember(1)]
        public int HouseId;

        [ProtoMember(2)]
        public int UserId;

        /// <summary>
        /// 跟进类型（查看电话、电话沟通……）
        /// </summary>
        [ProtoMember(3)]
        public string Type;

        [ProtoMember(4)]
        public string Content;

        [ProtoMember(5)]
        public DateTime Time;
    }
}
