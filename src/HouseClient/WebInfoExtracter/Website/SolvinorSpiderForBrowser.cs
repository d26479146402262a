/*
 * Reads a solvinor detail page that was already downloaded into this object. The breadcrumb text
 * decides rent or sale and shop, office or house, and the page then goes to the matching reader,
 * which fills this instance through data.
 */
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// solvinor 的详情页读取（导入时由已下载的整页读）：按面包屑判断出租/出售和商铺/写字楼/住宅，
    /// 交给 SolvinorBrowser_Shop、SolvinorBrowser_Offic 或住宅模板读。
    /// </summary>
    public class SolvinorSpiderForBrowser : HouseData
    {
        public void SetData(string url, string html)
        {
            CollectContext context = new CollectContext(url, html, Encoding.UTF8);
            context.IsBrowser = true;
            CurrentUrl = url;

            string crumbs = string.Empty;
            // When the breadcrumb block is not found, the block after the "content" marker is
            // tried instead.
            if (!FFHelper.TrySubString1(context.Html, "\"p_1180 p_crumbs\"", "</div>", out crumbs))
            {
                FFHelper.TrySubString1(context.Html, "\"content\"", "</div>", out crumbs);
            }
            SolvinorBrowserContext browserContext = new SolvinorBrowserContext();
            // Any crumb text containing 租 counts as rent; all other text counts as sale.
            browserContext.SpiderType = FFHelper.ContainsString(crumbs, "租") ? SpiderType.Rent : SpiderType.Sell;

            // data starts as this instance, so the readers' ref writes fill this object.
            HouseData data = this;
            // Shop and office readers get the rent or sale choice only through browserContext;
            // only the house branches set SubType and DataType here.
            if (FFHelper.ContainsString(crumbs, "商铺"))
            {
                SolvinorBrowser_Shop.GetData(context, browserContext, ref data);
            }
            else if (FFHelper.ContainsString(crumbs, "写字楼"))
            {
                SolvinorBrowser_Offic.GetData(context, browserContext, ref data);
            }
            else if (browserContext.SpiderType == SpiderType.Rent)
            {
                SubType = HouseDataSubType.House;
                DataType = HouseDataType.Rent;
                SolvinorBrowser_House_Rent_Template2.GetDetailResult(context, ref data);
            }
            else
            {
                SubType = HouseDataSubType.House;
                DataType = HouseDataType.Sell;
                // 新版式以 <dt>名称</dt><dd>值</dd> 列出房源信息
                if (context.Html.Contains("<dt>"))
                {
                    SolvinorBrowser_House_Sell_Template2.GetDetailResult(context, ref data);
                }
                else
                {
                    // Pages with no <dt> tag are read with the older template.
                    SolvinorBrowser_House_Sell_Template1.GetDetailResult(context, ref data);
                }
            }
        }
    }
}
