/*
 * Protobuf-net contracts: a SchoolQuery carries a city and update time, and a SchoolResult returns
 * a version timestamp with a list of SchoolInfo records.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace HouseClientHelper.Common
{
    [ProtoContract]
    public class SchoolInfo
    {
        /// <summary>
        /// The tag numbers, not the field names, identify members on the wire, so changing a number
        /// breaks reading data serialized earlier.
        /// </summary>
        [ProtoMember(1)]//id
        public int Id;
        [ProtoMember(2)]//小区名
        public string Name;
        [ProtoMember(3)]//时间
        public DateTime UpdateTime;
        [ProtoMember(4)]//类型：小区/商圈/学校/地铁
        public int SType;
        [ProtoMember(5)]//城市

        public string City;


    }

    [ProtoContract]
    public class SchoolQuery
    {
        [ProtoMember(1)]//时间
        public DateTime UpdateTime;

        [ProtoMember(2)]//城市

        public string City;
    }

    [ProtoContract]
    public class SchoolResult
    {
        [ProtoMember(1)]//更新时间
        public DateTime Ver;

        [ProtoMember(2)]//小区列表
        public List<SchoolInfo> List;
    }
}
