using System.Windows.Forms;

namespace HouseClient
{
}
