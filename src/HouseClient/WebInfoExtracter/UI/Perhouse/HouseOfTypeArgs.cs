/*
 * Defines the room-count filter, a select of one to five rooms plus more than five.
 * ExtractIndexValue picks the index. The outputs render the select and chip, return a start/end
 * pair and build a [RoomCount] range condition. Exact counts store the same value as start and
 * end, and the last item has an open end of -1.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 房型
    /// </summary>
    public class HouseOfTypeArgs : HouseArgsBase
    {
        /// <summary>
        /// Items 1 to 5 have equal start and end, so they match exactly that many rooms. Item 6
        /// starts at 6 with no upper limit.
        /// </summary>
        public HouseOfTypeArgs()
        {
            HtmlControlType = HtmlControlTypeEnum.Select;
            base.SupportedSpiderType.Add(SpiderType.TaoFangRent);
            base.SupportedSpiderType.Add(SpiderType.TaoFangSell);
            base.SupportedSpiderType.Add(SpiderType.FangGouRent);
            base.SupportedSpiderType.Add(SpiderType.FangGouSell);
            _selectItemList.Add(new SelectItem()
            {
                Index = 0,
                Name = "房型"
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 1,
                Name = "一室",
                StartValue = 1,
                EndValue = 1
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 2,
                Name = "二室",
                StartValue = 2,
                EndValue = 2
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 3,
                Name = "三室",
                StartValue = 3,
                EndValue = 3
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 4,
                Name = "四室",
                StartValue = 4,
                EndValue = 4
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 5,
                Name = "五室",
                StartValue = 5,
                EndValue = 5
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 6,
                Name = "五室以上",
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
            // Values outside 1 to 6, or text that does not parse, reset to 0, and IndexValue is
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
            sb.Append("    <select id=\"HouseOfTypeArgs\" name=\"HouseOfTypeArgs\" style=\"width: 80px; height: 22px; color: #707070\" >");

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
        /// Shows the chosen room count's name with a close link whose URL puts 0 in the slot; Index
        /// 0 yields an empty string.
        /// </summary>
        public override string OutputSelectedHtml()
        {
            var sb = string.Empty;
            if (Index > 0)
            {
                return string.Format("<li>{0}<a name=\"A_SelectValue\" class=\"ui-search-filter-close\" style=\"cursor:pointer\" pvalue=\"{1}\" ></a></li>", SelectedItem.Name, this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", "0"));
            }
            return sb;
        }

        /// <summary>
        /// 输出转换后的数组
        /// </summary>
        public void OutputValue(out int startValue, out int endValue)
        {
            // Open bounds (-1) become 0: index 3 yields 3 and 3, and index 6 yields 6 and 0.
            startValue = 0;
            endValue = 0;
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
            // Index 3 gives " and [RoomCount]>=3 and [RoomCount]<=3", an exact match. Index 6
            // gives only >=6.
            var result = string.Empty;
            if (SelectedItem.StartValue > -1)
            {
                result += " and [RoomCount]>=" + SelectedItem.StartValue;
            }
            if (SelectedItem.EndValue > -1)
            {
                result += " and [RoomCount]<=" + SelectedItem.EndValue;
            }
            return result;
        }
    }
}
