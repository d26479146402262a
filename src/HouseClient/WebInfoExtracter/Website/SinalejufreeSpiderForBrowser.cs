/*
 * Routes a sinaleju detail page to one of the parent class's template readers by testing page
 * markers in a fixed order, so a page carrying several markers goes to the first match. The second
 * GetData wraps HTML that was already downloaded in a UTF-8 context set to browser mode before
 * routing it.
 */
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// sinaleju 的详情页读取（个人房源版 sinalejufree 与 sinaleju 同一站点）：按页面版式选用
    /// SinalejuSpiderForBrowser 中的模板——含 "summary-property" 的用模板 5，含“详细信息 开始”注释的用模板 2，
    /// 含 "approvecot" 的用模板 1；都不含时不读。
    /// </summary>
    public class SinalejufreeSpiderForBrowser : SinalejuSpiderForBrowser
    {
        public static new void GetData(CollectContext context, HouseData data)
        {
            // A null Html is treated as empty, so no marker matches and data is left unchanged.
            string html = context.Html ?? string.Empty;
            if (html.Contains("\"summary-property\""))
            {
                GetDataOfHouseTemplate5(context, data);
            }
            else if (html.Contains("<!--详细信息 开始-->"))
            {
                GetDataOfHouseTemplate2(context, data);
            }
            else if (html.Contains("\"approvecot\""))
            {
                GetDataOfHouseTemplate1(context, data);
            }
        }

        /// <summary>由已下载的整页（导入时）读取；与浏览器中的页面一样读全部字段（IsBrowser）。</summary>
        public static void GetData(string url, string html, HouseData data)
        {
            CollectContext context = new CollectContext(url, html, Encoding.UTF8);
            context.IsBrowser = true;
            GetData(context, data);
        }
    }
}
