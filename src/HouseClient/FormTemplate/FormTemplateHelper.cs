/*
 * Fills in the "help me write" box. GetTemplateList picks the template kind from the deal type and
 * the title-or-content flag. It then reads the current user's cached template.xml and returns up
 * to count non-empty template texts of that kind. FormatContent takes one of those texts and
 * replaces its bracketed placeholders with the house's fields and the logged-in user's details.
 * The two methods share no state, so the caller passes a chosen template from the first into the
 * second.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using HouseCommon;

namespace HouseClient.FormTemplate
{
    /// <summary>
    /// “帮我写”：从模板缓存（TemplateHelper 的 template.xml）取标题/内容模板，并用房源的值填写
    /// </summary>
    public static class FormTemplateHelper
    {
        /// <summary>
        /// 取出租/出售的标题或内容模板（模板的 tp 为 RentTitle、SellTitle、RentDesc、SellDesc），
        /// 最多 count 个；内容还没下载到缓存的模板不列出。各用途的模板通用，subType 不作区分。
        /// </summary>
        public static List<string> GetTemplateList(HouseDataType dataType, HouseDataSubType subType, int count, bool isContent)
        {
            TemplateType type;
            // Any deal type other than Rent takes the sell branch.
            if (dataType == HouseDataType.Rent)
            {
                type = isContent ? TemplateType.RentDesc : TemplateType.RentTitle;
            }
            else
            {
                type = isContent ? TemplateType.SellDesc : TemplateType.SellTitle;
            }

            List<string> list = new List<string>();
            // The cache sits in the current user's folder, so each user sees their own templates.
            // A missing file returns an empty list instead of throwing.
            string file = Path.Combine(CityManager.UserPath, "template.xml");
            if (!File.Exists(file))
            {
                return list;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            // Only direct t children of the root are scanned, in document order, so the earliest
            // matches win when more than count exist.
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("t"))
            {
                XmlElement t = (XmlElement)node;
                // The tp attribute must equal the string form of the chosen type. The template
                // text is the first child's inner text, so an element with no child or empty text
                // is skipped.
                if (t.GetAttribute("tp") == type.ToString() && t.FirstChild != null && t.FirstChild.InnerText.Length > 0)
                {
                    list.Add(t.FirstChild.InnerText);
                    // The check runs after Add, so a count of 0 or less still returns one template
                    // when any match exists.
                    if (list.Count >= count)
                    {
                        break;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 把模板里的 [小区]、[区域]、[地段]、[户型]、[面积]、[价格]、[楼层]、[装修]、[朝向]、[年代]
        /// 换成房源的值，[城市]、[电话]、[联系人]、[门店] 换成当前用户的
        /// </summary>
        public static string FormatContent(HouseData hd, string content)
        {
            HouseUser user = HouseGlobal.CurrentUser;
            // For example, a rent price of 3000 gives "3000元/月", and a sale price of 120 gives
            // "120万元".
            string price = hd.Price + (hd.DataType == HouseDataType.Rent ? "元/月" : "万元");
            // Every occurrence of each placeholder is replaced, in this order. A null field value
            // removes its placeholder. A floor of 5 of 18 becomes "5/18层".
            return content.Replace("[小区]", hd.AreaName)
                          .Replace("[区域]", hd.Wymc)
                          .Replace("[地段]", hd.CommName)
                          .Replace("[户型]", hd.HouseType.ToString())
                          .Replace("[面积]", hd.BuildArea + "平米")
                          .Replace("[价格]", price)
                          .Replace("[楼层]", hd.HouseFloor.ProFloor + "/" + hd.HouseFloor.FloorNum + "层")
                          .Replace("[装修]", hd.FitmentType)
                          .Replace("[朝向]", hd.HouseOri)
                          .Replace("[年代]", hd.HouseAge.ToString())
                          .Replace("[城市]", user.City)
                          .Replace("[电话]", user.MobileNO)
                          .Replace("[联系人]", user.DisplayName)
                          .Replace("[门店]", user.StoreName);
        }
    }
}
