/*
 * Declares the callback that delivers loaded export results grouped by SpiderType.
 */
using System.Collections.Generic;
using HouseCommon;

namespace HouseClient.WebInfoExtracter.UI
{
    public delegate void LoadDataOver(Dictionary<SpiderType, ExportProcess> dic);
}
