/*
 * Drives Pager through its child buttons and text boxes, which are found by name anywhere in its
 * control tree, with the protected OnClick invoked by reflection. It checks page moves, the
 * disabling of buttons at the ends, clamping of typed pages, and how often PageIndexChanged is
 * raised.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace HouseClient.Tests.UI
{
    public class PagerTests
    {
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        private static void Click(Control c)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void MovesBetweenPagesAndClampsTypedPage()
        {
            using (var pager = new Pager())
            {
                int raised = 0;
                pager.SetPager(5, 100);
                // The handler is attached after SetPager, so only the moves below are counted.
                pager.PageIndexChanged += (s, e) => raised++;
                var next = Find<ImageButton>(pager, "ibNext");
                Assert.NotNull(next.Image); // 按钮图片来自 Pager.resx

                Click(next);
                Assert.Equal(2, pager.PageIndex);
                Click(Find<ImageButton>(pager, "ibLast"));
                Assert.Equal(5, pager.PageIndex);
                Assert.False(next.Enabled);
                Click(Find<ImageButton>(pager, "ibForward"));
                Assert.Equal(4, pager.PageIndex);

                var typed = Find<TextBox>(pager, "txtPageIndex");
                // Typed pages are clamped into 1..5: 9 becomes 5, 0 becomes 1, and being on page 1
                // disables First.
                typed.Text = "9";
                Assert.Equal(5, pager.PageIndex);
                typed.Text = "0";
                Assert.Equal(1, pager.PageIndex);
                Assert.False(Find<ImageButton>(pager, "ibFirst").Enabled);

                // tbPage also clamps, 12 to 5, and rewrites its own text to the clamped page.
                var jump = Find<TextBox>(pager, "tbPage");
                jump.Text = "12";
                Assert.Equal(5, pager.PageIndex);
                Assert.Equal("5", jump.Text);
                // Six changes, each counted once: 1→2, 2→5, 5→4, 4→5, 5→1 and 1→5.
                Assert.Equal(6, raised);
            }
        }
    }
}
