using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 业主（联系人）信息。
    /// </summary>
    [ProtoContract]
    public class CustomerData
    {
        /// <summary>业主</summary>
        [ProtoMember(1)]
        public string Customer;

        /// <summary>业主电话</summary>
        [ProtoMember(2)]
        public string CustomerTel;

        /// <summary>电话是图片时的图片地址</summary>
        [ProtoMember(3)]
        public string CustomerTelImgUrl;

        /// <summary>电话图片的内容</summary>
        [ProtoMember(4)]
        public byte[] CustomerTelImgBytes;

        /// <summary>钥匙</summary>
        [ProtoMember(5)]
        public string CKey;

        /// <summary>房屋详细地址</summary>
        [ProtoMember(6)]
        public string HouseAddress;

        /// <summary>备注</summary>
        [ProtoMember(7)]
        public string Remark;

        /// <summary>逐字段复制（HouseData.Clone 用）。</summary>
        internal CustomerData Copy()
        {
            return (CustomerData)MemberwiseClone();
        }
    }
}
