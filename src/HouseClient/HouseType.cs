/*
 * Holds a floor plan as counts of rooms, living rooms, bathrooms, kitchens and balconies,
 * serialized with protobuf. It can be built from text or turned back into text. Parsing checks
 * each unit separately and keeps the old count for any unit the text does not mention.
 */
using System.Text.RegularExpressions;
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 户型：几室几厅几卫几厨几阳台。
    /// </summary>
    [ProtoContract]
    public class HouseType
    {
        /// <summary>室</summary>
        [ProtoMember(1)]
        public int RoomCount;

        /// <summary>厅</summary>
        [ProtoMember(2)]
        public int OfficeCount;

        /// <summary>卫</summary>
        [ProtoMember(3)]
        public int ToiletCount;

        /// <summary>阳台</summary>
        [ProtoMember(4)]
        public int BalconyCount;

        /// <summary>厨</summary>
        [ProtoMember(5)]
        public int CookroomCount;

        public HouseType()
        {
        }

        /// <summary>
        /// 由“3室2厅1卫”一类文字建立（ToString 的反向）。
        /// </summary>
        public HouseType(string info)
        {
            ParsePriviLin(info);
        }

        /// <summary>
        /// 解析户型文字，如“3室2厅1卫1厨1阳台”、“三房两厅”；数字可为阿拉伯数字或汉字，未写的项不变。
        /// </summary>
        public void ParsePriviLin(string info)
        {
            if (string.IsNullOrEmpty(info))
                return;
            // The unit pattern adds its own capture group, but the number stays in group 1 because
            // it comes first. "三房两厅" gives 3 rooms and 2 living rooms.
            RoomCount = Count(info, "(室|房)", RoomCount);
            OfficeCount = Count(info, "厅", OfficeCount);
            ToiletCount = Count(info, "卫", ToiletCount);
            CookroomCount = Count(info, "厨", CookroomCount);
            BalconyCount = Count(info, "阳台", BalconyCount);
        }

        const string Digits = "零一二三四五六七八九";

        static int Count(string info, string unit, int old)
        {
            // Only the first match for the unit is used. The number is either ASCII digits or one
            // Chinese numeral, with optional whitespace before the unit.
            Match m = Regex.Match(info, @"(\d+|[零一二两三四五六七八九十])\s*" + unit);
            if (!m.Success)
                return old;
            string v = m.Groups[1].Value;
            int n;
            if (int.TryParse(v, out n))
                return n;
            // "两" and "十" are not in Digits, so they are handled here before the index lookup.
            if (v == "两")
                return 2;
            if (v == "十")
                return 10;
            // The position in Digits is the value: "三" is at index 3.
            return Digits.IndexOf(v);
        }

        /// <summary>
        /// 如“3室2厅1卫”；有厨、阳台时接在后面。
        /// </summary>
        public override string ToString()
        {
            // Rooms, living rooms and bathrooms always appear, even when zero. Kitchen and balcony
            // appear only when positive, so "3室2厅1卫1厨" can come out.
            string s = RoomCount + "室" + OfficeCount + "厅" + ToiletCount + "卫";
            if (CookroomCount > 0)
                s += CookroomCount + "厨";
            if (BalconyCount > 0)
                s += BalconyCount + "阳台";
            return s;
        }

        /// <summary>逐字段复制（HouseData.Clone 用）。</summary>
        internal HouseType Copy()
        {
            // MemberwiseClone is enough because every field is an int.
            return (HouseType)MemberwiseClone();
        }
    }
}
