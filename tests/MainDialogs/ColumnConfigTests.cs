/*
 * Checks that the visibility chosen in SelectColumnForm is saved per user and read back. The test
 * drives the form by pressing its buttons and reading its two list boxes, which are looked up by
 * name. Nested UserScope blocks show another user's defaults, and leaving them brings back the
 * outer user's saved choice. HouseColumnConfig.Instance is read again on every lookup, so each
 * assertion sees whatever that singleton holds at that moment.
 */
using System.Linq;
using System.Windows.Forms;
using HouseClient.Tests.Globals;
using HouseClient.Ui;
using Xunit;

namespace HouseClient.Tests.MainDialogs
{
    /// <summary>
    /// The listing grids' columns: chosen in SelectColumnForm, kept per user.
    /// </summary>
    [Collection("HouseGlobal")]
    public class ColumnConfigTests
    {
        /// <summary>
        /// Controls.Find with true searches nested containers too, and the first hit is cast. An
        /// unknown name gives an empty array, so the [0] throws IndexOutOfRangeException.
        /// </summary>
        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// First throws InvalidOperationException when no sell column has that name.
        /// </summary>
        static HouseColumn Column(string name)
        {
            return HouseColumnConfig.Instance.SellColumns.First(c => c.Name == name);
        }

        // Hiding a column in the chooser survives a restart for that user only; a blacklisted column
        // cannot be hidden; showing every column is remembered too (not read back as "never saved").
        [Fact]
        public void HiddenColumnsAreKeptPerUser()
        {
            using (new UserScope())
            {
                Assert.False(Column("业主").Visible);   // hidden until the user chooses otherwise
                Assert.True(Column("楼层").Visible);

                using (SelectColumnForm form = new SelectColumnForm())
                {
                    form.Show();
                    form.Cls = HouseColumnConfig.Instance.SellColumns;
                    ListBox shown = Find<ListBox>(form, "lbSelect");
                    ListBox hidden = Find<ListBox>(form, "lbUnSelect");
                    shown.SelectedItem = Column("楼层");
                    Find<Button>(form, "btnUnSelect").PerformClick();
                    // 标题 is the column that cannot be hidden: clicking btnUnSelect with it
                    // selected leaves it in lbSelect, as the asserts below check.
                    shown.SelectedItem = Column("标题");
                    Find<Button>(form, "btnUnSelect").PerformClick();
                    Assert.Contains(Column("楼层"), hidden.Items.Cast<object>());
                    Assert.Contains(Column("标题"), shown.Items.Cast<object>());
                    // Only btnOK commits the choice, and the visibility checks after the form
                    // closes depend on it.
                    Find<Button>(form, "btnOK").PerformClick();
                }

                // A fresh UserScope inside the outer one is a different user, who still sees the
                // default.
                using (new UserScope())
                {
                    Assert.True(Column("楼层").Visible);
                }
                // read again from the first user's settings
                Assert.False(Column("楼层").Visible);
                // 业主 was never moved, so saving the choice keeps its default hidden state.
                Assert.False(Column("业主").Visible);

                using (SelectColumnForm form = new SelectColumnForm())
                {
                    form.Show();
                    form.Cls = HouseColumnConfig.Instance.SellColumns;
                    ListBox hidden = Find<ListBox>(form, "lbUnSelect");
                    // Each click removes the selected item from lbUnSelect, so Items[0] is re-read
                    // until the list is empty.
                    while (hidden.Items.Count > 0)
                    {
                        hidden.SelectedItem = hidden.Items[0];
                        Find<Button>(form, "btnSelect").PerformClick();
                    }
                    Find<Button>(form, "btnOK").PerformClick();
                }
                using (new UserScope())
                {
                    // The all-visible choice stays with the first user; another user keeps the
                    // default.
                    Assert.False(Column("业主").Visible);
                }
                Assert.True(HouseColumnConfig.Instance.SellColumns.All(c => c.Visible));
                // Rent columns are kept apart from sell columns, so the change made to SellColumns
                // leaves rent's 业主 hidden.
                Assert.False(HouseColumnConfig.Instance.RentColumns.First(c => c.Name == "业主").Visible);
            }
        }
    }
}
