/*
 * Handles pages of the Soufang site by handing them to SoufangBrowser_House.GetDetailResult, which
 * fills this object. Both the sell and rent overrides read the URL and HTML from the browser as
 * UTF-8 and pass them to SetData, which builds a new browser-flagged context from just those two
 * values and parses the HTML into an HtmlDocument.
 */
using System.Text;
using HouseClient;
using System.Windows.Forms;
using System.Drawing;

namespace HouseClient.WebInfoExtracter.Website
{
    public class SoufangSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Only y is moved; x keeps the caller's value.
        /// </summary>
        public override void GetCapturePostion(Image portrait, ref int x, ref int y)
        {
            y = -32;//图框上搜房顶部标题大小对位置的影响
        }

        public override void GetSellData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            SetData(context.PageUrl, context.Html);
        }
        public override void GetRentData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            SetData(context.PageUrl, context.Html);
        }

        /// <summary>
        /// 适合浏览器
        /// </summary>
        public void SetData(string url, string html)
        {
            CollectContext context = new CollectContext();
            context.IsBrowser = true;
            context.PageUrl = url;
            context.Html = html;
            // The document is parsed from the same HTML string, so the raw and parsed views of the
            // page match.
            context.HtmlDocument = Openlab.Utils.Html.HtmlDocument.Create(context.Html);
            context.Encoding = Encoding.UTF8;

            GetHouseData(context, this);
        }

        public static HouseData GetHouseData(CollectContext context, HouseData housedata)
        {
            // housedata is passed by ref, so whatever the call leaves in it is what gets returned.
            SoufangBrowser_House.GetDetailResult(context, ref housedata);
            return housedata;
        }
    }
}
