using System.Windows.Forms;
using Openlab.Common;

using HouseCommon.Client;
using Openlab.Util.Html;

using HouseCommon;
using HousePost.Common.Controls;


namespace HouseClient
{
}
