using System.Collections.Generic;
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 商铺信息。
    /// </summary>
    [ProtoContract]
    public class ShopData
    {
        /// <summary>商铺类型</summary>
        [ProtoMember(1)]
        public string Type;

        /// <summary>铺面类型</summary>
        [ProtoMember(2)]
        public string ShopType;

        /// <summary>支持业态</summary>
        [ProtoMember(3)]
        public List<string> BaseService = new List<string>();

        /// <summary>适合经营</summary>
        [ProtoMember(4)]
        public List<string> AimOperastion = new List<string>();

        /// <summary>转让费</summary>
        [ProtoMember(5)]
        public float TransferPrcie;

        /// <summary>经营历史</summary>
        [ProtoMember(6)]
        public string Hitsory;

        /// <summary>限制，ShopRestrict 的位和：1 可餐饮，2 有下水</summary>
        [ProtoMember(7)]
        public int Restrict;

        /// <summary>其他限制</summary>
        [ProtoMember(8)]
        public string RestrictOther;

        /// <summary>状态：新铺、空铺、营业中</summary>
        [ProtoMember(9)]
        public string State;

        /// <summary>逐字段复制（HouseData.Clone 用）。</summary>
        internal ShopData Copy()
        {
            return (ShopData)MemberwiseClone();
        }
    }
}
