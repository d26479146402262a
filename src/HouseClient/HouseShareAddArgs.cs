/*
 * Protobuf request carrying the list of shares to add.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace HouseClient
{
    [ProtoContract]
    public class HouseShareAddArgs
    {
        [ProtoMember(1)]
        public List<HouseShare> List;
    }
}
