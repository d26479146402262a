/*
 * Gives a static GetData that passes the collect context and target HouseData straight to
 * DetailPageReader.Read.
 */
namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Q房网的详情页读取（见 DetailPageReader）。
    /// </summary>
    public class QfangSpiderForBrowser : HouseData
    {
        public static void GetData(CollectContext context, HouseData data)
        {
            DetailPageReader.Read(context, data);
        }
    }
}
