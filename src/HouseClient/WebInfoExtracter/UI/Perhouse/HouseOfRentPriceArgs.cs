/*
 * Defines the rent filter: fixed price ranges plus a custom range typed into two boxes, handled
 * the same way as the area filter. ExtractIndexValue reads either a list index or an
 * underscore-separated start and end. The outputs render links and inputs, a chip, a start/end
 * pair and a [Price] condition. A -1 bound means an open side throughout, so ExtractIndexValue
 * must run before any output.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 租金参数
    /// </summary>
    public class HouseOfRentPriceArgs : HouseArgsBase
    {
        /// <summary>
        /// Only rent spider types are added. The ranges are in 元, with -1 marking an open side:
        /// index 1 is up to 500 and index 8 is 10000 and up. Index 9 is marked Custom and carries
        /// no range of its own.
        /// </summary>
        public HouseOfRentPriceArgs()
        {
            HtmlControlType = HtmlControlTypeEnum.A;
            base.SupportedSpiderType.Add(SpiderType.TaoFangRent);
            base.SupportedSpiderType.Add(SpiderType.FangGouRent);
            _selectItemList.Add(new SelectItem()
            {
                Index = 0,
                Name = "不限"
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 1,
                Name = "500以下",
                StartValue = -1,
                EndValue = 500
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 2,
                Name = "500-1000",
                StartValue = 500,
                EndValue = 1000
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 3,
                Name = "1000-2000",
                StartValue = 1000,
                EndValue = 2000
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 4,
                Name = "2000-3000",
                StartValue = 2000,
                EndValue = 3000
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 5,
                Name = "3000-5000",
                StartValue = 3000,
                EndValue = 5000
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 6,
                Name = "5000-8000",
                StartValue = 5000,
                EndValue = 8000
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 7,
                Name = "8000-10000",
                StartValue = 8000,
                EndValue = 10000
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 8,
                Name = "10000以上",
                StartValue = 10000,
                EndValue = -1
            });
            _selectItemList.Add(new SelectItem()
            {
                Index = 9,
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
            // An underscore marks a custom range in the button's {b}_{e} form, and each half that
            // fails to parse stays 0. Any other text is read as a list index.
            var arr = IndexValue.Split('_');
            if (arr.Length == 2)
            {
                int s = 0, e = 0;
                int.TryParse(arr[0], out s);
                int.TryParse(arr[1], out e);
                SetCustomValue(s, e);
            }
            else
            {
                // Count - 1 leaves the custom item out. With 10 items, 1 to 8 are kept, while 9, 0
                // or text that does not parse fall back to 0 and IndexValue is rewritten from
                // Index.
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
            // Each fixed range becomes a link whose pvalue is the search URL with this argument's
            // placeholder replaced by the item index; the current index gets class cur.
            var sb = new StringBuilder();

            sb.Append("<dl class=\"selitem selitem-area lh24 clearfix\">");
            sb.Append("    <dt>租金:</dt>");
            sb.Append("    <dd class=\"dd-sale-price\">");

            //alink
            foreach (var item in _selectItemList)
            {
                // The custom item gets no link, because the two input boxes below stand for it.
                if (item.Type == SelectItemTypeEnum.Custom)
                {
                    continue;
                }
                sb.AppendFormat(" <a name=\"HouseOfRentPriceArgs\" title=\"{0}\" class=\"{1}\" style=\"cursor:pointer\" pvalue=\"{2}\">{3}</a>",
                     item.Name,
                     item.Index == _index ? "cur" : "",
                     this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", item.Index.ToString()),
                     item.Name
                    );
            }
            sb.Append("<span class=\"input-box clearfix\">");
            sb.Append("    <label>");
            // Negative custom bounds, meaning open sides, render as empty boxes.
            sb.Append("        <input class=\"js-begin\" id=\"txt_rent_price_my_b\" value=\"" + (CustomSelectedItem.StartValue<0?"":CustomSelectedItem.StartValue.ToString()) + "\" type=\"text\" size=\"4\" maxlength=\"8\" style=\"margin-top: 2px;\">");
            sb.Append("    </label>");
            sb.Append("    <label>");
            sb.Append("        <i class=\"input-line\" style=\"margin-top: 2px;\">-</i></label>");
            sb.Append("    <label>");
            sb.Append("        <input class=\"js-end\" id=\"txt_rent_price_my_e\" value=\"" + (CustomSelectedItem.EndValue < 0 ? "" : CustomSelectedItem.EndValue.ToString()) + "\" type=\"text\" size=\"4\" maxlength=\"8\" style=\"margin-top: 2px;\">");
            sb.Append("    </label>");
            sb.Append("    <label class=\"input-unit\">");
            sb.Append("        元");
            sb.Append("    </label>");
            // The button's URL format has {b}_{e} in this argument's slot, matching the underscore
            // split in ExtractIndexValue.
            sb.Append("    <a class=\"input-btn js-btn\" style=\"cursor:pointer\" id=\"my_rent_price_btn\" searchargsurlformat=\"" + this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", "{b}_{e}") + "\">筛选</a>");
            sb.Append("</span>");

            sb.Append("    </dd>");
            sb.Append("</dl>");

            return sb.ToString();
        }

        /// <summary>
        /// Builds the chip for the current range, or an empty string when Index is 0. A start that
        /// is not above 0 shows as 0 and an open end is dropped, so index 1 gives 0-500元, index 3
        /// gives 1000-2000元 and index 8 gives 10000元.
        /// </summary>
        public override string OutputSelectedHtml()
        {
            var sb = string.Empty;
            if (Index > 0)
            {
                string v = "0";
                if (SelectedItem.StartValue>0)
                {
                    v = SelectedItem.StartValue.ToString();
                }
                if (SelectedItem.EndValue > 0)
                {
                    v += "-" +SelectedItem.EndValue.ToString();
                }
                v += "元";
                sb = string.Format("<li>{0}<a name=\"A_SelectValue\" class=\"ui-search-filter-close\" style=\"cursor:pointer\" pvalue=\"{1}\"></a></li>", v, this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", "0"));
            }

            return sb;
        }

        public void OutputValue(out int startValue, out int endValue)
        {
            // Open bounds (-1) become 0, so index 1 yields 0 and 500, and index 8 yields 10000 and
            // 0.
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
            // Both bounds are inclusive and open sides are left out: index 3 gives " and
            // [Price]>=1000 and [Price]<=2000", and index 8 only the >=10000 clause.
            var result = string.Empty;
            if (SelectedItem.StartValue > -1)
            {
                result += " and [Price]>=" + SelectedItem.StartValue;
            }
            if (SelectedItem.EndValue > -1)
            {
                result += " and [Price]<=" + SelectedItem.EndValue;
            }
            return result;
        }
    }
}
