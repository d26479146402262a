/*
 * Carries one listing shared from one user to another until an end date, as a protobuf contract.
 * The member numbers are the field tags on the wire.
 */
using System;
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 共享给另一用户的一条房源，到 ToDate 为止
    /// </summary>
    [ProtoContract]
    public class HouseShare
    {
        /// <summary>
        /// Parameterless constructor for protobuf-net to create instances when deserializing.
        /// </summary>
        private HouseShare()
        {
        }

        public HouseShare(int houseId, int userId)
        {
            HouseId = houseId;
            UserId = userId;
        }

        [ProtoMember(1)]
        public int HouseId;

        /// <summary>
        /// 共享人
        /// </summary>
        [ProtoMember(2)]
        public int UserId;

        [ProtoMember(3)]
        public int ToUserId;

        [ProtoMember(4)]
        public string Title;

        [ProtoMember(5)]
        public DateTime ShareDate;

        [ProtoMember(6)]
        public DateTime ToDate;
    }
}
