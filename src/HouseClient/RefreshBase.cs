/*
 * Declares an internal class RefreshBase that has no members.
 */
using HouseCommon;

namespace HouseClient
{
    class RefreshBase
    {
    }
}
