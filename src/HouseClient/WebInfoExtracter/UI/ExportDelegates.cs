/*
 * Declares callbacks for per-type export progress counts and the final success flag.
 */
namespace HouseClient.WebInfoExtracter.UI
{
    public delegate void ExportItemOver(SpiderType spiderType, int allCount, int overCount);
    public delegate void ExportOver(bool success);
}
