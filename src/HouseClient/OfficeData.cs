using System.Collections.Generic;
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 写字楼信息。
    /// </summary>
    [ProtoContract]
    public class OfficeData
    {
        /// <summary>写字楼类型</summary>
        [ProtoMember(1)]
        public string Type;

        /// <summary>级别（甲级、乙级…）</summary>
        [ProtoMember(2)]
        public string PropertyGrade;

        /// <summary>配套</summary>
        [ProtoMember(3)]
        public List<string> BaseService = new List<string>();

        /// <summary>逐字段复制（HouseData.Clone 用）。</summary>
        internal OfficeData Copy()
        {
            return (OfficeData)MemberwiseClone();
        }
    }
}
