

namespace HouseClient
{
}
