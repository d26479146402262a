using System.Windows.Forms;
using System.Resources;
using Openlab.Util.WindowSite;

namespace HouseClient.UI.Locator
{
}
