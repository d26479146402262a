using System.Windows.Forms;
using Openlab.Common;
using HouseCommon.Client;
using Openlab.Util.Html;
using HouseCommon.Client.Operation;
using HouseCommon;
using HousePost.Common.Controls;
using Openlab.Util;

namespace HouseClient
{
}
