/*
 * HouseOfKeyword is a free-text keyword filter argument, registered for the TaoFang and FangGou
 * rent and sell spider types, that uses no A or Select control. It reads its value through the
 * base ExtractIndexValue, treats "0" as no keyword, and renders a search box, a removable
 * "selected" entry and an SQL condition on Address from that value. The URL format in
 * SearchArgsUrlFormat carries a {ArgsName} placeholder, which is rewritten for the page script or
 * removed to clear the filter.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;

namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    public class HouseOfKeyword : HouseArgsBase
    {
        public HouseOfKeyword()
        {
            this.HtmlControlType = HtmlControlTypeEnum.Null;
            this.SupportedSpiderType.Add(SpiderType.TaoFangRent);
            this.SupportedSpiderType.Add(SpiderType.TaoFangSell);
            this.SupportedSpiderType.Add(SpiderType.FangGouRent);
            this.SupportedSpiderType.Add(SpiderType.FangGouSell);
        }

        public override void ExtractIndexValue(string source, string[] items, int index)
        {
            base.ExtractIndexValue(source, items, index);

            // A value of "0" is taken to mean no keyword, so the box renders empty and no SQL
            // condition is produced.
            if (this.IndexValue == "0")
            {
                this.IndexValue = string.Empty;
            }
            this.IndexValue = this.IndexValue;
        }

        public override string OutputHtml()
        {
            StringBuilder html = new StringBuilder();

            html.Append("<dl class=\"selitem selitem-area lh24 clearfix\">");
            html.Append("    <dt>搜索:</dt>");
            html.Append("    <dd>");
            html.Append("        <input type=\"text\" id=\"txt_keyword\" class=\"l-search-input fl placeholder js-input\" placeholder=\"输入关键字试试\" value=\"" + WebUtility.HtmlEncode(this.IndexValue) + "\" autocomplete=\"off\" />");
            // The placeholder named after ArgsName becomes {keyword}. For example, with ArgsName
            // "k", "list?k={k}" becomes "list?k={keyword}" for the page to fill from the text box.
            html.Append("        <a id=\"a_search\" class=\"btn-s\" style=\"background: #fd8000;color: #fff; float: left; height: 18px; width: 35px; padding-top: 6px; padding-left: 12px;\" style=\"cursor:pointer\" searchargsurlformat=\"" + this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", "{keyword}") + "\" >搜索</a>");
            html.Append("    </dd>");
            html.Append("</dl>");


            return html.ToString();
        }

        public override string OutputSelectedHtml()
        {
            string html = string.Empty;

            if (!string.IsNullOrEmpty(this.IndexValue))
            {
                // pvalue is the URL format with the keyword placeholder removed, which is the
                // target used to clear this filter. An empty keyword renders nothing.
                return string.Format("<li>{0}<a name=\"A_SelectValue\" class=\"ui-search-filter-close\" style=\"cursor:pointer\" pvalue=\"{1}\"></a></li>", WebUtility.HtmlEncode(this.IndexValue), this.SearchArgsUrlFormat.Replace("{" + this.ArgsName + "}", ""));
            }

            return html;
        }
        public void OutputValue(out string value)
        {
            value = string.Empty;

            if (!string.IsNullOrEmpty(this.IndexValue))
            {
                value = this.IndexValue;
            }
        }

        public override string OutputSql()
        {
            StringBuilder sql = new StringBuilder();

            if (!string.IsNullOrEmpty(this.IndexValue))
            {
                // Single quotes are doubled, so O'Neil becomes O''Neil inside the literal. The
                // condition matches any Address containing the keyword.
                sql.Append(" and ([Address] like '%" + this.IndexValue.Replace("'", "''") + "%')");
            }

            return sql.ToString();
        }
    }
}
