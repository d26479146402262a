using Openlab.Common;
using System.Windows.Forms;
using NetRube.Community.Components.Data;
using HouseCommon.Client;
using Openlab.Board;
using HousePost.Common.Controls;

namespace HouseClient
{
}
