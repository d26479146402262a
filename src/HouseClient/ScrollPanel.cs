using System;
using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 可滚动的面板：鼠标移入即取得焦点，滚轮直接滚动其内容。
    /// </summary>
    public class ScrollPanel : Panel
    {
        public ScrollPanel()
        {
            AutoScroll = true;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (AutoScroll && !ContainsFocus) Focus();
        }
    }
}
