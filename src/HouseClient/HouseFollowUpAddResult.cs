/*
 * Save response whose only field, Code, is ProtoBuf member 1.
 */
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// Code 200 表示保存成功
    /// </summary>
    [ProtoContract]
    public class HouseFollowUpAddResult
    {
        [ProtoMember(1)]
        public int Code;
    }
}
