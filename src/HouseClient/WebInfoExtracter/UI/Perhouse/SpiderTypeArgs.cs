/*
 * Chooses which of four listing kinds to search (出租, 出售, 求租 or 求购) and maps the chosen position to
 * a SpiderType value. ExtractIndexValue reads the position from the URL. OutputHtml renders the
 * four links plus a refresh link for the current choice. This condition adds nothing to SQL.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    using System;
    using System.Linq;
    using System.Text;

    public class SpiderTypeArgs : HouseArgsBase
    {
        public SpiderTypeArgs()
            : base()
        {
            base.HtmlControlType = HtmlControlTypeEnum.A;

            base.SupportedSpiderType.Add(SpiderType.TaoFangRent);
            base.SupportedSpiderType.Add(SpiderType.TaoFangSell);
            base.SupportedSpiderType.Add(SpiderType.FangGouRent);
            base.SupportedSpiderType.Add(SpiderType.FangGouSell);

            // Item positions 0 to 3 match the cases in the SpiderType switch below.
            _selectItemList.Add(new SelectItem() { Index = 0, Name = "出租" });
            _selectItemList.Add(new SelectItem() { Index = 1, Name = "出售" });
            _selectItemList.Add(new SelectItem() { Index = 2, Name = "求租" });
            _selectItemList.Add(new SelectItem() { Index = 3, Name = "求购" });
        }

        /// <summary>
        /// Derived from _index on each read; for example, position 2 gives FangGouRent.
        /// </summary>
        public SpiderType SpiderType
        {
            get
            {
                // Any other position falls back to TaoFangRent, the same as position 0.
                SpiderType type = SpiderType.TaoFangRent;

                switch (_index)
                {
                    case 0:
                        type = SpiderType.TaoFangRent;
                        break;
                    case 1:
                        type = SpiderType.TaoFangSell;
                        break;
                    case 2:
                        type = SpiderType.FangGouRent;
                        break;
                    case 3:
                        type = SpiderType.FangGouSell;
                        break;
                    default:
                        break;
                }
                return type;
            }
        }

        public override void ExtractIndexValue(string source, string[] items, int index)
        {
            base.ExtractIndexValue(source, items, index);

            // Text that cannot be parsed or is out of range gives 0; both 0 and a bad value end
            // with IndexValue set to "0".
            int.TryParse(base.IndexValue, out _index);
            if (_index < 1 || _index >= _selectItemList.Count)
            {
                _index = 0;
                base.IndexValue = base.Index.ToString();
            }
        }

        public override string OutputHtml()
        {
            StringBuilder html = new StringBuilder();

            html.Append("<dl class=\"selitem selitem-area lh24 clearfix\">");
            html.Append("    <dt>类型:</dt>");
            html.Append("    <dd>");

            string currValue = string.Empty;
            foreach (SelectItem item in _selectItemList)
            {
                html.AppendFormat(" <a id=\"{0}\" name=\"HouseOfSpiderTypeArgs\" title=\"{1}\" class=\"{2}\" style=\"cursor:pointer\" pvalue=\"{3}\">{4}</a>",
                    "SpiderTypeArgs_" + item.Index,
                    item.Name,
                    item.Index == _index ? "cur" : "",
                    SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", item.Index.ToString()),
                    item.Name);

                if (item.Index == _index)
                {
                    // The current item's URL is kept for the refresh link, so refreshing reloads
                    // the same type.
                    currValue = SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", item.Index.ToString());
                }
            }

            html.Append(" <a style=\"cursor:pointer\" name=\"HouseOfRef\" pvalue=\"" + currValue + "\" style=\"color: Red;text-decoration: underline;padding-left: 50px;\">立即刷新</a>");

            html.Append("    </dd>");
            html.Append("</dl>");

            return html.ToString();
        }

        public override string OutputSelectedHtml()
        {
            // Unlike the other conditions, position 0 also produces a chip, so the type is always
            // shown.
            return string.Format("<li>{0}</li>", this.SelectedItem.Name);
        }

        public override string OutputSql()
        {
            // Contributes no condition; the choice is read back through the SpiderType property.
            return string.Empty;
        }
    }
}
