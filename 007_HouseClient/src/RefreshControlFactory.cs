using Openlab.Util.WindowSite;

using NetRube.Community.Components.Data;
using HouseCommon.Client;
using Openlab.Util.WindowSite.DynamicControls;

namespace HouseClient
{
}
