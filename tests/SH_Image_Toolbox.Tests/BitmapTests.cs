/*
 * Checks the bitmap type against System.Drawing. 16-bit pixel data, both saved as a BMP file and
 * turned into a Bitmap, keeps every pixel in place, with rows flipped only when the correction is
 * off. A System.Drawing picture converted with either flag matches its 16-bit downgrade, and an
 * empty bitmap reports null and writes no bytes.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace SH_Image_Toolbox.Tests
{
    public class BitmapTests
    {
        static ushort PixelAt(int x, int y)
        {
            // Masking to 15 bits keeps each value inside what a 5-5-5 colour holds, so
            // ColortoTGXColor gives it back unchanged; the value varies with both x and y, so a
            // swapped row or column is caught.
            return (ushort)((x * 2113 + y * 331 + 5) & 0x7FFF);
        }

        /// <summary>
        /// Width 5 gives 10-byte rows, which a BMP file pads to 12, beside width 4, which needs no
        /// padding.
        /// </summary>
        [Theory]
        [InlineData(4, 3, true)]
        [InlineData(5, 3, true)]
        [InlineData(5, 3, false)]
        public void SixteenBitPixelsSavedAndReadBackStayInPlace(int w, int h, bool flipCorrection)
        {
            byte[] data = new byte[w * h * 2];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    BitConverter.GetBytes(PixelAt(x, y)).CopyTo(data, (y * w + x) * 2);
            bitmap bmp = new bitmap(w, h, 16, data, flipCorrection);

            MemoryStream file = new MemoryStream();
            bmp.save(file);
            byte[] saved = file.ToArray();
            // Bytes 2 to 5 of a BMP file header hold the whole file's size.
            Assert.Equal(saved.Length, BitConverter.ToInt32(saved, 2));

            bool isNull;
            Bitmap fromFile = new Bitmap(new MemoryStream(saved));
            Bitmap fromStruct = bmp.GetBitmap(out isNull);
            Assert.False(isNull);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    // without the correction the rows keep the data's order, which a BMP shows bottom up
                    int row = flipCorrection ? y : h - 1 - y;
                    Assert.Equal(PixelAt(x, row), Global.ColortoTGXColor(fromFile.GetPixel(x, y)));
                    Assert.Equal(PixelAt(x, row), Global.ColortoTGXColor(fromStruct.GetPixel(x, y)));
                }
        }

        [Fact]
        public void PictureFromASystemDrawingBitmapKeepsItsColoursInSixteenBits()
        {
            Bitmap picture = new Bitmap(3, 2);
            for (int i = 0; i < 6; i++)
                picture.SetPixel(i % 3, i / 3, Color.FromArgb(i * 40, 255 - i * 30, i * 7 + 100));

            bool isNull;
            Bitmap back = new bitmap(picture, true).GetBitmap(out isNull);
            // With the correction off, the 2-row picture comes back upside down, so row r is read
            // at 1 - r.
            Bitmap upsideDown = new bitmap(picture, false).GetBitmap(out isNull);

            Assert.False(isNull);
            for (int i = 0; i < 6; i++)
            {
                Assert.Equal(Global.DownGradeTo16BitColor(picture.GetPixel(i % 3, i / 3)).ToArgb(), back.GetPixel(i % 3, i / 3).ToArgb());
                Assert.Equal(Global.DownGradeTo16BitColor(picture.GetPixel(i % 3, i / 3)).ToArgb(), upsideDown.GetPixel(i % 3, 1 - i / 3).ToArgb());
            }
        }

        [Fact]
        public void EmptyBitmapIsNullAndSavesNothing()
        {
            bitmap empty = new bitmap();
            MemoryStream file = new MemoryStream();
            empty.save(file);
            bool isNull;
            empty.GetBitmap(out isNull);

            Assert.True(empty.isNull);
            Assert.Equal(0, file.Length);
            Assert.True(isNull);
        }
    }
}
