using System;

namespace HouseClient
{
    /// <summary>
    /// 跑马灯中的一条：显示 Title，点击时调用 Callback（参数为该条本身）。
    /// </summary>
    public class MarqueeItem
    {
        public MarqueeItemType Type { get; set; }

        public string Title { get; set; }

        public Action<object> Callback { get; set; }
    }
}
