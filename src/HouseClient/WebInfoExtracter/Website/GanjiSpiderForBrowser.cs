/*
 * Builds a reading context from a page URL and its already-downloaded HTML, then lets
 * DetailPageReader fill this object's house fields.
 */
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 赶集的详情页读取：导入时由已下载的整页读（见 DetailPageReader），与浏览器中的页面一样读全部字段。
    /// </summary>
    public class GanjiSpiderForBrowser : HouseData
    {
        public void SetData(string url, string html)
        {
            CollectContext context = new CollectContext(url, html, Encoding.UTF8);
            context.IsBrowser = true;
            DetailPageReader.Read(context, this);
        }
    }
}
