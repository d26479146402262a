using System.Collections.Generic;
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 出租信息。编辑窗体出售时也把配套勾选项写在 HouseHave。
    /// </summary>
    [ProtoContract]
    public class RentData
    {
        /// <summary>配套设施（出售时为出售勾选项）</summary>
        [ProtoMember(1)]
        public List<string> HouseHave = new List<string>();

        /// <summary>支付方式</summary>
        [ProtoMember(2)]
        public HousePayment Payment = new HousePayment();

        /// <summary>整租/合租</summary>
        [ProtoMember(3)]
        public RentType RentType;

        /// <summary>合租限制（如“限女生”）</summary>
        [ProtoMember(4)]
        public string Restrict;

        /// <summary>合租房间（如“主卧”）</summary>
        [ProtoMember(5)]
        public string Room;

        /// <summary>易居汇标题</summary>
        [ProtoMember(6)]
        public string YjhTitle;

        /// <summary>配套设施，以逗号连接。</summary>
        public string HouseHaveString
        {
            get { return HouseHave == null ? string.Empty : string.Join(",", HouseHave.ToArray()); }
        }

        /// <summary>“整租”或“合租”。</summary>
        public string RentTypeString
        {
            get { return RentType == RentType.WholeRent ? "整租" : "合租"; }
        }
    }
}
