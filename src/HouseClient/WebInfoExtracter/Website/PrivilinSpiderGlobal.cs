/*
 * Removes two fixed, malformed style-tag fragments from page HTML. The Listpager overload cleans
 * CurrPageHtml and rebuilds CurrPageHtmlDoc from the cleaned text.
 */
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    class PrivilinSpiderGlobal
    {
        public static void ClearDirtyHtml(Listpager listpager)
        {
            // Only the rebuilt document gets the cleaned text; CurrPageHtml itself is left
            // unchanged.
            string currPageHtml = ClearDirtyHtml(listpager.CurrPageHtml);
            listpager.CurrPageHtmlDoc = HtmlDocument.Create(currPageHtml);
        }

        public static string ClearDirtyHtml(string html)
        {
            string TOP_WEI = "<style=\"margin: 0px 0px 0px 6px\"></style=\"margin:>";
            string BOTTOM_WEI = "<style=\"MARGIN: 0px 0px 0px 6px\">";
            html = FFHelper.ClearStrings(html, TOP_WEI, BOTTOM_WEI);
            return html;
        }
    }
}
