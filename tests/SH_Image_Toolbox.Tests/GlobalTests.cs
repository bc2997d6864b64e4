/*
 * Checks colour conversions between Color and 15-bit TGX values, and the conversion of a frame's
 * indices into an 8-bit indexed Bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Xunit;

namespace SH_Image_Toolbox.Tests
{
    public class GlobalTests
    {
        [Fact]
        public void ColourConversionsGoThroughFifteenBits()
        {
            // Magenta has red and blue at 31 in 5 bits: 31 << 10 | 31 is 0x7C1F.
            Assert.Equal(0x7C1F, Global.ColortoTGXColor(Color.FromArgb(255, 0, 255)));
            Assert.Equal(0x25B9, Global.ColortoTGXColor(Global.TGXColorByteToColor(0x25B9)));
            // Only the top bit is dropped: 0xA5B9 becomes 0x25B9.
            Assert.Equal(0x25B9, Global.TGXColorByteToShortColor(0xA5B9));
            Assert.Equal(Color.FromArgb(74, 107, 206).ToArgb(), Global.DownGradeTo16BitColor(Color.FromArgb(75, 110, 200)).ToArgb());
            // Channels near the ends snap to 255 and 0.
            Assert.Equal(Color.FromArgb(255, 0, 255).ToArgb(), Global.DownGradeTo16BitColor(Color.FromArgb(250, 3, 252)).ToArgb());
        }

        [Fact]
        public void ConvertToIndexedKeepsEachIndexAndThePalettesColours()
        {
            byte[] indices = { 0, 1, 2, 3, 4, 250, 251, 252, 253, 254, 255, 7, 7, 9, 1 };
            ColorPalette palette = new Bitmap(1, 1, PixelFormat.Format8bppIndexed).Palette;
            for (int i = 0; i < 256; i++)
                palette.Entries[i] = Color.FromArgb(i, 255 - i, (i * 5) & 255);

            // A 5-pixel row needs 5 bytes, but indexed bitmap rows are padded to a multiple of 4,
            // so the reads below have to step by Stride.
            Bitmap bm = Global.ConvertToIndexed(new gifFrameData(0, 0, 5, 3, false, false, false, 0, indices), palette);

            Assert.Equal(PixelFormat.Format8bppIndexed, bm.PixelFormat);
            BitmapData bd = bm.LockBits(new Rectangle(0, 0, 5, 3), ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
            for (int i = 0; i < indices.Length; i++)
                Assert.Equal(indices[i], Marshal.ReadByte(bd.Scan0, (i / 5) * bd.Stride + i % 5));
            bm.UnlockBits(bd);
            for (int i = 0; i < indices.Length; i++)
                Assert.Equal(palette.Entries[indices[i]].ToArgb(), bm.GetPixel(i % 5, i / 5).ToArgb());
        }
    }
}
