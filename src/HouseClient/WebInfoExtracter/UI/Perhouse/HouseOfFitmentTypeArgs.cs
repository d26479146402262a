/*
 * Defines the decoration-level filter, a select with five fixed levels. ExtractIndexValue picks
 * the level index from the argument text. The outputs turn that index into a select, a removable
 * chip, a numeric code and a [FitmentType] condition. Each item's StartValue is the code that is
 * output, and index 0 means no filter.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 装修情况
    /// </summary>
    public class HouseOfFitmentTypeArgs : HouseArgsBase
    {
        /// <summary>
        /// Index 0 is the unselected label shown in the select. StartValue 1 to 5 on the other
        /// items is the code matched against [FitmentType]. Only the TaoFang rent and sell spider
        /// types are added for this argument.
        /// </summary>
        public HouseOfFitmentTypeArgs()
        {
            HtmlControlType = HtmlControlTypeEnum.Select;
            base.SupportedSpiderType.Add(SpiderType.TaoFangRent);
            base.SupportedSpiderType.Add(SpiderType.TaoFangSell);
            _selectItemList.Add(new SelectItem()
            {
                Index = 0,
                Name = "装修"
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 1,
                Name = "毛坯",
                StartValue = 1
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 2,
                Name = "简装",
                StartValue = 2
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 3,
                Name = "中装",
                StartValue = 3
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 4,
                Name = "精装",
                StartValue = 4
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 5,
                Name = "豪装",
                StartValue = 5
            });
        }

        /// <summary>
        /// 处理参数
        /// </summary>
        public override void ExtractIndexValue(string source, string[] items, int index)
        {
            base.ExtractIndexValue(source, items, index);
            // Values outside 1 to 5, or text that does not parse, reset to 0, and IndexValue is
            // rewritten from Index.
            int.TryParse(IndexValue, out _index);
            if (_index < 1 || _index >= _selectItemList.Count)
            {
                _index = 0;
                IndexValue = Index.ToString();
            }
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
            sb.Append("    <select id=\"HouseOfFitmentTypeArgs\" name=\"HouseOfFitmentTypeArgs\" style=\"width: 80px; height: 22px; color: #707070\" >");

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
        /// Shows the chosen level's name with a close link whose URL puts 0 in the slot; Index 0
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
        public void OutputValue(out int value)
        {
            // 0 means no filter; index 4 yields 4.
            value = 0;
            if(SelectedItem.Index > 0)
            {
                value = SelectedItem.StartValue;
            }
        }


        /// <summary>
        /// 输出转成Sql的字符串
        /// </summary>
        public override string OutputSql()
        {
            // Index 4 gives " and [FitmentType]=4"; index 0 adds nothing.
            var result = string.Empty;
            if (SelectedItem.Index > 0)
            {
                result += " and [FitmentType]=" + SelectedItem.StartValue;
            }
            return result;
        }
    }
}
