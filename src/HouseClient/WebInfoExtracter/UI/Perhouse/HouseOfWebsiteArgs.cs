/*
 * Defines the source-website filter for one city. The constructor looks up the city's website list
 * and numbers the sites 1 to n after a placeholder at 0. ExtractIndexValue picks the index and
 * then LoadWebSite resolves it to the matching Website, which OutputValue and OutputSql read for
 * its key. Those two return nothing until LoadWebSite has found a site, so ExtractIndexValue must
 * run first.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    using HouseClient.WebInfoExtracter.A;
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 网站
    /// </summary>
    public class HouseOfWebsiteArgs : HouseArgsBase
    {
        /// <summary>
        /// Set once in the constructor; only its Text is used, to look up the city's websites.
        /// </summary>
        private HouseCommon.CityItem _city;
        /// <summary>
        /// May be null when the city has no website list, in which case only the placeholder item
        /// exists.
        /// </summary>
        private CityWebsite _cityWebsite;
        /// <summary>
        /// The site resolved by LoadWebSite from the current index; it stays null until one is
        /// found.
        /// </summary>
        private HouseClient.WebInfoExtracter.A.Website _website = null;
        /// <summary>
        /// A null city throws at the lookup, since _city.Text is read.
        /// </summary>
        public HouseOfWebsiteArgs(HouseCommon.CityItem city)
        {
            HtmlControlType = HtmlControlTypeEnum.Select;
            base.SupportedSpiderType.Add(SpiderType.TaoFangRent);
            base.SupportedSpiderType.Add(SpiderType.TaoFangSell);
            base.SupportedSpiderType.Add(SpiderType.FangGouRent);
            base.SupportedSpiderType.Add(SpiderType.FangGouSell);
            _city = city;
            _cityWebsite = CityWebsite.GetCityWebsite(_city.Text);
            _selectItemList.Add(new SelectItem()
            {
                Index = 0,
                Name = "来源"
            });
            if (_cityWebsite != null)
            {
                foreach (var item in _cityWebsite.WebsiteList)
                {
                    // _index doubles as the numbering counter here, so the sites get indexes 1 to
                    // n. After construction _index equals the number of sites until
                    // ExtractIndexValue resets it.
                    _index++;
                    var selItem = new SelectItem()
                    {
                        Index = _index,
                        Name = item.WebsiteName,
                        Tag = item
                    };
                    _selectItemList.Add(selItem);
                }
            }
        }

        /// <summary>
        /// 处理参数
        /// </summary>
        public override void ExtractIndexValue(string source, string[] items, int index)
        {
            base.ExtractIndexValue(source, items, index);
            // Values outside 1 to n, or text that does not parse, reset to 0, and IndexValue is
            // rewritten from Index.
            int.TryParse(IndexValue, out _index);
            if (_index < 1 || _index >= _selectItemList.Count)
            {
                _index = 0;
                IndexValue = Index.ToString();
            }
            // Must follow the index check, because LoadWebSite matches on Index.
            LoadWebSite();
        }

        /// <summary>
        /// 输出搜索的HTML
        /// </summary>
        public override string OutputHtml()
        {
            // Renders a select whose option values are the search URL with this argument's
            // placeholder replaced by the item index; the current index is marked selected.
            var sb = new StringBuilder();

            sb.Append("<div class=\"mitem-category fl\">");
            sb.Append("    <select  id=\"HouseOfWebsiteArgs\" name=\"HouseOfWebsiteArgs\" style=\"width: 100px; height: 22px; color: #707070\" >");

            foreach (var item in _selectItemList)
            {
                sb.AppendFormat("        <option value=\"{0}\" {1}>{2}</option>"
                    , this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", item.Index.ToString())
                    , item.Index == _index ? "selected" : ""
                    , item.Name
                    );
            }
            sb.Append("    </select>");
            sb.Append("</div>");

            return sb.ToString();
        }

        /// <summary>
        /// Shows the chosen site's name with a close link whose URL puts 0 in the slot; Index 0
        /// yields an empty string.
        /// </summary>
        public override string OutputSelectedHtml()
        {
            var sb = string.Empty;
            if (Index > 0)
            {
                return string.Format("<li>{0}<a name=\"A_SelectValue\" class=\"ui-search-filter-close\" style=\"cursor:pointer\" pvalue=\"{1}\"></a></li>", SelectedItem.Name, this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", "0"));
            }
            return sb;
        }

        /// <summary>
        /// 输出转换后的数组
        /// </summary>
        public void OutputValue(out string value)
        {
            // Yields the resolved site's key only when a site was loaded and the selected index is
            // above 0; otherwise it yields an empty string.
            value = string.Empty;
            if (_website != null)
            {
                if (SelectedItem.Index > 0)
                {
                    value = _website.WebsiteKey;
                }
            }

        }
        /// <summary>
        /// 输出转成Sql的字符串
        /// </summary>
        public override string OutputSql()
        {
            // Adds a condition only when a site was loaded and the selected index is above 0.
            var result = string.Empty;
            if (_website != null)
            {
                if (SelectedItem.Index > 0)
                {
                    // Single quotes in the key are doubled, so a key of a'b becomes 'a''b'; a null
                    // key becomes ''.
                    result = " and [WebsiteKey]='" + (_website.WebsiteKey ?? string.Empty).Replace("'", "''") + "'";
                }
            }
            return result;
        }

        /// <summary>
        /// List position i matches select index i + 1, the numbering the constructor used. Index 0,
        /// or a city with no list, leaves _website as it was.
        /// </summary>
        private void LoadWebSite()
        {
            if (_cityWebsite != null)
            {
                for (var i = 0; i < _cityWebsite.WebsiteList.Count; i++)
                {
                    if (i + 1 == Index)
                    {
                        _website = _cityWebsite.WebsiteList[i];
                        break;
                    }
                }
            }
        }
    }
}
