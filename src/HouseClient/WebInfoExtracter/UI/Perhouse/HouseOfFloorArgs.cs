/*
 * Floor filter for search pages: a fixed list of seven options whose Index equals list position,
 * rendered as a drop-down. ExtractIndexValue turns the incoming parameter into _index and
 * IndexValue. OutputHtml, OutputSelectedHtml, OutputValue and OutputSql then read that selection,
 * so they reflect whatever ExtractIndexValue last set. OutputValue gives the chosen bounds as
 * numbers, and OutputSql gives them as a SQL fragment on FloorPro.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 楼层
    /// </summary>
    public class HouseOfFloorArgs : HouseArgsBase
    {
        /// <summary>
        /// Floor filter. Single-floor options use equal bounds; the last option is open-ended.
        /// </summary>
        public HouseOfFloorArgs()
        {
            // Select matches OutputHtml, which emits a select element instead of links.
            HtmlControlType = HtmlControlTypeEnum.Select;
            base.SupportedSpiderType.Add(SpiderType.TaoFangRent);
            base.SupportedSpiderType.Add(SpiderType.TaoFangSell);
            base.SupportedSpiderType.Add(SpiderType.FangGouRent);
            base.SupportedSpiderType.Add(SpiderType.FangGouSell);
            // Index 0 is the placeholder with no bounds.
            _selectItemList.Add(new SelectItem()
            {
                Index = 0,
                Name = "楼层"
            });
            // Options 1 to 5 use equal start and end so each matches one floor exactly.
            _selectItemList.Add(new SelectItem()
            {
                Index = 1,
                Name = "一层",
                StartValue = 1,
                EndValue = 1
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 2,
                Name = "二层",
                StartValue = 2,
                EndValue = 2
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 3,
                Name = "三层",
                StartValue = 3,
                EndValue = 3
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 4,
                Name = "四层",
                StartValue = 4,
                EndValue = 4
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 5,
                Name = "五层",
                StartValue = 5,
                EndValue = 5
            });
            // Upper bound -1 makes this mean floor 6 and above.
            _selectItemList.Add(new SelectItem()
            {
                Index = 6,
                Name = "五层以上",
                StartValue = 6,
                EndValue = -1
            });
        }

        /// <summary>
        /// 处理参数
        /// </summary>
        public override void ExtractIndexValue(string source, string[] items, int index)
        {
            base.ExtractIndexValue(source, items, index);
            // A value that fails to parse leaves _index at 0, which the range check below keeps at
            // 0.
            int.TryParse(IndexValue, out _index);
            // Only 1..Count-1 is accepted; otherwise the filter resets to 0.
            if (_index < 1 || _index >= _selectItemList.Count)
            {
                // The range check rejects out-of-range values, e.g. "7" or "-2" with seven items.
                _index = 0;
                // IndexValue is rewritten from Index so it agrees with the reset selection, e.g.
                // "abc" becomes "0".
                IndexValue = Index.ToString();
            }
        }

        /// <summary>
        /// 输出搜索的HTML
        /// </summary>
        public override string OutputHtml()
        {
            var sb = new StringBuilder();

            sb.Append("<div class=\"mitem-category fl\">");
            sb.Append("    <select id=\"HouseOfFloorArgs\" name=\"HouseOfFloorArgs\" style=\"width: 80px; height: 22px; color: #707070\" >");

            // Every item gets an option here, since this list has no custom item to skip.
            foreach (var item in _selectItemList)
            {
                // The option value carries the whole search URL for that index.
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

        public override string OutputSelectedHtml()
        {
            var sb = string.Empty;
            // Index 0 returns an empty string, so no tag is shown for an unset filter.
            if (Index > 0)
            {
                // The close link resets this filter to index 0.
                return string.Format("<li>{0}<a name=\"A_SelectValue\" class=\"ui-search-filter-close\" style=\"cursor:pointer\" pvalue=\"{1}\"></a></li>", SelectedItem.Name, this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", "0"));
            }
            return sb;
        }

        /// <summary>
        /// 输出转换后的数组
        /// </summary>
        public void OutputValue(out int startValue, out int endValue)
        {
            // Open bounds are reported as 0.
            startValue = 0;
            endValue = 0;
            // For 五层以上 this gives startValue 6 and endValue 0, so 0 can mean either no bound or
            // open.
            if (SelectedItem.StartValue > -1)
            {
                startValue = SelectedItem.StartValue;
            }
            if (SelectedItem.EndValue > -1)
            {
                endValue = SelectedItem.EndValue;
            }
        }
        /// <summary>
        /// 输出转成Sql的字符串
        /// </summary>
        public override string OutputSql()
        {
            var result = string.Empty;
            if (SelectedItem.StartValue > -1)
            {
                // Filters on the FloorPro column with inclusive bounds, e.g. 三层 gives >=3 and <=3.
                result += " and [FloorPro]>=" + SelectedItem.StartValue;
            }
            // For 五层以上, EndValue is -1, so only the lower bound is written and the result is " and
            // [FloorPro]>=6".
            if (SelectedItem.EndValue > -1)
            {
                result += " and [FloorPro]<=" + SelectedItem.EndValue;
            }
            // The fragment is empty when both bounds are negative. Otherwise each part starts with
            // " and ", so it only forms valid SQL after an existing condition.
            return result;
        }
    }
}
