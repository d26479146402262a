/*
 * Enumerates Null, A and Select with fixed values 0 to 2; HouseOfKeyword uses Null.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    public enum HtmlControlTypeEnum
    {
        Null = 0,
        A = 1,
        Select = 2
    }
}
