/*
 * Provides a year filter whose choices are scraped from a select element on a web page instead of
 * being fixed. OtherArgsItem.GetArgs parses that select's options into items, and TryGetSelected
 * finds which one the page marked. HouseOfDataYearArgs.SetData turns such a list into this
 * filter's numbered items. ExtractIndexValue, the HTML outputs and OutputValue then work on those
 * items. SetData has to come before ExtractIndexValue, since the constructor leaves the item list
 * empty. OutputSql contributes no condition; the chosen year is read through OutputValue.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// One option scraped from a page's select element: its value reduced to the s= part, its
    /// visible text, and whether the page marked it selected.
    /// </summary>
    public class OtherArgsItem
    {
        public bool Selected = false;
        public string Value = null;
        public string Text = null;

        /// <summary>
        /// Narrows the page to the markup that follows the quoted id up to &lt;/select&gt;, parses
        /// it, and makes one item per option element. Each value is cut to its s= segment and
        /// re-prefixed with s=. Selected is set when the option's markup contains the text
        /// Selected. args is a new list even when nothing matches, and the method returns true only
        /// if at least one option was found.
        /// </summary>
        public static bool GetArgs(string html, string id, out System.Collections.Generic.List<OtherArgsItem> args)
        {
            args = new List<OtherArgsItem>();
            var xml = string.Empty;
            FFHelper.TrySubString1(html, "\"" + id + "\"", "</select>", out xml);
            FFHelper.TrySubString1(xml, ">", "", out xml);
            var doc = Openlab.Utils.Html.HtmlDocument.Create(xml);
            var collection = doc.GetElementsByTagName("option");

            OtherArgsItem item;
            string v;
            foreach (var node in collection)
            {
                v = node.GetAttributeString("value", "");
                FFHelper.TrySubString1(v, "s=", "&", out v);
                v = "s=" + v;
                item = new OtherArgsItem();
                item.Value = v;
                item.Text = node.Text;
                item.Selected = FFHelper.ContainsString(((Openlab.Utils.Html.HtmlNode)node).XHTML, "Selected");
                args.Add(item);
            }

            return args.Count > 0;
        }
        /// <summary>
        /// Searches for a selected entry, skipping the first one. For [A, B selected, C selected],
        /// selText is B's text and the loop stops there. unSelValue is the first entry's Value
        /// whenever the list is non-empty. An empty list leaves both outputs empty and returns
        /// false, and a null list throws.
        /// </summary>
        public static bool TryGetSelected(List<OtherArgsItem> list, out string selText, out string unSelValue)
        {
            selText = string.Empty;
            unSelValue = string.Empty;
            if (list.Count > 0)
            {
                int i = 0;
                foreach (var item in list)
                {
                    if (i > 0)
                    {
                        if (item.Selected)
                        {
                            selText = item.Text;
                            break;
                        }
                    }
                    i++;
                }
                unSelValue = list[0].Value;
            }
            return !string.IsNullOrEmpty(selText);
        }
    }
    /// <summary>
    /// 年份参数
    /// </summary>
    public class HouseOfDataYearArgs : HouseArgsBase
    {
        /// <summary>
        /// Starts with no items; the list is filled only by SetData.
        /// </summary>
        public HouseOfDataYearArgs()
        {
            HtmlControlType = HtmlControlTypeEnum.Select;
            base.SupportedSpiderType.Add(SpiderType.TaoFangRent);
            base.SupportedSpiderType.Add(SpiderType.TaoFangSell);
            base.SupportedSpiderType.Add(SpiderType.FangGouRent);
            base.SupportedSpiderType.Add(SpiderType.FangGouSell);
        }

        private List<OtherArgsItem> _houseOfDataYearArgsargs = null;
        /// <summary>
        /// Replaces all items with one per scraped option, numbered by position, so the first
        /// option becomes index 0. Text that parses as a number, such as 2015, is shown as 2015年
        /// with StartValue 2015. Any other text keeps its own name and takes the year of
        /// HouseGlobal.SrvDateTime as its StartValue.
        /// </summary>
        public void SetData(List<OtherArgsItem> houseOfDataYearArgsargs)
        {
            _houseOfDataYearArgsargs = houseOfDataYearArgsargs;
            _selectItemList.Clear();
            int year = 0;
            foreach (var item in _houseOfDataYearArgsargs)
            {
                year = 0;
                // The year is the option's text; its value is the "s=" search that GetArgs keeps.
                if (int.TryParse(item.Text, out year))
                {
                    _selectItemList.Add(new SelectItem()
                    {
                        Index = _selectItemList.Count,
                        Name = item.Text + "年",
                        StartValue = year
                    });
                }
                else
                {
                    year = HouseGlobal.SrvDateTime.Year;
                    _selectItemList.Add(new SelectItem()
                    {
                        Index = _selectItemList.Count,
                        Name = item.Text,
                        StartValue = year
                    });
                }
            }
        }
        /// <summary>
        /// 处理参数
        /// </summary>
        public override void ExtractIndexValue(string source, string[] items, int index)
        {
            base.ExtractIndexValue(source, items, index);
            // There is no custom item here, so every index from 1 to Count - 1 is valid. With an
            // empty list, before SetData, any value falls back to 0.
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
            sb.Append("    <select id=\"HouseOfDataYearArgs\" name=\"HouseOfDataYearArgs\"  style=\"width: 80px; height: 22px; color: #707070\">");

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
        /// Shows the chosen item's name with a close link whose URL puts 0 back in the slot; Index
        /// 0 yields an empty string.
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
            // Index 0 gives 0. Any other index gives the item's StartValue, which for a
            // non-numeric option is the server year set in SetData.
            value = 0;
            if (SelectedItem.Index > 0)
            {
                value = SelectedItem.StartValue;
            }
        }


        /// <summary>
        /// 输出转成Sql的字符串
        /// </summary>
        public override string OutputSql()
        {
            // Adds no SQL condition; the selected year is exposed through OutputValue instead.
            var result = string.Empty;
            return result;
        }

    }
}
