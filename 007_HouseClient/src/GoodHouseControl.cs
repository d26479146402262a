using HouseCommon;
using NetRube.Community.Components.Data;
using System.Windows.Forms;
using HouseCommon.Client;
using Openlab.Board;
using Openlab.Util;
using HousePost.Common.Controls;

namespace HouseClient
{
}
