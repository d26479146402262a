using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 跑马灯：各条标题依次从右向左滚过；点击正在显示的一条时，在 InvokeControl 的线程上调用其 Callback。
    /// </summary>
    public class MarqueePanel : Panel
    {
        private readonly List<MarqueeItem> _items = new List<MarqueeItem>();
        private readonly Timer _timer;
        private int _current;
        private int _offset;

        public MarqueePanel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            Cursor = Cursors.Hand;
            _timer = new Timer { Interval = 40 };
            _timer.Tick += (s, e) => Step();
        }

        /// <summary>
        /// 用来回到界面线程的控件（其它线程添加条目时经它调用）
        /// </summary>
        public Control InvokeControl { get; set; }

        /// <summary>
        /// 以 list 替换全部条目，从第一条开始滚动。
        /// </summary>
        public void ReSetList(IEnumerable<MarqueeItem> list)
        {
            lock (_items)
            {
                _items.Clear();
                if (list != null) _items.AddRange(list);
                _current = 0;
                _offset = Width;
            }
            RunOnUi(Start);
        }

        /// <summary>
        /// 在 index 处插入一条（index 超出时加到末尾）。
        /// </summary>
        public void AddMarqueeItem(MarqueeItem item, int index)
        {
            lock (_items)
            {
                _items.Insert(Math.Max(0, Math.Min(index, _items.Count)), item);
            }
            RunOnUi(Start);
        }

        /// <summary>
        /// 以 newItem 替换 oldItem；oldItem 已不在时按 AddMarqueeItem(newItem, index) 加入。
        /// </summary>
        public void ReplaceWithNewOne(MarqueeItem oldItem, MarqueeItem newItem, int index)
        {
            lock (_items)
            {
                int i = _items.IndexOf(oldItem);
                if (i >= 0)
                {
                    _items[i] = newItem;
                    RunOnUi(Invalidate);
                    return;
                }
            }
            AddMarqueeItem(newItem, index);
        }

        /// <summary>
        /// 停止滚动
        /// </summary>
        public void Stop()
        {
            RunOnUi(_timer.Stop);
        }

        private void Start()
        {
            if (!_timer.Enabled) _timer.Start();
            Invalidate();
        }

        private void RunOnUi(Action action)
        {
            Control c = InvokeControl ?? this;
            if (c.InvokeRequired && c.IsHandleCreated) c.BeginInvoke(action);
            else action();
        }

        private MarqueeItem CurrentItem
        {
            get
            {
                lock (_items)
                {
                    if (_items.Count == 0) return null;
                    if (_current >= _items.Count) _current = 0;
                    return _items[_current];
                }
            }
        }

        private void Step()
        {
            MarqueeItem item = CurrentItem;
            if (item == null) return;
            _offset -= 2;
            int width = TextRenderer.MeasureText(item.Title ?? string.Empty, Font).Width;
            if (_offset + width < 0)
            {
                lock (_items) _current = _items.Count == 0 ? 0 : (_current + 1) % _items.Count;
                _offset = Width;
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            MarqueeItem item = CurrentItem;
            if (item != null)
            {
                TextRenderer.DrawText(e.Graphics, item.Title ?? string.Empty, Font, new Point(_offset, (Height - Font.Height) / 2), ForeColor);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            MarqueeItem item = CurrentItem;
            if (item != null && item.Callback != null)
            {
                item.Callback(item);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
