/*
 * Sale price filter with fixed bands in units of 万 plus one custom range. ExtractIndexValue turns
 * the URL value into either a band index or a custom "start_end" range. OutputHtml and
 * OutputSelectedHtml render the choices and the active chip. OutputSql and OutputValue turn the
 * selected item's bounds into conditions, where -1 means an open end.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 售价
    /// </summary>
    public class HouseOfSellPriceArgs
        : HouseArgsBase
    {
        public HouseOfSellPriceArgs()
            : base()
        {
            base.HtmlControlType = HtmlControlTypeEnum.A;

            base.SupportedSpiderType.Add(SpiderType.TaoFangSell);
            base.SupportedSpiderType.Add(SpiderType.FangGouSell);

            // Index 0 is the unrestricted choice; its bounds are not set here.
            _selectItemList.Add(new SelectItem() { Index = 0, Name = "不限" });
            _selectItemList.Add(new SelectItem() { Index = 1, Name = "50万以下", StartValue = -1, EndValue = 50 });
            _selectItemList.Add(new SelectItem() { Index = 2, Name = "50-80万", StartValue = 50, EndValue = 80 });
            _selectItemList.Add(new SelectItem() { Index = 3, Name = "80-100万", StartValue = 80, EndValue = 100 });
            _selectItemList.Add(new SelectItem() { Index = 4, Name = "100-150万", StartValue = 100, EndValue = 150 });
            _selectItemList.Add(new SelectItem() { Index = 5, Name = "150-200万", StartValue = 150, EndValue = 200 });
            _selectItemList.Add(new SelectItem() { Index = 6, Name = "200-250万", StartValue = 200, EndValue = 250 });
            _selectItemList.Add(new SelectItem() { Index = 7, Name = "250-300万", StartValue = 250, EndValue = 300 });
            _selectItemList.Add(new SelectItem() { Index = 8, Name = "300-500万", StartValue = 300, EndValue = 500 });
            _selectItemList.Add(new SelectItem() { Index = 9, Name = "500万以上", StartValue = 500, EndValue = -1 });
            // The custom item is last, so its Index is Count - 1; SetCustomValue fills it, and no
            // band link selects it.
            _selectItemList.Add(new SelectItem() { Index = 10, Name = "用户自定义", StartValue = -1, EndValue = -1, Type = SelectItemTypeEnum.Custom });
        }

        public override void ExtractIndexValue(string source, string[] items, int index)
        {
            base.ExtractIndexValue(source, items, index);

            // A value with one underscore, such as "80_150" from the custom button, is a range;
            // anything else is read as a band index.
            string[] values = base.IndexValue.Split(new char[] { '_' });
            if (values.Length == 2)
            {
                int s = 0;
                int e = 0;

                int.TryParse(values[0], out s);
                int.TryParse(values[1], out e);

                // "80_150" sets the custom item to 80 to 150 and selects index 10; "0_0" has no
                // positive bound and leaves _index as it was.
                SetCustomValue(s, e);
            }
            else
            {
                // int.TryParse stores 0 when parsing fails, so text that is not a number selects
                // 0.
                int.TryParse(base.IndexValue, out _index);
                // The upper check excludes the custom item, so "10" on its own resets to 0; the
                // custom item is reached only through the range form. Resetting also rewrites
                // IndexValue to "0".
                if (_index < 1 || _index >= _selectItemList.Count - 1)
                {
                    _index = 0;
                    base.IndexValue = base.Index.ToString();
                }
            }
        }

        public override string OutputHtml()
        {
            StringBuilder html = new StringBuilder();

            html.Append("<dl class=\"selitem selitem-area lh24 clearfix\">");
            html.Append("    <dt>售价:</dt>");
            html.Append("    <dd class=\"dd-sale-price\">");

            foreach (SelectItem item in _selectItemList)
            {
                // The custom item gets no link; it is edited in the input boxes below.
                if (item.Type == SelectItemTypeEnum.Custom)
                {
                    continue;
                }

                // pvalue is the search URL with this class's placeholder replaced by the band
                // index, for example "{HouseOfSellPriceArgs}" becoming "3".
                html.AppendFormat(" <a name=\"{1}\" title=\"{0}\" class=\"{2}\" style=\"cursor:pointer\" pvalue=\"{3}\">{4}</a>",
                    item.Name,
                    "HouseOfSellPriceArgs",
                    item.Index == _index ? "cur" : "",
                    SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", item.Index.ToString()),
                    item.Name);
            }

            html.Append("<span class=\"input-box clearfix\">");
            html.Append("    <label>");
            // Negative bounds, which mean unset or open, show as an empty box.
            html.Append("        <input class=\"js-begin\" id=\"txt_sell_price_my_b\" value=\"" + (this.CustomSelectedItem.StartValue < 0 ? "" : this.CustomSelectedItem.StartValue.ToString()) + "\" type=\"text\" size=\"4\" maxlength=\"8\" style=\"margin-top: 2px;\">");
            html.Append("    </label>");
            html.Append("    <label>");
            html.Append("        <i class=\"input-line\" style=\"margin-top: 2px;\">-</i></label>");
            html.Append("    <label>");
            html.Append("        <input class=\"js-end\" id=\"txt_sell_price_my_e\" value=\"" + (this.CustomSelectedItem.EndValue < 0 ? "" : this.CustomSelectedItem.EndValue.ToString()) + "\" type=\"text\" size=\"4\" maxlength=\"8\" style=\"margin-top: 2px;\">");
            html.Append("    </label>");
            html.Append("    <label class=\"input-unit\">");
            html.Append("        万");
            html.Append("    </label>");
            // The button carries the URL with "{b}_{e}" in place of the value; once filled in, it
            // comes back as the range form that ExtractIndexValue parses.
            html.Append("    <a class=\"input-btn js-btn\" style=\"cursor:pointer\" id=\"my_sell_price_btn\" searchargsurlformat=\"" + SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", "{b}_{e}") + "\">筛选</a>");
            html.Append("</span>");

            html.Append("    </dd>");
            html.Append("</dl>");
            return html.ToString();
        }

        public override string OutputSelectedHtml()
        {
            string html = string.Empty;

            // why '>0' not '>=0'?  --->  SelectedItemList中的第[0]个项的Index=0表示--此项时“不限”而已，不是SelectedItemList序列的开始值
            if (Index > 0)
            {
                // Example: band 1 (-1 to 50) gives "0-50万", band 9 (500 to -1) gives "500万", and
                // custom 80 to 150 gives "80-150万".
                string name = "0";
                if (this.SelectedItem.StartValue > 0)
                {
                    name = this.SelectedItem.StartValue.ToString();
                }

                if (this.SelectedItem.EndValue > 0)
                {
                    name = name + "-" + this.SelectedItem.EndValue.ToString();
                }
                name += "万";

                html = string.Format("<li>{0}<a name=\"A_SelectValue\" class=\"ui-search-filter-close\" style=\"cursor:pointer\" pvalue=\"{1}\"></a></li>",
                    name,
                    this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", "0"));
            }

            return html;
        }

        public void OutputValue(out int startValue, out int endValue)
        {
            // An open (-1) bound is reported as 0.
            startValue = 0;
            endValue = 0;

            if (this.SelectedItem.StartValue > -1)
            {
                startValue = this.SelectedItem.StartValue;
            }

            if (this.SelectedItem.EndValue > -1)
            {
                endValue = this.SelectedItem.EndValue;
            }
        }

        public override string OutputSql()
        {
            string sql = string.Empty;

            // Example: band 2 gives " and [Price]>=50 and [Price]<=80", band 9 gives only " and
            // [Price]>=500", and band 1 gives only " and [Price]<=50".
            if (this.SelectedItem.StartValue > -1)
            {
                sql += " and [Price]>=" + this.SelectedItem.StartValue;
            }

            if (this.SelectedItem.EndValue > -1)
            {
                sql += " and [Price]<=" + this.SelectedItem.EndValue;
            }

            return sql;
        }
    }
}
