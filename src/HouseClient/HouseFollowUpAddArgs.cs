/*
 * Request wrapper carrying one follow-up record as ProtoBuf member 1.
 */
using ProtoBuf;

namespace HouseClient
{
    [ProtoContract]
    public class HouseFollowUpAddArgs
    {
        [ProtoMember(1)]
        public HouseFollowUp HouseFollowUp;
    }
}
