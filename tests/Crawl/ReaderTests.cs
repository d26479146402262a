/*
 * Feeds page HTML straight to two site readers' static GetData methods and checks the HouseData
 * they fill. The first case reads a whole detail page, with its breadcrumb links, summary list,
 * agent block and photo strip. The second checks the listing type a 0719house page gets when it is
 * passed in through a CollectContext.
 */
using System.Linq;
using HouseClient.WebInfoExtracter.Website;
using Xunit;

namespace HouseClient.Tests.Crawl
{
    /// <summary>
    /// Reading one listing page into a HouseData, as the Sylerio import hands a downloaded page to the
    /// sinaleju reader (SinalejufreeSpiderForBrowser picks the page layout).
    /// </summary>
    public class ReaderTests
    {
        /// <summary>
        /// This URL is also the base for relative photo paths, so lgsrc '/pic/1.jpg' is expected
        /// joined onto its host.
        /// </summary>
        const string Url = "http://nj.zufang.sina.com.cn/detail/12345.html";
        /// <summary>
        /// The third and fourth breadcrumb links become Wymc and CommName. The bold part of the
        /// heading is kept as plain title text. The empty entry between two commas in the
        /// facilities list is expected to be dropped.
        /// </summary>
        const string Html = "<html><body><div class=\"localLinks\"><a href='/'>首页</a><a href='/nj'>南京</a><a href='/nj/gl'>鼓楼</a><a href='/nj/gl/hz'>湖南路</a></div>"
            + "<div class=\"summary-property\"><h3>湖南路 精装两房 <b>拎包入住</b></h3><ul>"
            + "<li>租金：<strong>3500</strong>元/月</li><li>面积：85.5㎡</li><li>房型：2室1厅1卫</li><li>楼层：5/18层</li>"
            + "<li>小区：颐和公寓</li><li>地址：湖南路88号</li><li>装修：精装修</li><li>朝向：南</li><li>配置：空调,冰箱,,热水器</li></ul></div>"
            + "<div class=\"desc-box\"></div><span class=\"agent-name\">张先生</span><span class=\"number\">13912345678</span>"
            + "<div class=\"small_center\"><img src='s1.jpg' lgsrc='/pic/1.jpg'><img src='s2.jpg' lgsrc='/pic/2.jpg'></div></body></html>";

        [Fact]
        public void ReaderFillsHouseDataFromDetailPage()
        {
            // The reader object is passed as the HouseData to fill, and GetData on the free
            // variant reads the page into it.
            HouseData data = new SinalejuSpiderForBrowser();
            SinalejufreeSpiderForBrowser.GetData(Url, Html, data);

            Assert.Equal(HouseDataType.Rent, data.DataType);
            Assert.Equal("湖南路 精装两房 拎包入住", data.Title);
            // Rent stays in 元 a month, so 3500元/月 is stored as 3500 and not converted to 万.
            Assert.Equal(3500f, data.Price);
            Assert.Equal(85.5f, data.BuildArea);
            Assert.Equal(2, data.HouseType.RoomCount);
            Assert.Equal(1, data.HouseType.OfficeCount);
            Assert.Equal(5, data.HouseFloor.ProFloor);
            Assert.Equal(18, data.HouseFloor.FloorNum);
            Assert.Equal("颐和公寓", data.AreaName);
            Assert.Equal("湖南路88号", data.Address);
            Assert.Equal("鼓楼", data.Wymc);
            Assert.Equal("湖南路", data.CommName);
            Assert.Equal("张先生", data.CustomerData.Customer);
            Assert.Equal("13912345678", data.CustomerData.CustomerTel);
            // a downloaded whole page is read like a browser page: fitment, facilities and photos too
            Assert.Equal("精装修", data.FitmentType);
            Assert.Equal(new[] { "空调", "冰箱", "热水器" }, data.RentData.HouseHave);
            Assert.Equal(new[] { "http://nj.zufang.sina.com.cn/pic/1.jpg", "http://nj.zufang.sina.com.cn/pic/2.jpg" }, data.Images.Select(i => i.Image));
        }

        [Fact]
        public void A0719housePageFromTheOldhouseListIsASale()
        {
            HouseData data = new P0719houseSpiderForBrowser();
            string html = "<div class=\"inrent_l\"><h1>城南 三室</h1><dl>售价：85万</dl></div><div class=\"inrent2 mt8 clearfix\"></div>";
            // This reader takes one CollectContext, built from the URL, the HTML and its encoding,
            // instead of separate strings.
            P0719houseSpiderForBrowser.GetData(new HouseClient.WebInfoExtracter.CollectContext("http://oldhouse.0719house.com/view_1.html", html, System.Text.Encoding.UTF8), data);

            // The expected sale type comes with an oldhouse host and a 售价 price line.
            Assert.Equal(HouseDataType.Sell, data.DataType);
            Assert.Equal("城南 三室", data.Title);
        }
    }
}
