/*
 * PagerArgs holds a 1-based page index, the total page count and the page size, derives a row
 * offset from them, and renders a pager bar whose links carry pageindex attributes.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    /// <summary>
    /// 分页参数
    /// </summary>
    public class PagerArgs
    {
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex = 0;
        /// <summary>
        /// 总页数
        /// </summary>
        public int TotalPage = 0;
        /// <summary>
        /// 偏移量
        /// </summary>
        public int Offset
        {
            get
            {
                // This assumes a 1-based PageIndex; page 3 with size 30 gives an offset of
                // (3-1)*30 = 60.
                return (this.PageIndex - 1) * this.PageSize;
            }
        }
        /// <summary>
        /// 单页大小
        /// </summary>
        public int PageSize = 300;

        public PagerArgs()
        {
            // The constructor sets the size to 30, replacing the field initializer's 300.
            this.PageSize = 30;
            this.PageIndex = 0;
        }
        /// <summary>
        /// 重置主分页
        /// </summary>
        public void ReSet()
        {
            this.PageIndex = 1;
        }

        public string ToHtml()
        {
            int pageTotal = this.TotalPage;
            int pageNext = 0;
            int pagePrev = 0;
            int pageStart = 0;
            int pageEnd = 0;
            string strPage = "";

            if (this.PageIndex < 1)
            {
                this.PageIndex = 1;
            }

            pageNext = this.PageIndex + 1;
            pagePrev = this.PageIndex - 1;

            // This builds a window of up to ten page numbers. With page 7 of 20, the range is 3 to
            // 12. With page 18 of 20, since 23 exceeds 20, it starts at 11 and its end of 23 is
            // clipped to 20. With page 2 of 4, the start of -5 is raised to 1 and the end of 10 is
            // clipped to 4.
            pageStart = ((this.PageIndex + 5) > pageTotal) ? (pageTotal - 9) : (this.PageIndex - 4);

            pageEnd = ((this.PageIndex < 5) ? 10 : (this.PageIndex + 5));
            if (pageStart < 1) { pageStart = 1; }
            if (pageTotal < pageEnd) { pageEnd = pageTotal; }

            strPage = "<a><span>共" + pageTotal + "页<span></a>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
            strPage += ((this.PageIndex > 1) ? "<a name=\"Pager\" pageindex=\"1\" ><span>首页</span></a>&nbsp;&nbsp;<a name=\"Pager\" href=\"#top\" pageindex=\"" + pagePrev + "\" ><span>上一页</span></a>" : "");
            for (int i = pageStart; i <= pageEnd; i++)
            {
                strPage += ((this.PageIndex != i) ? "&nbsp;&nbsp;<a name=\"Pager\" href=\"#top\" pageindex=\"" + i + "\" ><span>" + i + "</span></a>" : "&nbsp;&nbsp;<a class=\"c linkOn\"><span>" + i + "</span></a>");
            }

            // Next and last links are hidden on the last page, and when there are no pages.
            strPage += ((this.PageIndex >= pageTotal) ? "" : "&nbsp;&nbsp;<a name=\"Pager\" href=\"#top\" pageindex=\"" + (pageNext) + "\" ><span>下一页</span></a>" + "&nbsp;&nbsp;<a name=\"Pager\" href=\"#top\" pageindex=\"" + (pageTotal) + "\" ><span>末页</span></a>");

            return strPage;
        }
    }
}
