using System.Windows.Forms;
using System.Resources;

namespace HouseClient.UI.Locator
{
}
