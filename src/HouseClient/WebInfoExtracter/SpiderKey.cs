/*
 * Carries one collection condition from SpiderManager.CreateKeys into a Spider and into each
 * record it finds. The area, community or keyword are set by object initializers after the
 * three-argument constructor.
 */
namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 一次采集的条件：城市、信息类型、房源子类型，及可选的区域（Wymc）、地段（Comm）或关键字。
    /// </summary>
    public class SpiderKey
    {
        public string City;
        public SpiderType SpiderType;
        public HouseDataSubType SubType;
        /// <summary>区域</summary>
        public string Wymc;
        /// <summary>地段/小区</summary>
        public string Comm;
        public string Keyword;

        public SpiderKey()
        {
        }

        public SpiderKey(string city, SpiderType type, HouseDataSubType subType)
        {
            City = city;
            SpiderType = type;
            SubType = subType;
        }

        /// <summary>
        /// Joins all six fields with slashes, and null fields give empty segments. RunOnce puts
        /// this text in its error log messages.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}/{1}/{2}/{3}/{4}/{5}", City, SpiderType, SubType, Wymc, Comm, Keyword);
        }
    }
}
