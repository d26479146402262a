/*
 * Checks two capture classes and the shipped capture site list without touching a network.
 * ZdCapture and TorrorixCapture each read an HTML string and its page URL into a fresh HouseData,
 * and the tests assert which fields they fill and which values win. The last test loads the site
 * list through CaptureConfigManager and checks that each site name the form offers resolves to a
 * loopback URL with a usable encoding.
 */
using System;
using System.Linq;
using Xunit;

namespace HouseClient.Tests.Capture
{
    /// <summary>
    /// The intranet capture tool: a capture class reads an opened detail page into a listing for the
    /// grid, and the shipped site list gives the form a site for every name it captures for.
    /// </summary>
    public class CaptureTests
    {
        /// <summary>
        /// The page carries several decoys: a price inside a script, a 总价 line after the 售价 cell,
        /// and a bare 备注 label with no value. The &amp;nbsp; in the address is expected back as a
        /// plain space.
        /// </summary>
        const string DetailPage = @"<html><head><title>房源明细 - 内网</title>
<script>var t = '售价：1元';</script></head>
<body><img src=""/images/logo.gif"">
<table>
  <tr><td>房源编号：</td><td>ZD-0815</td><td>标题</td><td>阳光花园 南北通透三居</td></tr>
  <tr><td>售 价：</td><td>120 万</td><td>建筑面积：</td><td>89.5平米</td></tr>
  <tr><td>户型：</td><td>3室2厅1卫</td><td>楼层：</td><td>5/18</td></tr>
</table>
<ul><li>小区：阳光花园</li><li>区域：桥西区</li><li>装修：精装修</li><li>建筑年代：2005年</li>
<li>地址：中华大街&nbsp;88号</li><li>业主：张先生</li><li>电话：13800000000</li>
<li>备注</li><li>总价：999万</li></ul>
<div>房源描述：</div><div>采光好，近学校。</div>
<img src=""photo/a1.jpg""><img src='http://img.intranet.example/b2.jpg'><img src=""photo/a1.jpg"">
</body></html>";

        [Fact]
        public void Detail_page_is_read_into_a_listing_with_its_photos()
        {
            HouseData data = new HouseData();
            // Read returns true when it recognises a listing. The URL passed in serves as the base
            // for relative image paths and is also stored as CurrentUrl.
            Assert.True(ZdCapture.Read(DetailPage, "http://127.0.0.1:81/fy/info.aspx?fyhao=123", data));

            Assert.Equal("ZD-0815", data.UserDefineCode);
            Assert.Equal("阳光花园 南北通透三居", data.Title);
            Assert.Equal(HouseDataType.Sell, data.DataType);
            Assert.Equal(120f, data.Price);               // first price label wins; the script's text is not read
            Assert.Equal(89.5f, data.BuildArea);
            Assert.Equal(3, data.HouseType.RoomCount);
            Assert.Equal(1, data.HouseType.ToiletCount);
            Assert.Equal(5, data.HouseFloor.ProFloor);
            Assert.Equal(18, data.HouseFloor.FloorNum);
            Assert.Equal("阳光花园", data.AreaName);
            Assert.Equal("桥西区", data.Wymc);
            Assert.Equal("精装修", data.FitmentType);
            // 2005年 must come back as the bare year, with its unit stripped.
            Assert.Equal(2005, data.HouseAge);
            Assert.Equal("中华大街 88号", data.Address);
            Assert.Equal("张先生", data.CustomerData.Customer);
            Assert.Equal("13800000000", data.CustomerData.CustomerTel);
            Assert.Equal("采光好，近学校。", data.Content);
            Assert.Equal("http://127.0.0.1:81/fy/info.aspx?fyhao=123", data.CurrentUrl);
            // Images stay in page order and the repeated a1.jpg appears once. /images/logo.gif
            // resolves from the host root, photo/a1.jpg resolves from the page's /fy/ folder, and
            // the absolute one is kept as is.
            Assert.Equal(new[]
            {
                "http://127.0.0.1:81/images/logo.gif",
                "http://127.0.0.1:81/fy/photo/a1.jpg",
                "http://img.intranet.example/b2.jpg",
            }, data.Images.Select(i => i.Image).ToArray());
        }

        /// <summary>
        /// A 租金 or 月租 label makes a Rent listing and gives the price, with 2,500 read as 2500. The
        /// fyhao query value becomes the code, or an empty string when it is absent. The title
        /// falls back to the page title 页 unless a 房源标题 label is present. The third row has no
        /// known label, so Read returns false, yet the code and title are still filled while the
        /// type stays Sell and the price 0.
        /// </summary>
        [Theory]
        [InlineData("<p>租金：</p><p>2,500元/月</p>", "http://h/x.aspx?fyhao=77", true, HouseDataType.Rent, 2500f, "77", "页")]
        [InlineData("<li>房源标题：两居</li><li>月租: 1800</li>", "http://h/x.aspx", true, HouseDataType.Rent, 1800f, "", "两居")]
        [InlineData("<p>欢迎使用房产管理系统</p><p>面积很大</p>", "http://h/list.aspx?fyhao=9", false, HouseDataType.Sell, 0f, "9", "页")]
        public void Labels_decide_type_price_code_and_title(string body, string url, bool read, HouseDataType type, float price, string code, string title)
        {
            HouseData data = new HouseData();
            Assert.Equal(read, TorrorixCapture.Read("<html><title>页</title><body>" + body + "</body></html>", url, data));
            Assert.Equal(type, data.DataType);
            Assert.Equal(price, data.Price);
            Assert.Equal(code, data.UserDefineCode);
            Assert.Equal(title, data.Title);
        }

        [Fact]
        public void Shipped_site_list_has_every_site_the_form_captures_for_on_this_machine()
        {
            // Initial is called first so the lookups below have the shipped list to search.
            CaptureConfigManager.Instance.Initial();
            foreach (string name in new[] { "河北正大房产", "河北瑞友房产", "红旗店", "常州常居地产", "嘉佳房产", "小马中介", "国大地产" })
            {
                CaptureConfig config = CaptureConfigManager.Instance.GetCaptureConfig(name);
                Assert.NotNull(config);
                Assert.True(new Uri(config.Url).IsLoopback, name);
                // Encoding.GetEncoding throws on a name it does not know rather than returning
                // null, so this also fails on a bad Encode value.
                Assert.NotNull(System.Text.Encoding.GetEncoding(config.Encode));
            }
            // LocalUrl keeps the port, replaces the host (an IP or a name) with the loopback
            // address, and adds a trailing slash when it is missing.
            Assert.Equal("http://127.0.0.1:88/", CaptureConfigManager.LocalUrl("http://203.0.113.116:88/"));
            Assert.Equal("http://127.0.0.1:88/", CaptureConfigManager.LocalUrl("http://line1.house-server.example:88"));
        }
    }
}
