/*
 * Exercises ImageDeal's loading, quality saving and scaling on blank bitmaps. One test round-trips
 * a rotated picture through a single temporary file; the other checks scaled sizes for pictures
 * larger and smaller than a 1024×800 box.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace HouseClient.Tests.Globals
{
    public class ImageDealTests
    {
        // HouseEdit rotates a picture by loading it and saving over the same file.
        [Fact]
        public void LoadedPictureCanBeSavedOverItsFile()
        {
            // A random temp name keeps runs apart, and the finally block deletes the file even
            // when an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".jpg");
            try
            {
                using (var bmp = new Bitmap(40, 20))
                {
                    ImageDeal.SaveQuality(bmp, file, 80L);
                }
                using (Image img = ImageDeal.GetImageFromFile(file))
                {
                    img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    // Saving over the same path succeeds only if GetImageFromFile left the file
                    // unlocked, which is the point of this step.
                    ImageDeal.SaveQuality(img, file, 90L);
                }
                using (Image back = ImageDeal.GetImageFromFile(file))
                {
                    // The 40×20 picture rotated a quarter turn reads back as 20×40.
                    Assert.Equal(new Size(20, 40), back.Size);
                }
                // A missing file gives null rather than an exception.
                Assert.Null(ImageDeal.GetImageFromFile(file + ".missing"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        // Pictures above 1024×800 are scaled down, keeping their shape, before they join a listing.
        [Theory]
        [InlineData(2048, 1600, 1024, 800)]
        [InlineData(3000, 1000, 1024, 341)]
        [InlineData(500, 300, 500, 300)]
        public void ScaleCutExFitsInsideTheBox(int w, int h, int ew, int eh)
        {
            using (var bmp = new Bitmap(w, h))
            using (Image small = ImageDeal.ScaleCutEx(bmp, 1024, 800))
            {
                // 3000×1000 scaled by 1024/3000 gives 1024×341 (341.33 cut down), 2048×1600 halves
                // exactly, and 500×300 already fits and is returned unchanged.
                Assert.Equal(new Size(ew, eh), small.Size);
            }
        }
    }
}
