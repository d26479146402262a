using System;

namespace HouseClient
{
    /// <summary>
    /// 可转换成数据库中数据的结构
    /// </summary>
    public class HouseDataStruct
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int Id;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime;
        /// <summary>
        /// 最新时间
        /// </summary>
        public DateTime UpdateTime;
        /// <summary>
        /// 是否删除
        /// </summary>
        public bool IsDelete;

        public static readonly HouseDataStruct Empty = new HouseDataStruct();

    }
}
