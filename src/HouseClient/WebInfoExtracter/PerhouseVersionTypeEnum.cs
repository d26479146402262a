/*
 * PerBase is an alias of 客户端, so both equal 0.
 */
namespace HouseClient.WebInfoExtracter
{
    /// <summary>个人房源版本：客户端自己采集（基础版），或从服务器取。</summary>
    public enum PerhouseVersionTypeEnum
    {
        客户端 = 0,
        PerBase = 客户端,
        服务器 = 1
    }
}
