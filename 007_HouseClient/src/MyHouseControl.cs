using HouseCommon;
using NetRube.Community.Components.Data;
using System.Windows.Forms;
using HouseCommon.Client;
using Openlab.Board;
using HousePost.Common.Controls;

namespace HouseClient
{
}
