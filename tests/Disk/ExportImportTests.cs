/*
 * Exports listings through HouseDataExportAndImport, imports files back into a fresh local
 * database and then reads every stored listing. ImportWith sets the dialog up for import with a
 * counting refresh callback and runs Import on the given files. It expects the callback to fire
 * once, then returns all listings sorted by title.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using HouseClient.Tests.Globals;
using HouseClientUIControls;
using Xunit;

namespace HouseClient.Tests.Disk
{
    /// <summary>
    /// The export/import dialog (MainForm's "ExportSelectHouse"/"BackupAllHouse"/"ImportHouse" through
    /// HouseMainHelper) over a fresh local database.
    /// </summary>
    [Collection("HouseGlobal")]
    public class ExportImportTests : IDisposable
    {
        private readonly UserScope _user = new UserScope();
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));

        public ExportImportTests()
        {
            DbHelper.Initial();
            HouseDbHelper.InitTalbe();
            HouseDbHelper.Initial(null);
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
            _user.Dispose();
        }

        private List<HouseData> ImportWith(params string[] files)
        {
            int refreshed = 0;
            using (HouseDataExportAndImport dlg = new HouseDataExportAndImport())
            {
                // Import setup passes false and no listing list, while export passes true with the
                // listings. The third argument counts refreshes.
                dlg.Initial(false, null, (s, e) => refreshed++, null);
                dlg.Import(files);
            }
            // One refresh is expected per Import call, whether it got one file or two.
            Assert.Equal(1, refreshed);
            int total;
            // The backup test's titles start with A and B, so the sale sorts first.
            return HouseDbHelper.GetLocalHouseData(false, true, 0, string.Empty, 0, out total).OrderBy(h => h.Title).ToList();
        }

        [Fact]
        public void Backup_OfTwoListingsWithPhoto_ImportsBackAsNewListings_WithTheirFields()
        {
            string photo = Path.Combine(_dir, "p.jpg");
            using (Bitmap bmp = new Bitmap(40, 30)) bmp.Save(photo, ImageFormat.Jpeg);
            // DbId 41 is not kept, and the imported row gets a new id.
            HouseData sale = new HouseData { DbId = 41, Title = "A 阳光花园三房", AreaName = "阳光花园", Price = 120, BuildArea = 89, Content = "采光好" };
            sale.HouseType.RoomCount = 3;
            sale.HouseFloor.ProFloor = 5;
            sale.HouseFloor.FloorNum = 18;
            sale.CustomerData.CustomerTel = "13800001111";
            // Only an area photo is set. The import is expected to give it an existing file and to
            // leave Images empty.
            sale.AreaImages.Add(new HouseImage { LocalImage = photo, ImageType = HouseImageEnum.Area });
            HouseData rent = new HouseData { DbId = 42, Title = "B 翠苑一房", DataType = HouseDataType.Rent, AreaName = "翠苑", Price = 2500 };
            rent.RentData.RentType = RentType.Once;

            string folder = Path.Combine(_dir, "backup");
            using (HouseDataExportAndImport dlg = new HouseDataExportAndImport())
            {
                dlg.SetSelectText("所有房源");
                dlg.Initial(true, new List<HouseData> { sale, rent }, null, null);
                // Export is expected to return 2, and the import then reads every .hd file in the
                // folder.
                Assert.Equal(2, dlg.Export(folder));
            }
            List<HouseData> back = ImportWith(Directory.GetFiles(folder, "*.hd"));

            Assert.Equal(2, back.Count);
            HouseData s = back[0], r = back[1];
            Assert.NotEqual(41, s.DbId);
            Assert.Equal(new object[] { "A 阳光花园三房", "阳光花园", 120f, 89f, "采光好", HouseDataType.Sell, 3, 5, 18, "13800001111" },
                new object[] { s.Title, s.AreaName, s.Price, s.BuildArea, s.Content, s.DataType, s.HouseType.RoomCount, s.HouseFloor.ProFloor, s.HouseFloor.FloorNum, s.CustomerData.CustomerTel });
            HouseImage img = Assert.Single(s.AreaImages);
            Assert.True(File.Exists(img.LocalImage));
            Assert.Empty(s.Images);
            Assert.Equal(new object[] { "B 翠苑一房", HouseDataType.Rent, "翠苑", 2500f, RentType.Once },
                new object[] { r.Title, r.DataType, r.AreaName, r.Price, r.RentData.RentType });
        }

        [Fact]
        public void Csv_WithQuotedComma_AndUnreadableSecondPrice_KeepsTheFirstPrice()
        {
            string csv = Path.Combine(_dir, "list.csv");
            // A gb2312 CSV with a header row. The quoted title holds a comma, and of the two price
            // columns, 总价 has 150 while 价格 has 面议.
            File.WriteAllText(csv, "编号,小区,标题,总价,价格,户型\r\nF-7,翠苑,\"南北通透,近地铁\",150,面议,3室2厅1卫\r\n", Encoding.GetEncoding("gb2312"));

            HouseData h = Assert.Single(ImportWith(csv));

            // The readable first price, 150, is kept, and the room count 3 comes from 3室2厅1卫.
            Assert.Equal(new object[] { "F-7", "翠苑", "南北通透,近地铁", 150f, 3 },
                new object[] { h.UserDefineCode, h.AreaName, h.Title, h.Price, h.HouseType.RoomCount });
        }
    }
}
