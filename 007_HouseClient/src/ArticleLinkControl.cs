using System.Windows.Forms;
using Openlab.Common;
using NetRube.Community.Components.Data;
using HouseCommon.Client;
using HouseCommon.Client.Operation;
using HouseCommon;
using Openlab.Util.Html;
using Openlab.Board;
using HousePost.Common.Controls;
using Openlab.Util.WindowSite;
using Openlab.Util;
using Openlab.Util.WindowSite.DynamicControls;

namespace HouseClient
{
}
