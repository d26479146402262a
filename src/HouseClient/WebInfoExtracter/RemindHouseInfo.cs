/*
 * Holds one collected personal listing and offers two steps on it. Adapter merges a parsed detail
 * page (HouseData) into the record. CreateKeywordEx builds the display HTML with the keyword
 * highlighted. The constructor copies area and community from the collection condition, so
 * list-page records carry them before any detail page is read; Adapter then lets non-empty detail
 * values replace them. The private helpers Trim and FirstNotEmpty do the null-tolerant picking
 * that Adapter relies on.
 */
using System;
using System.Linq;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 采集到的一条个人房源：列表页给出网址、标题、时间，详情页（Adapter）补全价格、面积、户型、地址和联系人。
    /// </summary>
    public class RemindHouseInfo
    {
        public RemindHouseInfo(SpiderKey key)
        {
            ListpagerKey = key;
            // The key may be null; then Wymc and CommName stay null until the list page or Adapter
            // fills them.
            if (key != null)
            {
                Wymc = key.Wymc;
                CommName = key.Comm;
            }
        }

        /// <summary>本地库中的编号。</summary>
        public string HouseId;
        /// <summary>采集这条信息时的条件。</summary>
        public SpiderKey ListpagerKey;
        /// <summary>来源站点。</summary>
        public SpiderWebsite SpiderWebsite;
        public string PageURL;
        public string Title;
        public DateTime PublishTime;
        public string Contacter;
        public string ContacterTelNO;
        public string ContacterTelNOImgUrl;
        public string Address;
        public string Wymc;
        public string CommName;
        /// <summary>价格：出售为万元，出租为元/月。</summary>
        public float Price;
        public float BuildArea;
        /// <summary>户型，如“3室2厅1卫”。</summary>
        public string HouseType;
        /// <summary>楼层，如“5/18”。</summary>
        public string HouseFloor;
        /// <summary>装修的短写，如“精装”（HouseData.ShortFitmentType）。</summary>
        public string FitmentType;
        /// <summary>详情页的 HTML（由采集循环下载后放入）。</summary>
        public string PageHtml;
        /// <summary>详情已读过（列表页已含全部信息时也为 true）。</summary>
        public bool IsSimpleComplete;
        /// <summary>入库时间。</summary>
        public DateTime CreateTime;
        /// <summary>用户已看过。</summary>
        public bool IsRead;
        /// <summary>CreateKeywordEx 生成的显示用 HTML。</summary>
        public KeywordEx KeywordEx;

        /// <summary>
        /// 把详情页读出的 HouseData 并入 info：有值的字段覆盖，标题和地址只在 info 里为空时填入；之后 IsSimpleComplete 为 true。
        /// </summary>
        public static void Adapter(HouseData data, ref RemindHouseInfo info)
        {
            // An early return leaves every field, including IsSimpleComplete, as it was.
            if (data == null || info == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(info.Title) && !string.IsNullOrEmpty(data.Title))
            {
                info.Title = data.Title.Trim();
            }
            if (string.IsNullOrEmpty(info.Address))
            {
                // The address falls back to the contact's house address. If both are empty,
                // FirstNotEmpty gives an empty string, so Address becomes non-null even when
                // nothing was found.
                info.Address = FirstNotEmpty(data.Address, data.CustomerData.HouseAddress);
            }
            info.Wymc = FirstNotEmpty(data.Wymc, info.Wymc);
            // The argument order sets the priority. With CommName "" and AreaName "X" on the page,
            // CommName becomes "X". With both empty, the value from the condition is kept.
            info.CommName = FirstNotEmpty(data.CommName, data.AreaName, info.CommName);
            // Zero or negative values count as not found, so a parsed 0 never wipes a price or
            // area that the list page already gave.
            if (data.Price > 0)
            {
                info.Price = data.Price;
            }
            if (data.BuildArea > 0)
            {
                info.BuildArea = data.BuildArea;
            }
            if (data.HouseType.RoomCount > 0)
            {
                info.HouseType = data.HouseType.ToString();
            }
            // The floor is written when either part is non-zero. For example, ProFloor 5 with
            // FloorNum 0 still replaces HouseFloor with the formatted floor.
            if (data.HouseFloor.ProFloor != 0 || data.HouseFloor.FloorNum != 0)
            {
                info.HouseFloor = data.HouseFloor.ToString();
            }
            info.FitmentType = FirstNotEmpty(data.ShortFitmentType, info.FitmentType);
            // The name and phone are trimmed before FirstNotEmpty checks them. A whitespace-only
            // name becomes "", so the existing Contacter is kept.
            info.Contacter = FirstNotEmpty(Trim(data.CustomerData.Customer), info.Contacter);
            info.ContacterTelNO = FirstNotEmpty(Trim(data.CustomerData.CustomerTel), info.ContacterTelNO);
            info.ContacterTelNOImgUrl = FirstNotEmpty(data.CustomerData.CustomerTelImgUrl, info.ContacterTelNOImgUrl);
            info.IsSimpleComplete = true;
        }

        /// <summary>
        /// 生成显示用的 HTML（标题、概况、地址），其中 keyword 出现处标红；keyword 为空时用采集条件的关键字。
        /// </summary>
        public void CreateKeywordEx(string keyword)
        {
            // With no keyword passed, the collection condition's keyword is used; that keyword may
            // itself be empty.
            if (string.IsNullOrEmpty(keyword) && ListpagerKey != null)
            {
                keyword = ListpagerKey.Keyword;
            }
            KeywordEx ex = new KeywordEx();
            ex.Keyword = keyword;
            ex.TitleHTML = KeywordEx.Highlight(Title, keyword);
            // The parts are joined with spaces and units. A sale with HouseType "3室2厅1卫",
            // BuildArea 89 and Price 120 gives "3室2厅1卫 89平米 120万元". The 元/月 unit is chosen only
            // when ListpagerKey is a rent key; a null key shows 万元.
            string houseInfo = string.Empty;
            if (!string.IsNullOrEmpty(HouseType))
            {
                houseInfo += HouseType + " ";
            }
            if (BuildArea > 0)
            {
                houseInfo += BuildArea + "平米 ";
            }
            if (Price > 0)
            {
                houseInfo += Price + (ListpagerKey != null && ListpagerKey.SpiderType == SpiderType.Rent ? "元/月" : "万元");
            }
            ex.HouseInfoHTML = KeywordEx.Highlight(houseInfo.Trim(), keyword);
            // Only the non-empty values among area, community and address are joined, each
            // separated by one space; if all three are empty the result is "".
            string address = string.Join(" ", new[] { Wymc, CommName, Address }.Where(s => !string.IsNullOrEmpty(s)));
            ex.AddressHTML = KeywordEx.Highlight(address, keyword);
            KeywordEx = ex;
        }

        static string Trim(string s)
        {
            return s == null ? null : s.Trim();
        }

        /// <summary>
        /// Returns the first value that is neither null nor "", otherwise string.Empty, so it never
        /// returns null. Whitespace-only strings count as non-empty.
        /// </summary>
        static string FirstNotEmpty(params string[] values)
        {
            foreach (string v in values)
            {
                if (!string.IsNullOrEmpty(v))
                {
                    return v;
                }
            }
            return string.Empty;
        }
    }
}
