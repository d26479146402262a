using System.Collections.Generic;
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 别墅信息。
    /// </summary>
    [ProtoContract]
    public class VillaData
    {
        /// <summary>建筑类型（独栋、联排…）</summary>
        [ProtoMember(1)]
        public string BuildeType;

        /// <summary>结构（平层、复式…）</summary>
        [ProtoMember(2)]
        public string RoomType;

        /// <summary>地下室类型</summary>
        [ProtoMember(3)]
        public string BasementType;

        /// <summary>地下室面积</summary>
        [ProtoMember(4)]
        public float BasementSize;

        /// <summary>花园面积</summary>
        [ProtoMember(5)]
        public float GardenSize;

        /// <summary>车库数</summary>
        [ProtoMember(6)]
        public int CarStoreCount;

        /// <summary>车位数</summary>
        [ProtoMember(7)]
        public int CarParkingPlace;

        /// <summary>配套</summary>
        [ProtoMember(8)]
        public List<string> HaveList = new List<string>();

        /// <summary>逐字段复制（HouseData.Clone 用）。</summary>
        internal VillaData Copy()
        {
            return (VillaData)MemberwiseClone();
        }
    }
}
