/*
 * Holds a current-floor and total-floor pair, parses it from free text by pulling signed integers
 * with a regex, and prints it back as "current/total". ProtoBuf serializes the two fields as
 * members 1 and 2.
 */
using System.Text.RegularExpressions;
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 楼层：所在楼层 / 总楼层。
    /// </summary>
    [ProtoContract]
    public class HouseFloor
    {
        /// <summary>所在楼层</summary>
        [ProtoMember(1)]
        public int ProFloor;

        /// <summary>总楼层</summary>
        [ProtoMember(2)]
        public int FloorNum;

        /// <summary>
        /// 由楼层文字建立，如“5/18”、“5/18层”、“第5层(共18层)”；只有一个数时，带“共”或“总”的是总楼层，否则是所在楼层。
        /// </summary>
        public static HouseFloor Create1(string info)
        {
            HouseFloor floor = new HouseFloor();
            if (string.IsNullOrEmpty(info))
                return floor;
            // Numbers are taken in order and any beyond the second are ignored, so "-1/18/2" gives
            // ProFloor -1 and FloorNum 18.
            MatchCollection ms = Regex.Matches(info, @"-?\d+");
            if (ms.Count >= 2)
            {
                floor.ProFloor = int.Parse(ms[0].Value);
                floor.FloorNum = int.Parse(ms[1].Value);
            }
            else if (ms.Count == 1)
            {
                int n = int.Parse(ms[0].Value);
                if (info.Contains("共") || info.Contains("总"))
                    floor.FloorNum = n;
                else
                    floor.ProFloor = n;
            }
            // Text with no digits returns 0/0, and ToString then prints "0/0".
            return floor;
        }

        /// <summary>
        /// 如“5/18”（Create1 的反向）。
        /// </summary>
        public override string ToString()
        {
            return ProFloor + "/" + FloorNum;
        }
    }
}
