/*
 * Collects apartment rental listings from one listing site. NextpageInit derives the city's
 * listing URL, GetNextPageUrl follows the next-page anchor, and GetHouseRentResults turns each
 * listing entry into a RemindHouseInfo holding only URL, title and address. GetHouseRentDetail
 * later fills price, layout, area, address, update time and contact from that entry's page HTML.
 * GetInfoList and GetInfo dispatch only the apartment-rent combination, and every other subtype or
 * spider type ends in an exception. NextpageInit sets no start URL of its own for office buildings
 * or shops.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Openlab.Utils.Html;


namespace HouseClient.WebInfoExtracter.Website
{
    public class HaozuSpider : Spider
    {
        public HaozuSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
        }

        protected override void NextpageInit(Listpager listpager)
        {
            // The base setup runs first; the apartment branch below then overwrites RootUrl and,
            // when a city link is found, ListPageStartUrl.
            base.NextpageInit(listpager);

            switch (listpager.Key.SubType)
            {
                case HouseClient.HouseDataSubType.Apartment:
                    string r = "http://www.haozu.com/index";
                    // Looks up the city's own link from the site index page, read as UTF-8. When
                    // it comes back empty, RootUrl takes that empty value and the start URL is
                    // left as the base call set it.
                    var cityLink = ToolSet.GetCityLink(r, base.Key.City, "UTF-8");
                    listpager.RootUrl = cityLink;
                    string listPageStartUrl = string.Empty;
                    if (!string.IsNullOrEmpty(cityLink))
                    {
                        listPageStartUrl = cityLink;
                        // Adds a separator when needed, so a city link that doesn't end in a slash
                        // gets one before listing/l2-o3-x1 is appended.
                        if (!cityLink.EndsWith("/")) listPageStartUrl += "/";
                        listPageStartUrl += "listing/l2-o3-x1";
                    }
                    if (!string.IsNullOrEmpty(listPageStartUrl))
                    {
                        if (string.IsNullOrEmpty(listpager.Key.Keyword))
                        {
                            listpager.ListPageStartUrl = listPageStartUrl;
                        }
                        else
                        {
                            // A keyword is URL-encoded and passed as the kw query parameter, so
                            // spaces or Chinese text stay valid in the URL.
                            listpager.ListPageStartUrl = "{0}?kw={1}".FormatStr(listPageStartUrl, System.Web.HttpUtility.UrlEncode( listpager.Key.Keyword));
                        }
                    }
                    break;
                case HouseClient.HouseDataSubType.OfficeBuilding:
                    break;
                case HouseClient.HouseDataSubType.Shop:
                    break;
            }
        }
       

        /// <summary>
        /// Scans the page's anchors in document order and returns the href of the first one whose
        /// text is the next-page label; an empty string comes back when no such anchor exists.
        /// </summary>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            string r = string.Empty;
            foreach (var a in listpager.CurrPageHtmlDoc.GetElementsByTagName("a"))
            {
                if (a.Text.EqualsString("下一页"))
                {
                    r = a.GetAttributeString("href", "");
                    break;
                }
            }
            return r;
        }
        /// <summary>
        /// Routes the current list page to the parser that matches its subtype and spider type.
        /// </summary>
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SubType)
            {
                case HouseClient.HouseDataSubType.Apartment:
                    switch (listpager.Key.SpiderType)
                    { 
                        case SpiderType.Rent:
                            return GetHouseRentResults(listpager);
                        default:
                            break;
                    }
                    break;
                case HouseClient.HouseDataSubType.OfficeBuilding:
                    break;
                case HouseClient.HouseDataSubType.Shop:
                    break;
            }
            // Every combination other than apartment rent reaches this throw.
            throw new Exception("Unsupport type {0}".FormatStr(listpager.Key.SpiderType));
        }
        /// <summary>
        /// Mirrors GetInfoList for detail pages, passing the entry's saved PageHtml to the rent
        /// detail parser; unsupported combinations throw.
        /// </summary>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo data)
        {
            switch (data.ListpagerKey.SubType)
            {
                case HouseClient.HouseDataSubType.Apartment:
                    switch (data.ListpagerKey.SpiderType)
                    {
                        case SpiderType.Rent:
                            return GetHouseRentDetail(data, data.PageHtml);
                              default:
                            break;
                    }
                    break;
                case HouseClient.HouseDataSubType.OfficeBuilding:
                    break;
                case HouseClient.HouseDataSubType.Shop:
                    break;
            }
            throw new Exception("Unsupport type {0}".FormatStr(data.ListpagerKey.SpiderType));
        }

        /// <summary>
        /// Treats any entry whose HTML contains the agent label as an advertisement; null or empty
        /// HTML is never treated as an ad.
        /// </summary>
        bool IsAd(string html)
        {
            if (!string.IsNullOrEmpty(html) && html.Contains("经纪人"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A page whose text contains the not-found message means the keyword search returned
        /// nothing, so the list parser stops before looking at any entries.
        /// </summary>
        bool HasNoSearchResultByKeywork(HtmlDocument doc)
        { 
            return doc.Text.ContainsString("没有找到");
        }
        #region 租房
        public List<RemindHouseInfo> GetHouseRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> list = new List<RemindHouseInfo>();
            if (HasNoSearchResultByKeywork(listpager.CurrPageHtmlDoc))
            { return list; }
       
            // Every dd element is examined, but only those with class dd_info produce an entry.
            foreach (HtmlElement her in listpager.CurrPageHtmlDoc.GetElementsByTagName("dd"))
            {
                // The [0] indexing below throws when an entry lacks an anchor or address element.
                // The catch logs that entry's HTML and moves on, so one malformed entry doesn't
                // lose the rest of the page.
                try
                {
                       
                    if (IsAd(her.HTML))
                    {
                        continue;
                    }

                    if (her.GetAttributeString("class", string.Empty).EqualsString("dd_info"))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);

                        var anchor = her.GetElementsByTagName("a")[0];

                        info.PageURL = anchor.GetAttributeString("href", "").Trim();
                        info.Title = anchor.Text;
                        info.Address = her.GetElementsByTagName("address")[0].Text;
                        // Only URL, title and address come from the list page, so the entry is
                        // flagged as not complete.
                        info.IsSimpleComplete = false;
                        list.Add(info);
                    }
                }
                catch (Exception exp)
                {
                    RemindLogManager.ErrorFormat(exp, "html:\r\n{0}",her.HTML);
                }
            }

            return list;
        }

        /// <summary>
        /// Each field is cut out of the raw HTML between a label and a terminator and handed to a
        /// PerDataExtracter parser that writes into data. A missing label simply leaves that field
        /// untouched.
        /// </summary>
        public RemindHouseInfo GetHouseRentDetail(RemindHouseInfo data, string html)
        {
            string temp = string.Empty;
            if (html.TrySubString1("租金：", "元", out temp))
            {
                PerDataExtracter.TryParsePrice(temp, ref data);
            }
         

            string houseType = string.Empty;

            if (html.TrySubString1("房型：", "<", out houseType))
            {
                PerDataExtracter.TryParseHouseType1(houseType, ref data);
            }

            string acreage = string.Empty;

            if (html.TrySubString1("面积：", "平米", out acreage))
            {
                PerDataExtracter.TryParseBuildArea(acreage, ref data);
            }

            // begin is never assigned here, so TryParseAddress receives only the anchor text and
            // street address from the map block.
            string begin = string.Empty;
            string anchor = string.Empty;
            string address = string.Empty;

            string mapRow = string.Empty;
            if (html.TrySubString1("\"bro_map_r\"", "</ul>", out mapRow))
            {
                // Within the map block, the text from the first '>' up to the first </strong> has
                // its tags stripped and is used as the anchor.
                if (mapRow.TrySubString1(">", "</strong>", out anchor))
                {
                    anchor = anchor.ClearHTML();
                }
                if (mapRow.TrySubString1("地址：", "<a", out address))
                {
                    address = address.ClearHTML();
                }
            }

            PerDataExtracter.TryParseAddress(begin, anchor, address, ref data);
           

            string strRuleTime = string.Empty;

            if (html.TrySubString1("更新时间：", "<", out strRuleTime))
            {
                PerDataExtracter.TryParseTime(strRuleTime, ref data);
            }

            // Pages showing the landlord-hidden-number notice carry the contact inside the message
            // text instead of in a phone element.
            if (html.ContainsString("房东未公开手机号"))
            {
                string contactString = string.Empty;
                if (html.TrySubString1("\"messageContent\"", "</", out contactString))
                {
                    if (contactString.TrySubString1("(", ")", out contactString))
                    {
                        // The last number is kept as written (it was parsed to a double, which
                        // dropped leading zeros).
                        var tels = System.Text.RegularExpressions.Regex.Matches(contactString, @"\d+");
                        // Takes the last run of digits as the number: contact text ending in
                        // 010-62345678 gives 62345678. When there are no digits, the number
                        // becomes "0".
                        data.ContacterTelNO = tels.Count == 0 ? "0" : tels[tels.Count - 1].Value;
                        // An empty start marker with the number as end marker keeps the text
                        // before the number, which becomes the contact name.
                        contactString.TrySubString1("", data.ContacterTelNO, out contactString);
                        data.Contacter = contactString;
                    }
                }
                else
                {
                    // When the notice is present but no message block is found, both fields get
                    // the fixed not-public label.
                    data.Contacter = "房东未公开";
                    data.ContacterTelNO = "房东未公开";
                }
            }
            else
            {
                // Otherwise the number sits in a tel_400 element. Each IndexOf result must be
                // positive, so a missing marker (or one at index 0) skips contact extraction
                // entirely.
                int indexOfTel400 = html.IndexOf("tel_mobile view_prop_bg tel_400");
                if (indexOfTel400 > 0)
                {
                    indexOfTel400 = html.IndexOf("strong", indexOfTel400);
                    if (indexOfTel400 > 0)
                    {
                        // Searching from five characters past the 'strong' hit skips that opening
                        // tag name, so the match is the closing </strong>. telStr then runs from
                        // 'strong' up to just before it.
                        int indexOfTel401 = html.IndexOf("</strong>", indexOfTel400 + 5);
                        if (indexOfTel401 > 0)
                        {
                            var telStr = html.Substring(indexOfTel400, indexOfTel401 - indexOfTel400);
                            string tell = string.Empty;
                            // The first text after a '>' is taken as the number, and the text
                            // after a closing span tag as the contact name.
                            if (telStr.TrySubString1(">", "<", out tell))
                            {
                                data.ContacterTelNO = tell;
                            }
                            string tellName = string.Empty;
                            if (telStr.TrySubString1("span>", "<", out tellName))
                            {
                                data.Contacter = tellName.Trim();
                            }
                        }
                    }
                }
            }
            return data;
        }

        #endregion 租房
    }
}
