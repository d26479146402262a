using System.Windows.Forms;
using HouseCommon;

namespace HouseClient
{
}
