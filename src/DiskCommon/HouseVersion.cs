/*
 * Holds the records that describe houses and their versions. HouseDataVersion marks one change to
 * one house and converts to and from a single pipe-separated text line. HouseDataInfo bundles the
 * serialized house bytes, a thumbnail buffer and that version for protobuf transfer. UserHouseVers
 * and MultitSaveResult carry list totals and batch save counts.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace DiskCommon
{
    /// <summary>
    ///     用户房源版本
    /// </summary>
    public class UserHouseVers
    {
        /// <summary>
        ///     Maximum value of ID
        /// </summary>
        public int MaxId = 1;
        /// <summary>
        ///     房源数量
        /// </summary>
        public int HouseCount = 0;
        /// <summary>
        ///     列表
        /// </summary>
        public List<HouseDataVersion> List = null;
    }

    /// <summary>
    ///     房源信息详细
    /// </summary>
    [ProtoContract]
    public class HouseDataInfo
    {
        /// <summary>
        ///     房源数据
        /// </summary>
        [ProtoMember(1)]
        public byte[] HouseData;
        /// <summary>
        ///     Image buffer
        /// </summary>
        [ProtoMember(2)]
        public byte[] ImageBody;
        /// <summary>
        ///     房源版本
        /// </summary>
        [ProtoMember(3)]
        public HouseDataVersion Version;
    }

    /// <summary>
    /// Tallies a batch save: both counters start at zero and Msg stays null until something sets
    /// it.
    /// </summary>
    public class MultitSaveResult
    {
        public int SuccCount = 0;
        public int FailCount = 0;
        public string Msg = null ;
    }

    /// <summary>
    ///     房源版本操作
    /// </summary>
    public enum HouseVersionAction
    {
        Update,
        Delete,
        DeletePhysical,
        Recover
    }

    /// <summary>
    /// One versioned change to one house; protobuf tags 1 to 4 fix the wire layout, and the static
    /// DataFormat is not part of the message.
    /// </summary>
    [ProtoContract]
    public class HouseDataVersion
    {
        /// <summary>
        ///     编号
        /// </summary>
        [ProtoMember(1)]
        public int HouseId;
        /// <summary>
        ///     操作类型
        /// </summary>
        [ProtoMember(2)]
        public HouseVersionAction Action;
        /// <summary>
        ///     创建日期 精确到秒
        /// </summary>
        [ProtoMember(3)]
        public DateTime CDate;
        /// <summary>
        ///     操作版本
        /// </summary>
        [ProtoMember(4)]
        public DateTime VDate;
        /// <summary>
        /// 时间段格式
        /// </summary>
        public static readonly string DataFormat = "yyyy-MM-dd HH:mm:ss";

        public override string ToString()
        {
            var fmt = DataFormat;
            // Joins HouseId, CDate, the action's number and VDate with '|', e.g. house 12 with
            // Delete gives 12|<CDate>|1|<VDate>; fractional seconds are dropped, so a round trip
            // through Create keeps whole seconds only.
            return this.HouseId.ToString() + "|" + CDate.ToString(fmt) + "|" + ((int)Action).ToString() + "|" + VDate.ToString(fmt);
        }
        /// <summary>
        ///     创建
        /// </summary>
        public static HouseDataVersion Create(string line)
        {
            HouseDataVersion version = null;
            if (!String.IsNullOrEmpty(line))
            {
                var lines = line.Split('|');
                // Anything other than exactly four parts, such as a line with an extra '|', yields
                // null.
                if (lines.Length == 4)
                {
                    var houseId = 0;
                    int.TryParse(lines[0], out houseId);
                    var createDate = DateTime.MinValue;
                    DateTime.TryParse(lines[1], out createDate);
                    var httpaction = 0;
                    // An unreadable action leaves httpaction at 0, which is Update.
                    int.TryParse(lines[2], out httpaction);
                    var vesionDate = DateTime.MinValue;
                    DateTime.TryParse(lines[3], out vesionDate);
                    // A record needs a positive id and both dates parsed; otherwise null is
                    // returned and callers must check for it.
                    if ((houseId > 0) && (createDate > DateTime.MinValue)  && (vesionDate > DateTime.MinValue) )
                    {
                        version = new HouseDataVersion();
                        version.HouseId = houseId;
                        version.CDate = createDate;
                        // The number is cast without a range check, so a value such as 7 is stored
                        // as is.
                        version.Action = (HouseVersionAction)httpaction;
                        version.VDate = vesionDate;
                    }
                }
            }
            return version;
        }
    }

}
