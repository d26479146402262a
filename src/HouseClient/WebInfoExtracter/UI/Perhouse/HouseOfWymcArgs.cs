/*
 * Area filter with two levels: a list of area names and a list of subarea names, both given as
 * strings. SetData stores them and builds the area items. ExtractIndexValue reads "area" or
 * "area_subarea" from the URL, clamps both positions and builds the subarea items. The output
 * methods render links, chips and an address match. SetData has to run before ExtractIndexValue,
 * because the clamping bounds come from the dictionaries; position 0 at either level means no
 * restriction.
 */
using System;
using
    System.Collections.Generic;
using System.Linq;
using System.Text;
using HouseCommon;
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    public class HouseOfWymcArgs
        : HouseArgsBase
    {
        /// <summary>
        /// Selected position in _selectItemListOfWymcDic; 0 means no area filter.
        /// </summary>
        int _indexOfWymc = 0;    // 物业名称
        /// <summary>
        /// Selected position in _selectItemListOfCommonDic; 0 means only the area is used.
        /// </summary>
        int _indexOfCommon = 0;  // Wymc常量对应的匹配地址
        HouseCommon.CityItem _city;

        private List<string> _WymcList = new List<string>();
        private List<string> _CommonList = new List<string>();

        public void SetData(List<string> wymcList, List<string> commonList)
        {
            // A null or empty area list keeps the previous one, while a non-null empty subarea
            // list replaces the previous one.
            if (wymcList != null && wymcList.Count > 0)
            {
                this._WymcList = wymcList;
            }

            if (commonList != null)
            {
                this._CommonList = commonList;
            }

            // Only the area items are rebuilt here; the subarea items are rebuilt in
            // ExtractIndexValue.
            LoadWymcList();
        }

        private string _currWymc
        {
            get
            {
                string value = string.Empty;

                // Linear scan by key; keys equal list positions, so this returns the name at
                // _indexOfWymc, or empty when no key matches.
                foreach (KeyValuePair<int, SelectItem> keyValue in _selectItemListOfWymcDic)
                {
                    if (keyValue.Key == _indexOfWymc)
                    {
                        value = keyValue.Value.Name;
                        break;
                    }
                }

                return value;
            }
        }

        private string _currCommon
        {
            get
            {
                string value = string.Empty;

                foreach (KeyValuePair<int, SelectItem> keyValue in _selectItemListOfCommonDic)
                {
                    if (keyValue.Key == _indexOfCommon)
                    {
                        value = keyValue.Value.Name;
                        break;
                    }
                }

                return value;
            }
        }

        /// <summary>
        /// Keys are list positions 0..n-1, and each item's Index equals its key.
        /// </summary>
        private Dictionary<int, SelectItem> _selectItemListOfWymcDic = new Dictionary<int, SelectItem>();
        private Dictionary<int, SelectItem> _selectItemListOfCommonDic = new Dictionary<int, SelectItem>();

        public HouseOfWymcArgs(HouseCommon.CityItem city)
            : base()
        {
            base.HtmlControlType = HtmlControlTypeEnum.A;

            base.SupportedSpiderType.Add(SpiderType.TaoFangRent);
            base.SupportedSpiderType.Add(SpiderType.TaoFangSell);
            base.SupportedSpiderType.Add(SpiderType.FangGouRent);
            base.SupportedSpiderType.Add(SpiderType.FangGouSell);

            this._city = city;
        }

        private void LoadWymcList()
        {
            this._selectItemListOfWymcDic.Clear();
            string[] list = _WymcList.ToArray();

            if (list != null && list.Length > 0)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    // Dictionary.Add throws on a repeated key; the Clear above prevents that when
                    // the list is reloaded.
                    this._selectItemListOfWymcDic.Add(i, new SelectItem()
                    {
                        Index = i,
                        Name = list[i]
                    });
                }
            }
        }

        private void LoadCommonList()
        {
            this._selectItemListOfCommonDic.Clear();
            string[] list = _CommonList.ToArray();

            if (list != null && list.Length > 0)
            {
                this._selectItemListOfCommonDic.Clear();
                for (int i = 0; i < list.Length; i++)
                {
                    this._selectItemListOfCommonDic.Add(i, new SelectItem()
                    {
                        Index = i,
                        Name = list[i]
                    });
                }
            }
        }

        public override void ExtractIndexValue(string source, string[] items, int index)
        {
            base.ExtractIndexValue(source, items, index);
            // The value has the form "area" or "area_subarea", for example "3_2". "_2" has no
            // area, so it reads as area 0.
            string[] values = this.IndexValue.Split('_');
            int s = 0;
            if (values.Length > 0)
            {
                int.TryParse(values[0], out s);

                // A negative area position, or one past the end of the list, resets to 0.
                if (s < 0 || s >= this._selectItemListOfWymcDic.Count)
                {
                    s = 0;
                }

                this._indexOfWymc = s;

                // The subarea items are rebuilt from the list that SetData stored.
                LoadCommonList();
            }

            s = 0;
            // A missing second part leaves the subarea at 0.
            if (values.Length > 1)
            {
                int.TryParse(values[1], out s);
            }

            // Example: with 6 areas and 5 subareas, "3_7" keeps area 3 and clamps the subarea to
            // 0; "3" alone also gives subarea 0.
            if (s < 0 || s >= this._selectItemListOfCommonDic.Count)
            {
                s = 0;
            }

            this._indexOfCommon = s;
        }

        public override string OutputHtml()
        {
            StringBuilder html = new StringBuilder();

            // With no areas, the filter renders nothing.
            if (_selectItemListOfWymcDic.Values.Count == 0)
            {
                return string.Empty;
            }

            html.Append("<dl class=\"selitem selitem-area lh24 clearfix\">");
            html.Append("    <dt>区域:</dt>");
            html.Append("    <dd class=\"posrelative\">");
            html.Append("        <div class=\"area clearfix\">");

            SelectItem item = null;
            foreach (SelectItem wymcItem in this._selectItemListOfWymcDic.Values)
            {
                item = wymcItem;

                html.AppendFormat(" <a name=\"HouseOfWymcArgs\" title=\"{0}\"", item.Name);

                // Only the current area gets a class: "area-cur" when subareas are shown,
                // otherwise "cur".
                if (item.Index == _indexOfWymc)
                {
                    if (this._selectItemListOfCommonDic.Values.Count > 0)
                    {
                        html.AppendFormat(" class=\"area-cur\"");
                    }
                    else
                    {
                        html.AppendFormat(" class=\"{0}\"", item.Index == _indexOfWymc ? "cur" : "");
                    }
                }

                // Area links carry only the area position, dropping any subarea.
                html.AppendFormat(" style=\"cursor:pointer\" pvalue=\"{0}\">",
                    this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", item.Index.ToString()));

                html.AppendFormat(" {0}", item.Name);
                html.AppendFormat(" </a>");
            }

            html.Append("        </div>");

            // The subarea row appears only when ExtractIndexValue has loaded subarea items.
            if (_selectItemListOfCommonDic.Values.Count > 0)
            {
                html.Append("<div class=\"subarea clearfix\">");

                foreach (SelectItem commonItem in this._selectItemListOfCommonDic.Values)
                {
                    item = commonItem;

                    // Subarea links carry both levels, for example "3_2" for subarea 2 under area
                    // 3.
                    html.AppendFormat(" <a  name=\"HouseOfCommonArgs\" title=\"{0}\" class=\"{1}\" style=\"cursor:pointer\" pvalue=\"{2}\">{3}</a>",
                        item.Name,
                        item.Index == _indexOfCommon ? "cur" : "",
                        this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", _indexOfWymc + "_" + item.Index.ToString()),
                        item.Name);
                }
                html.Append("</div>");
            }

            html.Append("    </dd>");
            html.Append("</dl>");

            return html.ToString();
        }

        public override string OutputSelectedHtml()
        {
            string html = string.Empty;

            // Area 0 is the unrestricted choice and gives no chip; a subarea chip appears only
            // alongside an area chip.
            if (this._indexOfWymc > 0)
            {
                html = string.Format("<li>{0}<a name=\"A_SelectValue\" class=\"ui-search-filter-close\" style=\"cursor:pointer\" pvalue=\"{1}\"></a></li>",
                    this._currWymc,
                    this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", "0"));


                if (_indexOfCommon > 0)
                {
                    html += string.Format("<li>{0}<a name=\"A_SelectValue\" class=\"ui-search-filter-close\" style=\"cursor:pointer\" pvalue=\"{1}\"></a></li>",
                    this._currCommon,
                    this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", _indexOfWymc + "_0"));
                }
            }

            return html;
        }

        public void OutputValue(out string value)
        {
            value = string.Empty;

            // Area 0 gives an empty value even if a subarea position was parsed.
            if (_indexOfWymc == 0)
            {
                return;
            }

            // A chosen subarea name takes the place of the area name; the two are never combined.
            if (this._indexOfCommon == 0)
            {
                string _currWymc = this._currWymc;
                if (!string.IsNullOrEmpty(_currWymc))
                {
                    value = _currWymc;
                }
            }
            else
            {
                string c = this._currCommon;

                if (!string.IsNullOrEmpty(c))
                {
                    value = c;
                }
            }
        }

        public override string OutputSql()
        {
            string value = string.Empty;

            // Picks the name the same way as OutputValue; area 0 adds no condition.
            if (_indexOfWymc == 0)
            {
                return value;
            }

            if (this._indexOfCommon == 0)
            {
                string _currWymc = this._currWymc;
                if (!string.IsNullOrEmpty(_currWymc))
                {
                    // Matches the name anywhere in [Address], with single quotes doubled, so a'b
                    // is written as 'a''b' inside the pattern.
                    value = string.Format(" and [Address] like '%{0}%'", _currWymc.Replace("'", "''"));
                }
            }
            else
            {
                string c = this._currCommon;

                if (!string.IsNullOrEmpty(c))
                {
                    value = string.Format(" and [Address] like '%{0}%'", c.Replace("'", "''"));
                }
            }

            return value;
        }
    }
}
