/*
 * Unit tests for HouseData: what Clone copies and detaches, CheckBaseInfo's verdict and
 * LastMessage, reading a price or area from a labelled line, enum names that share a value, and
 * round trips through XmlSerializer and protobuf-net. Complete builds a listing that passes
 * CheckBaseInfo, as the empty-change case asserts. Each validation case breaks exactly one of its
 * fields.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using HouseCommon;
using ProtoBuf;
using Xunit;

namespace HouseClient.Tests.Model
{
    public class HouseDataTests
    {
        /// <summary>
        /// Each value meets one check: a non-empty Wymc, price above 0, two rooms, floor 5 of 18,
        /// and a title of at least six characters.
        /// </summary>
        static HouseData Complete()
        {
            var d = new HouseData
            {
                Wymc = "浦东", CommName = "陆家嘴", AreaName = "阳光小区", Price = 120, BuildArea = 89.5f,
                FitmentType = "精装", Title = "阳光小区精装两房", Content = "<p>南北通透</p>"
            };
            // HouseType and HouseFloor are written without being created, so a new HouseData
            // already holds them.
            d.HouseType.RoomCount = 2;
            d.HouseFloor.ProFloor = 5;
            d.HouseFloor.FloorNum = 18;
            return d;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CloneCopiesAndDetachesParts(bool isDeep)
        {
            // A derived instance receives Complete's fields through Copy, so Clone is tested on a
            // subclass.
            HouseData d = new CollectedListing();
            Copy(Complete(), d);
            d.Images.Add(new HouseImage { Id = 7, Image = "http://h/1.jpg" });
            d.RentData.HouseHave.Add("空调");
            d.RentData.Payment.PayNum = 3;

            // The copy is then changed everywhere, and the asserts on d show that its lists,
            // nested parts and image entries are not shared.
            var c = d.Clone(isDeep);
            Assert.Equal("阳光小区", c.AreaName);
            Assert.Equal(3, c.RentData.Payment.PayNum);
            c.Images.Add(new HouseImage());
            c.RentData.HouseHave.Add("冰箱");
            c.RentData.Payment.PayNum = 1;
            c.HouseType.RoomCount = 5;
            c.HouseFloor.ProFloor = 1;
            c.CustomerData.Customer = "张";

            Assert.Single(d.Images);
            Assert.Equal(new[] { "空调" }, d.RentData.HouseHave);
            Assert.Equal(3, d.RentData.Payment.PayNum);
            Assert.Equal(2, d.HouseType.RoomCount);
            Assert.Equal(5, d.HouseFloor.ProFloor);
            Assert.Null(d.CustomerData.Customer);
            c.Images[0].Title = "改";
            Assert.Null(d.Images[0].Title);
            // 另存为新房源时图片当作新图片
            Assert.Equal(isDeep ? 0 : 7, c.Images[0].Id);
            // 采集类的副本是 HouseData 本身，能保存
            Assert.Equal(typeof(HouseData), c.GetType());
            // XmlSerializer for HouseData rejects an undeclared derived type, so this only
            // succeeds because the clone is a plain HouseData.
            new XmlSerializer(typeof(HouseData)).Serialize(new MemoryStream(), c);
        }

        class CollectedListing : HouseData
        {
        }

        /// <summary>
        /// Reflection copies only public fields visible on HouseData; properties are not touched.
        /// </summary>
        static void Copy(HouseData from, HouseData to)
        {
            foreach (var f in typeof(HouseData).GetFields())
                f.SetValue(to, f.GetValue(from));
        }

        [Theory]
        [InlineData("", null)]
        [InlineData("wymc", "行政区域必须填")]
        [InlineData("price", "售价必须大于0")]
        [InlineData("room", "户型-室必须大于0")]
        [InlineData("floor", "楼层不能大于总楼层")]
        [InlineData("title", "房源标题不能少于6个字")]
        [InlineData("shop", null)]
        public void CheckBaseInfoRefusesMissingBaseFields(string change, string message)
        {
            var d = Complete();
            switch (change)
            {
                case "wymc": d.Wymc = ""; break;
                case "price": d.Price = 0; break;
                case "room": d.HouseType.RoomCount = 0; break;
                // 19 is above FloorNum 18.
                case "floor": d.HouseFloor.ProFloor = 19; break;
                // Two characters, under the six-character minimum.
                case "title": d.Title = "两房"; break;
                // 商铺不要求室数
                case "shop": d.SubType = HouseDataSubType.商铺; d.HouseType.RoomCount = 0; break;
            }
            // A null message means CheckBaseInfo returns true and LastMessage stays null.
            Assert.Equal(message == null, d.CheckBaseInfo());
            Assert.Equal(message, d.LastMessage);
        }

        [Theory]
        [InlineData("总价：120万", 120f)]
        [InlineData("租金: 3,000元/月", 3000f)]
        [InlineData("面积：89.5平米", 89.5f)]
        [InlineData("售价：面议", 0f)]
        public void PriceAndAreaAreTheNumberAfterTheColon(string line, float expected)
        {
            var d = new HouseData();
            // GetInfo takes the text after a full-width or ASCII colon. The parsers then give 3000
            // for "3,000元/月" and 0 when no number follows.
            string info = HouseData.GetInfo(line);
            // Lines mentioning 面积 go to GetAreaSize, all others to GetPrice.
            Assert.Equal(expected, line.Contains("面积") ? d.GetAreaSize(info) : d.GetPrice(info));
        }

        // Mono's Enum.ToString() picks any one of equal names, so the files compare values, never names.
        [Fact]
        public void SpellingsAreTheSameValue()
        {
            Assert.Equal(HouseDataType.Sell, HouseDataType.Old);
            Assert.Equal(HouseDataType.Rent, HouseDataType.New);
            Assert.Equal(HouseDataSubType.House, HouseDataSubType.住宅);
            Assert.Equal(RentType.WholeRent, (RentType)1);
            Assert.Equal(HouseImageEnum.House, HouseImageEnum.HouseTye);
            Assert.Equal(HouseImageEnum.Area, HouseImageEnum.IdealArea);
            Assert.Equal(HouseSaveMode.Net, HouseSaveMode.Cloud);
            // HouseDataMainType holds one bit per subtype: Villa equals 1 shifted left by
            // SellOrders' integer value.
            Assert.Equal(HouseDataMainType.Villa, (HouseDataMainType)(1 << (int)HouseDataSubType.SellOrders));
        }

        [Fact]
        public void SerializesWithXmlAndProtobuf()
        {
            var d = Complete();
            // These are set through the Chinese names and compared below through the English ones;
            // they pass only because each pair shares a value.
            d.DataType = HouseDataType.出租;
            d.SubType = HouseDataSubType.写字楼;
            d.HouseTypeImages.Add(new HouseImage { Image = "http://h/p.jpg", ImageType = HouseImageEnum.户型图 });
            d.RentData.HouseHave.Add("空调");

            var xs = new XmlSerializer(typeof(HouseData));
            var ms = new MemoryStream();
            xs.Serialize(ms, d);
            // Rewind so Deserialize reads from the start of what was just written.
            ms.Position = 0;
            var x = (HouseData)xs.Deserialize(ms);

            var ps = new MemoryStream();
            Serializer.Serialize(ps, d);
            ps.Position = 0;
            var p = Serializer.Deserialize<HouseData>(ps);

            foreach (var back in new[] { x, p })
            {
                Assert.Equal(HouseDataType.Rent, back.DataType);
                Assert.Equal(HouseDataSubType.Office, back.SubType);
                Assert.Equal(18, back.HouseFloor.FloorNum);
                Assert.Equal(new List<string> { "空调" }, back.RentData.HouseHave);
                Assert.Equal(HouseImageEnum.House, back.HouseTypeImages[0].ImageType);
            }
        }
    }
}
