/*
 * Checks the site chooser for each city and sale/rent setting. The radio buttons inside its
 * scrollPanel must list the city's sites in order, and the checked one must be the last site
 * stored in PostEnableSiteManage for that kind. Each case runs under its own throw-away user for
 * the city.
 */
using System.Linq;
using System.Windows.Forms;
using HouseClient.Tests.Globals;
using HouseClient.WebInfoExtracter.UI;
using Xunit;

namespace HouseClient.Tests.Extracter
{
    /// <summary>
    /// The "pick a site" dialog: the sites listed for the user's city, sale or rent and kind of listing.
    /// </summary>
    [Collection("HouseGlobal")]
    public class SelectHouseListTests
    {
        [Theory]
        [InlineData("泉州", 0, false, "搜房网,房产超市,泉州房产网")]
        [InlineData("上海", 0, false, "搜房网,房产超市")]
        [InlineData("泉州", 0, true, "搜房网,房产超市,泉州房产网")]
        public void ListsTheSitesOfTheCityForTheKind(string city, int kind, bool rent, string sites)
        {
            using (new UserScope(city))
            using (SelectHouseList form = new SelectHouseList())
            {
                // Both last-used sites are set before Show, so the preselection asserted below
                // reads these values whichever kind the case picks.
                HouseClient.PostEnableSiteManage.Instance.LastSellSite = "soufang";
                HouseClient.PostEnableSiteManage.Instance.LastRentSite = "fccs";
                form.SubType = (HouseDataSubType)kind;
                if (rent)
                {
                    form.SetRent();
                }
                form.Show();

                // Find with true searches nested children, so scrollPanel is found wherever it
                // sits inside the form.
                RadioButton[] boxes = form.Controls.Find("scrollPanel", true)[0].Controls.OfType<RadioButton>().ToArray();
                Assert.Equal(sites, string.Join(",", boxes.Select(b => b.Text)));
                // the last site used for sale (rent) is chosen already
                Assert.Equal(rent ? "房产超市" : "搜房网", boxes.Single(b => b.Checked).Text);
                // CurrentItem must agree with the checked button, both in its site key and in
                // whether it is a sale or a rent site.
                Assert.Equal(rent ? "fccs" : "soufang", form.CurrentItem.WebSite.EnName);
                Assert.Equal(rent ? HouseClient.WebInfoExtracter.WebSiteType.RentSite : HouseClient.WebInfoExtracter.WebSiteType.SellSite, form.CurrentItem.WebSiteType);
            }
        }
    }
}
