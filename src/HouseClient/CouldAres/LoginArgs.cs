using ProtoBuf;

namespace HouseClient.CouldAres
{
    [ProtoContract]
    public class LoginArgs
    {
        [ProtoMember(1)]
        public string UserName;

        [ProtoMember(2)]
        public string Password;
    }
}
