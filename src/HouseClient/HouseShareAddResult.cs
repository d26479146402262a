using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// Code 200 成功（校验手机号时 Mesage 为对方姓名、UserId 为对方Id），300 手机号不是本系统用户
    /// </summary>
    [ProtoContract]
    public class HouseShareAddResult
    {
        [ProtoMember(1)]
        public int Code;

        [ProtoMember(2)]
        public string Mesage;

        [ProtoMember(3)]
        public int UserId;
    }
}
