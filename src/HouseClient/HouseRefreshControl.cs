/*
 * Declares a delegate signature that receives a HouseRefreshControl and answers with a boolean.
 */
using mshtml;
using System.Resources;
using System.Windows.Forms;
using Openlab.Common;
using Openlab.Board;
using HousePost.Common.Controls;
using HouseCommon.Client;

namespace HouseClient
{
    public delegate bool RefreshControlCheckCount(HouseRefreshControl con);

    
}
