using System.Windows.Forms;
using Openlab.Common;
using HouseCommon.Client;
using HouseCommon.Client.Operation;
using HouseCommon;

using Openlab.Owf.MessageBox;
using Openlab.Util.WindowSite;
using HouseCommon.Client.Parameter;

namespace HouseClient
{
}
