/*
 * Exercises MarqueePanel's reminder list, with the protected OnClick invoked by reflection. After
 * ReSetList with an empty list, AddMarqueeItem and then ReplaceWithNewOne, a click runs only the
 * replacing item's callback, which receives the item itself. After ReSetList(null) a click runs
 * nothing. Stop is called before the panel is disposed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace HouseClient.Tests.UI
{
    public class MarqueePanelTests
    {
        /// <summary>
        /// 新房源提醒：新一条替换上一条（不累积），点击跑马灯调用当前条目的回调。
        /// </summary>
        [Fact]
        public void NewReminderReplacesTheLastAndClickRunsItsCallback()
        {
            using (var panel = new MarqueePanel())
            {
                var clicked = new List<string>();
                var first = new MarqueeItem { Type = MarqueeItemType.URL, Title = "有新的 1 条房源信息", Callback = o => clicked.Add("first") };
                var second = new MarqueeItem { Type = MarqueeItemType.URL, Title = "有新的 3 条房源信息", Callback = o => clicked.Add(((MarqueeItem)o).Title) };
                MethodInfo onClick = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);

                panel.ReSetList(new List<MarqueeItem>());
                panel.AddMarqueeItem(first, 2);
                panel.ReplaceWithNewOne(first, second, 2);
                onClick.Invoke(panel, new object[] { EventArgs.Empty });
                Assert.Equal(new[] { "有新的 3 条房源信息" }, clicked);

                panel.ReSetList(null);
                onClick.Invoke(panel, new object[] { EventArgs.Empty });
                Assert.Single(clicked);
                panel.Stop();
            }
        }
    }
}
