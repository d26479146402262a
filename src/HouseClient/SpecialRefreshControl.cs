using HouseCommon;
using System.Windows.Forms;

namespace HouseClient
{
}
