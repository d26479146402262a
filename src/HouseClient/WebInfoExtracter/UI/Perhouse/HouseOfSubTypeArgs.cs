/*
 * Defines the property-kind filter, a select with three kinds. ExtractIndexValue picks the index,
 * and OutputHtml and OutputSelectedHtml render the select and the chip. OutputValue and OutputSql
 * map the index to a stored [SubType] code through matching switches, not through the items'
 * StartValue. The two switches must stay in step when a kind is added or renumbered.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 房源类型
    /// </summary>
    public class HouseOfSubTypeArgs : HouseArgsBase
    {
        /// <summary>
        /// The items carry only names. The stored code for each kind lives in the switches of
        /// OutputValue and OutputSql, not in StartValue.
        /// </summary>
        public HouseOfSubTypeArgs()
        {
            HtmlControlType = HtmlControlTypeEnum.Select;
            base.SupportedSpiderType.Add(SpiderType.TaoFangRent);
            base.SupportedSpiderType.Add(SpiderType.TaoFangSell);
            base.SupportedSpiderType.Add(SpiderType.FangGouRent);
            base.SupportedSpiderType.Add(SpiderType.FangGouSell);
            _selectItemList.Add(new SelectItem()
            {
                Index = 0,
                Name = "房源类型"
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 1,
                Name = "住宅"
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 2,
                Name = "商铺"
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 3,
                Name = "写字楼"
            });
        }

        /// <summary>
        /// 处理参数
        /// </summary>
        public override void ExtractIndexValue(string source, string[] items, int index)
        {
            base.ExtractIndexValue(source, items, index);
            // Values outside 1 to 3, or text that does not parse, reset to 0, and IndexValue is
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
            sb.Append("    <select id=\"HouseOfSubTypeArgs\" name=\"HouseOfSubTypeArgs\" style=\"width: 80px; height: 22px; color: #707070\" >");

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
        /// Shows the chosen kind's name with a close link whose URL puts 0 in the slot; Index 0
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
            // No filter is -1 rather than 0, because 0 is the code for index 1. Index 2 maps to 2
            // and index 3 to 3, so the code 1 is never produced.
            value = -1;
            switch (_index)
            {
                case 0://全部
                    break;
                case 1://住宅
                    value = 0;
                    break;
                case 2://商铺
                    value = 2;
                    break;
                case 3://写字楼
                    value = 3;
                    break;
            }
        }
        /// <summary>
        /// 输出转成Sql的字符串
        /// </summary>
        public override string OutputSql()
        {
            // Uses the same index-to-code mapping as OutputValue: index 1 gives " and
            // [SubType]=0", and index 0 adds nothing.
            var result = string.Empty;
            switch (_index)
            {
                case 0://全部
                    break;
                case 1://住宅
                    result = string.Format(" and [SubType]={0}", 0);
                    break;
                case 2://商铺
                    result = string.Format(" and [SubType]={0}", 2);
                    break;
                case 3://写字楼
                    result = string.Format(" and [SubType]={0}", 3);
                    break;
            }
            return result;
        }
    }
}
