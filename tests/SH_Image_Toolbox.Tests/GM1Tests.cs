/*
 * Checks GM1 pieces in three ways. A 512-byte terrain tile must become a 30 by 16 diamond of its
 * 256 pixels in row order, both as a bitmap and in a saved file. A hand-built stream is read
 * section by section in file order (header, palette, offsets, sizes, image headers, image data)
 * and must be written back byte for byte. The palette must yield its ten 256-colour palettes,
 * colour indices and 15-bit values.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace SH_Image_Toolbox.Tests
{
    public class GM1Tests
    {
        /// <summary>
        /// Width of each diamond row, centred on column 15; the rows sum to 256, one per tile
        /// pixel.
        /// </summary>
        static readonly int[] TileRows = { 2, 6, 10, 14, 18, 22, 26, 30, 30, 26, 22, 18, 14, 10, 6, 2 };

        static void AssertDiamond(Bitmap bm)
        {
            Assert.Equal(new Size(30, 16), bm.Size);
            int pixel = 0;
            for (int y = 0; y < 16; y++)
                for (int x = 0; x < 30; x++)
                {
                    // Row 0 is 2 wide, so only x 14 and 15 lie inside.
                    bool inside = x >= 15 - TileRows[y] / 2 && x < 15 + TileRows[y] / 2;
                    // Inside pixels take successive values pixel * 127 + 1, which stay below
                    // 0x8000 and are never 0, so none can be mistaken for the 0 outside the
                    // diamond.
                    Assert.Equal(inside ? (ushort)(pixel * 127 + 1) : 0, Global.ColortoTGXColor(bm.GetPixel(x, y)));
                    if (inside) pixel++;
                }
        }

        [Fact]
        public void TerrainTileIsADiamondOfItsPixels()
        {
            byte[] bytes = new byte[512];
            for (int i = 0; i < 256; i++)
                BitConverter.GetBytes((ushort)(i * 127 + 1)).CopyTo(bytes, i * 2);
            GM1ImageTile tile = new GM1ImageTile(bytes);

            bool isNull;
            AssertDiamond(tile.GetBitmap().GetBitmap(out isNull));

            string file = Path.GetTempFileName();
            tile.SaveAsBitmap(file);
            // Reading the bytes first keeps the Bitmap from holding the file open when it is
            // deleted.
            AssertDiamond(new Bitmap(new MemoryStream(File.ReadAllBytes(file))));
            File.Delete(file);
        }

        [Fact]
        public void SectionsReadFromAStreamAreWrittenBackAsTheyWere()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            for (int i = 0; i < 22; i++)
                bw.Write(i == 3 ? 2 : i == 5 ? 1 : i == 8 ? 1030 : i == 20 ? 8 : -1);
            // Ten palettes of 256 entries; entry 2559 holds 2559 * 3.
            for (int i = 0; i < 2560; i++)
                bw.Write((ushort)(i * 3));
            // Offsets 0 and 5, then sizes 5 and 3: image 1 is bytes 5 to 7 of the 8 data bytes,
            // which is why it reads back as 6, 7, 8.
            bw.Write(0u); bw.Write(5u);
            bw.Write(5u); bw.Write(3u);
            for (int i = 0; i < 2; i++)
            {
                bw.Write((ushort)5); bw.Write((ushort)1); bw.Write((ushort)(i * 10)); bw.Write((ushort)20);
                bw.Write((byte)(i + 1)); bw.Write((byte)2); bw.Write((ushort)9);
                bw.Write((byte)GM1Diretion.West); bw.Write((byte)4); bw.Write((byte)30); bw.Write((byte)0);
            }
            bw.Write(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            byte[] file = ms.ToArray();

            BinaryReader br = new BinaryReader(new MemoryStream(file));
            GM1FileHeader header = new GM1FileHeader(ref br);
            GM1Palette palette = new GM1Palette(ref br);
            GM1ImageOffsetList offsets = new GM1ImageOffsetList(ref br, header.Image_Count);
            GM1ImageSizeList sizes = new GM1ImageSizeList(ref br, header.Image_Count);
            GM1ImageHeaderList headers = new GM1ImageHeaderList(ref br, header.Image_Count);
            GM1ImageList images = new GM1ImageList(ref br, header.Image_Count, sizes, headers);

            Assert.Equal(GM1ImageDataType.Indexed_Graphics_With_Palette, header.Data_Type);
            Assert.Equal(GM1ImageSizeType.Medium_Default, header.SizeType);
            Assert.Equal(2559 * 3, palette.Colors[2559]);
            Assert.Equal(10, headers.Header_of_Image[1].Horizontal_Offset);
            Assert.Equal(GM1Diretion.West, headers.Header_of_Image[1].Image_Direction);
            Assert.Equal(new byte[] { 6, 7, 8 }, images.Images[1].Image);
            Assert.Equal(headers.Header_of_Image[1], images.Images[1].Image_Header);

            MemoryStream back = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(back);
            header.write(ref writer);
            palette.write(ref writer);
            offsets.write(ref writer);
            sizes.write(ref writer);
            headers.write(ref writer);
            images.write(ref writer);
            Assert.Equal(file, back.ToArray());

            // Offsets and sizes worked out from the images alone must equal the ones read from the
            // stream.
            Assert.Equal(offsets.Offset_Of_Image, new GM1ImageOffsetList(images).Offset_Of_Image);
            Assert.Equal(sizes.Size_Of_Image, new GM1ImageSizeList(images).Size_Of_Image);
            // A palette built from only 256 entries is refused.
            Assert.Throws<Exception>(() => new GM1Palette(new ushort[256]));
        }

        [Fact]
        public void PaletteGivesEachOfItsTenPalettesAndFindsEachColour()
        {
            GM1Palette palette = TgxTests.Palette();
            Color[] colors = palette.GetColors();

            // n runs 0 then 9, the first and the last palette.
            for (int n = 0; n < 10; n += 9)
            {
                Color[] entriesOfN = palette.getColorPalette(n).Entries;
                for (int i = 0; i < 256; i++)
                    Assert.Equal(colors[n * 256 + i].ToArgb(), entriesOfN[i].ToArgb());
            }
            for (int i = 0; i < 256; i++)
                Assert.Equal(i, palette.GetColorIndex(colors[i]));

            palette.SetColors(new[] { Color.FromArgb(255, 0, 0), Color.FromArgb(0, 0, 255), Color.FromArgb(123, 45, 200) });
            // Each channel is kept in 5 bits: pure red gives 0x7C00, and reading it back gives
            // 248, the 5-bit maximum 31 times 8.
            Assert.Equal(new ushort[] { 0x7C00, 0x001F, 0x3CB8 }, palette.Colors);
            Assert.Equal(Color.FromArgb(248, 0, 0).ToArgb(), palette.GetColors()[0].ToArgb());
        }
    }
}
