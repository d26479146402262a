/*
 * Defines the building-area search filter: a fixed list of square-metre ranges plus a custom range
 * typed into two boxes. ExtractIndexValue turns the incoming argument text into either a list
 * index or a custom start and end. OutputHtml, OutputSelectedHtml, OutputValue and OutputSql then
 * read the chosen item to render the filter links, the removable chip, a start/end pair and a
 * [BuildArea] SQL condition. A -1 bound means that side is open, and each output treats it that
 * way, so ExtractIndexValue must run before any output.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 面积
    /// </summary>
    public class HouseOfAreaArgs : HouseArgsBase
    {
        /// <summary>
        /// Builds the fixed ranges in square metres, where -1 on a side means no limit there: index
        /// 1 is up to 50 and index 9 is 300 and up. Index 0 has no range. The last item, index 10,
        /// is marked Custom and carries no range of its own.
        /// </summary>
        public HouseOfAreaArgs()
        {
            // The A control type matches OutputHtml, which renders the ranges as clickable links
            // rather than a select.
            HtmlControlType = HtmlControlTypeEnum.A;
            base.SupportedSpiderType.Add(SpiderType.TaoFangRent);
            base.SupportedSpiderType.Add(SpiderType.TaoFangSell);
            base.SupportedSpiderType.Add(SpiderType.FangGouRent);
            base.SupportedSpiderType.Add(SpiderType.FangGouSell);
            _selectItemList.Add(new SelectItem()
            {
                Index = 0,
                Name = "不限"
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 1,
                Name = "50平米以下",
                StartValue = -1,
                EndValue = 50
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 2,
                Name = "50-70平米",
                StartValue = 50,
                EndValue = 70
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 3,
                Name = "70-90平米",
                StartValue = 70,
                EndValue = 90
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 4,
                Name = "90-110平米",
                StartValue = 90,
                EndValue = 110
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 5,
                Name = "110-130平米",
                StartValue = 110,
                EndValue = 130
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 6,
                Name = "130-150平米",
                StartValue = 130,
                EndValue = 150
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 7,
                Name = "150-200平米",
                StartValue = 150,
                EndValue = 200
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 8,
                Name = "200-300平米",
                StartValue = 200,
                EndValue = 300
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 9,
                Name = "300平米以上",
                StartValue = 300,
                EndValue = -1
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 10,
                Name = "用户自定义",
                StartValue = -1,
                EndValue = -1,
                Type = SelectItemTypeEnum.Custom
            });
        }

        /// <summary>
        /// 处理参数
        /// </summary>
        public override void ExtractIndexValue(string source, string[] items, int index)
        {
            base.ExtractIndexValue(source, items, index);
            // An underscore marks a custom range in the button's {b}_{e} form; any other text is
            // read as a list index.
            var arr = IndexValue.Split('_');
            // Halves that cannot be parsed become 0; SetCustomValue reads an end of 0 as open, so
            // "80_" gives 80 and up.
            if (arr.Length == 2)
            {
                int s = 0, e = 0;
                int.TryParse(arr[0], out s);
                int.TryParse(arr[1], out e);
                SetCustomValue(s, e);
            }
            else
            {
                // Count - 1 leaves the custom item out of the valid indexes. With 11 items, 1 to 9
                // are kept, while 10, 0, negatives or text that does not parse fall back to 0 and
                // IndexValue is rewritten from Index.
                int.TryParse(IndexValue, out _index);
                if (_index < 1 || _index >= _selectItemList.Count - 1)
                {
                    _index = 0;
                    IndexValue = Index.ToString();
                }
            }
        }

        /// <summary>
        /// 输出搜索的HTML
        /// </summary>
        public override string OutputHtml()
        {
            // Each fixed range becomes a link whose pvalue is the search URL format with this
            // argument's placeholder replaced by the item index; the current index gets class cur.
            var sb = new StringBuilder();

            sb.Append("<dl class=\"selitem selitem-area lh24 clearfix\">");
            sb.Append("    <dt>面积:</dt>");
            sb.Append("    <dd class=\"dd-sale-price\">");

            //alink
            foreach (var item in _selectItemList)
            {
                // The custom item gets no link, because it is represented by the two input boxes
                // below.
                if (item.Type == SelectItemTypeEnum.Custom)
                {
                    continue;
                }
                sb.AppendFormat(" <a name=\"HouseOfAreaArgs\" title=\"{0}\" class=\"{1}\" style=\"cursor:pointer\" pvalue=\"{2}\">{3}</a>",
                     item.Name,
                     item.Index == _index ? "cur" : "",
                     this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", item.Index.ToString()),
                     item.Name
                    );
            }
            sb.Append("<span class=\"input-box clearfix\">");
            sb.Append("    <label>");
            // Negative custom bounds, meaning open sides, render as empty boxes instead of -1.
            sb.Append("        <input class=\"js-begin\" id=\"txt_area_my_b\" value=\"" + (CustomSelectedItem.StartValue < 0 ? "" : CustomSelectedItem.StartValue.ToString()) + "\" type=\"text\" size=\"4\" maxlength=\"8\" style=\"margin-top: 2px;\">");
            sb.Append("    </label>");
            sb.Append("    <label>");
            sb.Append("        <i class=\"input-line\" style=\"margin-top: 2px;\">-</i></label>");
            sb.Append("    <label>");
            sb.Append("        <input class=\"js-end\" id=\"txt_area_my_e\" value=\"" + (CustomSelectedItem.EndValue < 0 ? "" : CustomSelectedItem.EndValue.ToString()) + "\" type=\"text\" size=\"4\" maxlength=\"8\" style=\"margin-top: 2px;\">");
            sb.Append("    </label>");
            sb.Append("    <label class=\"input-unit\">");
            sb.Append("        平米");
            sb.Append("    </label>");
            // The button carries the URL format with {b}_{e} in this argument's slot. That is the
            // same underscore form ExtractIndexValue splits back into a start and an end.
            sb.Append("    <a class=\"input-btn js-btn\" style=\"cursor:pointer\" id=\"my_area_btn\" searchargsurlformat=\"" + this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", "{b}_{e}") + "\">筛选</a>");
            sb.Append("</span>");

            sb.Append("    </dd>");
            sb.Append("</dl>");

            return sb.ToString();
        }

        /// <summary>
        /// Builds the chip for the current range, or an empty string when Index is 0. A start that
        /// is not above 0 shows as 0 and an open end is dropped, so index 1 (-1, 50) gives 0-50平米
        /// and index 9 (300, -1) gives 300平米. The close link's URL puts 0 in the slot, which
        /// ExtractIndexValue reads as no filter.
        /// </summary>
        public override string OutputSelectedHtml()
        {
            var sb = string.Empty;
            if (Index > 0)
            {
                string v = "0";
                if (SelectedItem.StartValue > 0)
                {
                    v = SelectedItem.StartValue.ToString();
                }
                if (SelectedItem.EndValue > 0)
                {
                    v += "-" + SelectedItem.EndValue.ToString();
                }
                v += "平米";
                sb = string.Format("<li>{0}<a name=\"A_SelectValue\" class=\"ui-search-filter-close\" style=\"cursor:pointer\" pvalue=\"{1}\"></a></li>", v, this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", "0"));
            }
            return sb;
        }

        /// <summary>
        /// 输出转换后的数组
        /// </summary>
        public void OutputValue(out int startValue, out int endValue)
        {
           // Open bounds (-1) become 0, so callers get 0 for no limit: index 2 yields 50 and 70,
           // and index 9 yields 300 and 0.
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
            // Both bounds are inclusive and open sides are left out. Index 2 gives " and
            // [BuildArea]>=50 and [BuildArea]<=70", and index 9 gives only the >=300 clause. The
            // bounds are ints, so the appended text holds only digits and a minus sign.
            var result = string.Empty;
            if (SelectedItem.StartValue > -1)
            {
                result += " and [BuildArea]>=" + SelectedItem.StartValue;
            }
            if (SelectedItem.EndValue > -1)
            {
                result += " and [BuildArea]<=" + SelectedItem.EndValue;
            }
            return result;
        }
    }
}
