/*
 * Turns loose listing text into typed values and writes the target only when reading succeeds. The
 * price, area and house-type methods each share a private TryGet helper between the HouseData and
 * RemindHouseInfo overloads, so both targets get the same result. Those helpers strip HTML, take
 * the first number and apply unit rules. Time parsing tries its formats in a fixed order: full
 * date, "just now", "N units ago", today/yesterday, then month-day. The first form that matches
 * decides the result. Image parsing reads img attributes and sorts each picture by words in its
 * title or address.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 从页面文字中读出价格、面积、户型、楼层、时间、年代、地址和图片，写进 HouseData 或 RemindHouseInfo。
    /// 读不出时不改目标，返回 false。
    /// </summary>
    public static class PerDataExtracter
    {
        /// <summary>
        /// Matches an integer or decimal such as "85" or "85.5". A sign is not captured, so "-5"
        /// reads as 5.
        /// </summary>
        static readonly Regex NumberRegex = new Regex(@"\d+(\.\d+)?", RegexOptions.Compiled);

        /// <summary>文字中第一个数（去掉千分位逗号和空白）；没有时为 -1。</summary>
        static float FirstNumber(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return -1;
            }
            // ASCII and full-width commas and all whitespace are removed first, so "1,200" reads
            // as 1200 rather than 1. Callers reject v <= 0, so both -1 and 0 count as no number.
            Match m = NumberRegex.Match(Regex.Replace(text, @"[,，\s]", ""));
            float v;
            // InvariantCulture makes '.' the decimal separator on any machine locale.
            if (m.Success && float.TryParse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
            {
                return v;
            }
            return -1;
        }

        #region 价格

        /// <summary>
        /// 价格：出售按万元，出租按元/月。“面议”、单价（元/平米）和没有数的文字不算；出售写成“元”的换成万元，
        /// 出租写成“万/月”的换成元、写成“元/天”的按 30 天、“元/季”按 3 个月、“元/年”按 12 个月折成月租。
        /// </summary>
        public static bool TryParsePrice(string text, ref HouseData data)
        {
            float price;
            // Any DataType other than Rent counts as a sale, so only Rent gets the monthly-rent
            // rules.
            if (!TryGetPrice(text, data.DataType != HouseDataType.Rent, out price))
            {
                return false;
            }
            data.Price = price;
            return true;
        }

        /// <summary>同上，租售按采集条件的类型（出租、求租按月租）。</summary>
        public static bool TryParsePrice(string text, ref RemindHouseInfo info)
        {
            float price;
            if (!TryGetPrice(text, !IsRent(info), out price))
            {
                return false;
            }
            info.Price = price;
            return true;
        }

        static bool IsRent(RemindHouseInfo info)
        {
            // A null ListpagerKey counts as a sale.
            return info.ListpagerKey != null
                && (info.ListpagerKey.SpiderType == SpiderType.Rent || info.ListpagerKey.SpiderType == SpiderType.ToHire);
        }

        /// <summary>
        /// isSell chooses the unit: true gives 万元, false gives yuan per month.
        /// </summary>
        static bool TryGetPrice(string text, bool isSell, out float price)
        {
            price = 0;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            text = text.ClearHTML();
            // Unit prices such as "8000元/平米" or "元/㎡" are refused, so a per-square-metre price is
            // never stored as a total price.
            if (text.Contains("面议") || Regex.IsMatch(text, @"元\s*/\s*(平|㎡|m)", RegexOptions.IgnoreCase))
            {
                return false;
            }
            float v = FirstNumber(text);
            if (v <= 0)
            {
                return false;
            }
            if (isSell)
            {
                // Sale examples: "850000元" has 元 and no 万, so it becomes 85. A bare "850000" also
                // converts because it is at least 10000. "85万" stays 85.
                if (!text.Contains("万") && (text.Contains("元") || v >= 10000))
                {
                    v = v / 10000;
                }
            }
            else
            {
                // Rent examples: "0.3万/月" gives 3000, "100元/天" gives 3000, "6000元/季" gives 2000,
                // and "24000元/年" gives 2000. Per day and per 日 both multiply by 30.
                if (text.Contains("万"))
                {
                    v = v * 10000;
                }
                if (Regex.IsMatch(text, @"/\s*(天|日)"))
                {
                    v = v * 30;
                }
                else if (Regex.IsMatch(text, @"/\s*季"))
                {
                    v = v / 3;
                }
                else if (Regex.IsMatch(text, @"/\s*年"))
                {
                    v = v / 12;
                }
            }
            // The value is rounded to 2 decimals, so 85.6666 becomes 85.67.
            price = (float)Math.Round(v, 2);
            return true;
        }

        #endregion

        #region 面积

        /// <summary>建筑面积（平方米）：文字中第一个数，“亩”换成平方米；没有数时 false。</summary>
        public static bool TryParseBuildArea(string text, ref HouseData data)
        {
            float area;
            if (!TryGetArea(text, out area))
            {
                return false;
            }
            data.BuildArea = area;
            return true;
        }

        public static bool TryParseBuildArea(string text, ref RemindHouseInfo info)
        {
            float area;
            if (!TryGetArea(text, out area))
            {
                return false;
            }
            info.BuildArea = area;
            return true;
        }

        static bool TryGetArea(string text, out float area)
        {
            area = 0;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            text = text.ClearHTML();
            float v = FirstNumber(text);
            if (v <= 0)
            {
                return false;
            }
            if (text.Contains("亩"))
            {
                // One mu is taken as 666.67 m², so "2亩" gives 1333.34.
                v = v * 666.67f;
            }
            area = (float)Math.Round(v, 2);
            return true;
        }

        #endregion

        #region 户型、楼层

        /// <summary>户型，如“3室2厅1卫”、“三房两厅”；读不出室数时 false。</summary>
        public static bool TryParseHouseType1(string text, ref HouseData data)
        {
            HouseType type;
            if (!TryGetHouseType(text, false, out type))
            {
                return false;
            }
            data.HouseType = type;
            return true;
        }

        public static bool TryParseHouseType1(string text, ref RemindHouseInfo info)
        {
            HouseType type;
            if (!TryGetHouseType(text, false, out type))
            {
                return false;
            }
            // RemindHouseInfo keeps the house type as the text from HouseType.ToString().
            info.HouseType = type.ToString();
            return true;
        }

        /// <summary>户型，除 TryParseHouseType1 的写法外，还认只写数字的“3-2-1”、“3/2/1”（室、厅、卫）。</summary>
        public static bool TryParseHouseType2(string text, ref HouseData data)
        {
            HouseType type;
            if (!TryGetHouseType(text, true, out type))
            {
                return false;
            }
            data.HouseType = type;
            return true;
        }

        static bool TryGetHouseType(string text, bool digitsOnly, out HouseType type)
        {
            type = null;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            // Spaces are removed before both ParsePriviLin and the digits-only pattern see the
            // text.
            text = text.ClearHTML().Replace(" ", "");
            HouseType t = new HouseType();
            t.ParsePriviLin(text);
            // The digits-only form is tried only by TryParseHouseType2, and only when
            // ParsePriviLin found no rooms.
            if (t.RoomCount <= 0 && digitsOnly)
            {
                // "3-2-1" gives RoomCount 3, OfficeCount 2 and ToiletCount 1. "3/2" leaves
                // ToiletCount as it was. Because of '^', text with anything before the digits does
                // not match.
                Match m = Regex.Match(text, @"^(\d+)[-/](\d+)(?:[-/](\d+))?");
                if (m.Success)
                {
                    t.RoomCount = int.Parse(m.Groups[1].Value);
                    t.OfficeCount = int.Parse(m.Groups[2].Value);
                    if (m.Groups[3].Success)
                    {
                        t.ToiletCount = int.Parse(m.Groups[3].Value);
                    }
                }
            }
            // Zero rooms counts as failure, so type stays null and the caller's target is left
            // unchanged.
            if (t.RoomCount <= 0)
            {
                return false;
            }
            type = t;
            return true;
        }

        /// <summary>
        /// 楼层，如“5/18”、“第5层(共18层)”、“共18层”；“地下2层”为 -2。所在楼层大于总楼层的（顺序写反）对调。读不出时 false。
        /// </summary>
        public static bool TryParseHouseFloor(string text, ref HouseData data)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            text = text.ClearHTML();
            // "地下2层" or "负2" is rewritten to "-2" before HouseFloor.Create1 receives the text.
            string t = Regex.Replace(text, @"(地下|负)\s*(\d+)", "-$2");
            HouseFloor floor = HouseFloor.Create1(t);
            // Both values being 0 is treated as nothing read.
            if (floor.ProFloor == 0 && floor.FloorNum == 0)
            {
                return false;
            }
            // If ProFloor comes out 18 with FloorNum 5, they are swapped to floor 5 of 18. When
            // FloorNum is 0 there is no swap.
            if (floor.FloorNum > 0 && floor.ProFloor > floor.FloorNum)
            {
                int n = floor.ProFloor;
                floor.ProFloor = floor.FloorNum;
                floor.FloorNum = n;
            }
            data.HouseFloor = floor;
            return true;
        }

        #endregion

        #region 时间、年代

        /// <summary>
        /// Matches year, month and day separated by '-', '/', '.' or 年/月, with an optional 日 and an
        /// optional H:M or H:M:S. Groups 4 to 6 are the time parts.
        /// </summary>
        static readonly Regex FullDate = new Regex(@"(\d{4})\s*[-/.年]\s*(\d{1,2})\s*[-/.月]\s*(\d{1,2})\s*日?(?:\s*(\d{1,2}):(\d{1,2})(?::(\d{1,2}))?)?");
        /// <summary>
        /// The same form without the year, so the groups shift down by one.
        /// </summary>
        static readonly Regex ShortDate = new Regex(@"(\d{1,2})\s*[-/.月]\s*(\d{1,2})\s*日?(?:\s*(\d{1,2}):(\d{1,2})(?::(\d{1,2}))?)?");
        /// <summary>
        /// "半" stands for 0.5. The longer unit names are checked here and mapped in the switch
        /// below.
        /// </summary>
        static readonly Regex Ago = new Regex(@"(\d+|半)\s*(秒|分钟|分|小时|个小时|天|日|周|星期|个月|月|年)前");
        static readonly Regex ClockTime = new Regex(@"(\d{1,2}):(\d{1,2})");

        /// <summary>
        /// 发布时间：“2010-11-23 12:30”、“2010/11/23”、“2010年11月23日”、只有月日的“11-23”（取今年，晚于今天的算去年）、
        /// “今天 12:30”、“昨天”、“前天”、“刚刚”、“5分钟前”、“3小时前”、“2天前”等。读出时写进 info.PublishTime。
        /// </summary>
        public static bool TryParseTime(string text, ref RemindHouseInfo info)
        {
            DateTime time;
            // HouseGlobal.SrvDateTime is passed in as now, so relative forms are measured against
            // it.
            if (!TryGetTime(text, HouseGlobal.SrvDateTime, out time))
            {
                return false;
            }
            info.PublishTime = time;
            return true;
        }

        internal static bool TryGetTime(string text, DateTime now, out DateTime time)
        {
            time = DateTime.MinValue;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            text = text.ClearHTML().Trim();
            if (text.Length == 0)
            {
                return false;
            }
            // Full dates are tried first because ShortDate alone would read "2010-11-23" as the
            // month-day "10-11".
            Match m = FullDate.Match(text);
            if (m.Success)
            {
                // Groups 4 to 6 may be unmatched, and TryMake treats them as 0. If TryMake fails,
                // as with "2010-02-30", no other form is tried.
                return TryMake(int.Parse(m.Groups[1].Value), m.Groups[2].Value, m.Groups[3].Value, m.Groups[4], m.Groups[5], m.Groups[6], out time);
            }
            if (text.Contains("刚刚") || text.Contains("刚才"))
            {
                time = now;
                return true;
            }
            m = Ago.Match(text);
            if (m.Success)
            {
                // "半小时前" gives now minus 30 minutes, and "3天前" gives now minus 3 days.
                double n = m.Groups[1].Value == "半" ? 0.5 : double.Parse(m.Groups[1].Value);
                switch (m.Groups[2].Value)
                {
                    case "秒": time = now.AddSeconds(-n); break;
                    case "分钟":
                    case "分": time = now.AddMinutes(-n); break;
                    case "小时":
                    case "个小时": time = now.AddHours(-n); break;
                    case "天":
                    case "日": time = now.AddDays(-n); break;
                    case "周":
                    case "星期": time = now.AddDays(-7 * n); break;
                    case "个月":
                    // A month counts as 30 days. Only 年 reaches the default, which counts 365 days
                    // per year.
                    case "月": time = now.AddDays(-30 * n); break;
                    default: time = now.AddDays(-365 * n); break;
                }
                return true;
            }
            // The value is 0 for today, 1 for yesterday and 2 for the day before; -1 means none of
            // these words appear.
            int dayBack = text.Contains("今天") || text.Contains("今日") ? 0
                : text.Contains("前天") ? 2
                : text.Contains("昨天") || text.Contains("昨日") ? 1 : -1;
            if (dayBack >= 0)
            {
                // The time starts at midnight of that day. "昨天 14:05" adds 14 h 5 min, while an
                // out-of-range clock such as 25:00 is ignored and the time stays at midnight.
                time = now.Date.AddDays(-dayBack);
                Match c = ClockTime.Match(text);
                if (c.Success)
                {
                    int h = int.Parse(c.Groups[1].Value), mi = int.Parse(c.Groups[2].Value);
                    if (h < 24 && mi < 60)
                    {
                        time = time.AddHours(h).AddMinutes(mi);
                    }
                }
                return true;
            }
            m = ShortDate.Match(text);
            // Month-day uses now.Year. A result more than a day ahead moves back a year, so early
            // in January "12-30" is placed in last December.
            if (m.Success && TryMake(now.Year, m.Groups[1].Value, m.Groups[2].Value, m.Groups[3], m.Groups[4], m.Groups[5], out time))
            {
                if (time > now.AddDays(1))
                {
                    time = time.AddYears(-1);
                }
                return true;
            }
            return false;
        }

        static bool TryMake(int year, string month, string day, Group h, Group mi, Group s, out DateTime time)
        {
            time = DateTime.MinValue;
            // Every group has at most 4 digits, so int.Parse cannot overflow here.
            int mo = int.Parse(month), d = int.Parse(day);
            int hh = h.Success ? int.Parse(h.Value) : 0;
            int mm = mi.Success ? int.Parse(mi.Value) : 0;
            int ss = s.Success ? int.Parse(s.Value) : 0;
            // Impossible values are rejected before the DateTime constructor, which would throw on
            // day 31 in April or hour 24. Years before 1900 are refused.
            if (year < 1900 || mo < 1 || mo > 12 || d < 1 || d > DateTime.DaysInMonth(year, mo) || hh > 23 || mm > 59 || ss > 59)
            {
                return false;
            }
            time = new DateTime(year, mo, d, hh, mm, ss);
            return true;
        }

        /// <summary>
        /// 建筑年代（年份）：四位数年份原样（如“2005年”），小于 100 的数当房龄（“5年”得今年减 5），其余为 0。
        /// </summary>
        public static int ParseHouseYear(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            // Only the first run of digits counts. TryParse below returns 0 for a run too long for
            // int.
            Match m = Regex.Match(text.ClearHTML(), @"\d+");
            if (!m.Success)
            {
                return 0;
            }
            int n;
            if (!int.TryParse(m.Value, out n))
            {
                return 0;
            }
            int year = HouseGlobal.SrvDateTime.Year;
            // With SrvDateTime in year Y, "2005年" gives 2005 when it lies between 1900 and Y+1.
            // "5年" gives Y−5. "150" or "0" gives 0.
            if (n >= 1900 && n <= year + 1)
            {
                return n;
            }
            if (n > 0 && n < 100)
            {
                return year - n;
            }
            return 0;
        }

        #endregion

        #region 地址

        /// <summary>
        /// 地址：address 有值时用它，否则用小区名；区域、小区名为空的在 info 中补上。三者都空时 false。
        /// </summary>
        public static bool TryParseAddress(string address, string commName, string areaName, ref RemindHouseInfo info)
        {
            address = Clean(address);
            commName = Clean(commName);
            areaName = Clean(areaName);
            if (address.Length == 0 && commName.Length == 0 && areaName.Length == 0)
            {
                return false;
            }
            // The order is address, then community name, then area name. If only areaName has a
            // value, Address gets the area name.
            info.Address = address.Length > 0 ? address : commName.Length > 0 ? commName : areaName;
            if (commName.Length > 0)
            {
                // CommName is overwritten whenever a non-empty name is given, but Wymc is filled
                // only while it is still empty.
                info.CommName = commName;
            }
            if (areaName.Length > 0 && string.IsNullOrEmpty(info.Wymc))
            {
                info.Wymc = areaName;
            }
            return true;
        }

        static string Clean(string s)
        {
            return string.IsNullOrEmpty(s) ? string.Empty : s.ClearHTML().Trim();
        }

        #endregion

        #region 图片

        /// <summary>
        /// 由 img 元素得图片：地址取 src（懒加载的取 original / data-original / data-src / src2），标题取 alt 或 title；
        /// 标题或地址含“户型”的为户型图，含“小区”、“外景”、“环境”的为小区图，其余为房源图。没有地址时为 null。
        /// </summary>
        public static HouseImage ParseHouseImageByImageHtmlElement(HtmlElement img)
        {
            if (img == null)
            {
                return null;
            }
            string src = null;
            // The first non-empty attribute in this order wins, so data-original is used ahead of
            // src.
            foreach (string name in new[] { "original", "data-original", "data-src", "src2", "src" })
            {
                src = img.GetAttributeString(name, string.Empty).Trim();
                if (src.Length > 0)
                {
                    break;
                }
            }
            // Inline data: URIs are rejected and give null.
            if (string.IsNullOrEmpty(src) || src.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            HouseImage image = new HouseImage();
            image.Image = src;
            image.Title = img.GetAttributeString("alt", string.Empty);
            if (string.IsNullOrEmpty(image.Title))
            {
                image.Title = img.GetAttributeString("title", string.Empty);
            }
            // Title and address are searched together, so a file name containing "huxing" marks
            // House even without alt text. The 户型 words are checked first, so they win over 小区.
            string hint = image.Title + " " + src;
            if (hint.ContainsString("户型", "房型", "huxing"))
            {
                image.ImageType = HouseImageEnum.House;
            }
            else if (hint.ContainsString("小区", "外景", "环境"))
            {
                image.ImageType = HouseImageEnum.Area;
            }
            else
            {
                image.ImageType = HouseImageEnum.Normal;
            }
            return image;
        }

        /// <summary>把元素内的每张图加进房源。</summary>
        public static void ParseHouseImageByMainHtmlElement(HtmlElement main, ref HouseData data)
        {
            if (main == null)
            {
                return;
            }
            foreach (HtmlElement img in main.GetElementsByTagName("img"))
            {
                // An img with no usable address yields null, which is passed to
                // AddPictureByHouseImage as is.
                data.AddPictureByHouseImage(ParseHouseImageByImageHtmlElement(img));
            }
        }

        #endregion
    }
}
