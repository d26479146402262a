/*
 * Guards code that supports only rent and sell listings by throwing ArgumentException for any
 * other SpiderType.
 */
using System;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>信息类型的检查。</summary>
    public static class EnumAssert
    {
        /// <summary>type 不是出租或出售时抛出异常（name 是参数名，写进消息）。</summary>
        public static void IsErrorEnum(string name, SpiderType type)
        {
            if (type != SpiderType.Rent && type != SpiderType.Sell)
            {
                throw new ArgumentException(string.Format("Unsupport {0}: {1}", name, type), name);
            }
        }
    }
}
