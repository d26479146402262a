/*
 * Checks the community-name AutoCompleteTextbox inside a shown Form. Setting Text filters
 * AutoCompleteList into a ListBox named SuggestionListBox, which is found anywhere in the form's
 * control tree. The protected OnKeyDown is invoked by reflection to move through the suggestions
 * and pick one. ListBoxItemsExtensions turns the untyped item collection into a sequence so it can
 * be compared with a list.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace HouseClient.Tests.UI
{
    public class AutoCompleteTextboxTests
    {
        /// <summary>
        /// 小区名输入框：按拼音首字母、全拼或名称匹配，上下键移动、回车选中并报出小区名。
        /// </summary>
        [Fact]
        public void MatchesByPinyinInitialsAndPicksWithEnter()
        {
            using (var form = new Form())
            {
                var box = new AutoCompleteTextbox();
                form.Controls.Add(box);
                form.Show();
                box.AutoCompleteList = new List<HouseAreaInfo>
                {
                    new HouseAreaInfo { AreaName = "中关村小区", Py = "zhongguancunxiaoqu", ShortPy = "zgcxq" },
                    new HouseAreaInfo { AreaName = "望京花园", Py = "wangjinghuayuan", ShortPy = "wjhy" },
                    new HouseAreaInfo { AreaName = "中海国际", Py = "zhonghaiguoji", ShortPy = "zhgj" },
                };
                string picked = null;
                box.OnSelectTextEventHandler += s => picked = s;

                // "ZG" matches only the short pinyin zgcxq, so matching ignores case here; zhgj
                // does not contain zg, so it is left out.
                box.Text = "ZG";
                var list = (ListBox)form.Controls.Find("SuggestionListBox", true)[0];
                Assert.Equal(new object[] { "中关村小区" }, new List<object>(list.Items.Cast()));

                // "zh" matches both full pinyins, and the suggestions keep the order of
                // AutoCompleteList.
                box.Text = "zh";
                Assert.Equal(new object[] { "中关村小区", "中海国际" }, new List<object>(list.Items.Cast()));

                var keyDown = typeof(TextBox).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
                // Two Down presses end on the second suggestion, and Return reports it through
                // OnSelectTextEventHandler, writes it into the box and removes the list's
                // container from the form.
                keyDown.Invoke(box, new object[] { new KeyEventArgs(Keys.Down) });
                keyDown.Invoke(box, new object[] { new KeyEventArgs(Keys.Down) });
                keyDown.Invoke(box, new object[] { new KeyEventArgs(Keys.Return) });
                Assert.Equal("中海国际", picked);
                Assert.Equal("中海国际", box.Text);
                Assert.False(form.Controls.Contains(list.Parent));
            }
        }
    }

    internal static class ListBoxItemsExtensions
    {
        /// <summary>
        /// ObjectCollection is only non-generically enumerable, so its items are yielded one by
        /// one.
        /// </summary>
        public static IEnumerable<object> Cast(this ListBox.ObjectCollection items)
        {
            foreach (object o in items) yield return o;
        }
    }
}
