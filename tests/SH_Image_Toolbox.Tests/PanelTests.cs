/*
 * Checks how ImageArrayPanel composes GM1 images. Parts and a terrain tile are placed at their
 * offsets relative to the smallest left and top offset, and a tile facing west moves 14 pixels
 * left. The selection event fires only on a change unless forced. Indexed frames decoded through
 * TGXFile are composed while the panel stays disabled, with two progress reports for two frames,
 * and ChangeColorPalette recolours them from another palette.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SH_Image_Toolbox.Tests
{
    public class PanelTests
    {
        /// <summary>
        /// The default transparent colour in Settings; transparent areas come out in this colour.
        /// </summary>
        static readonly Color Magenta = Color.FromArgb(255, 0, 255);
        static readonly Color Red = Color.FromArgb(200, 0, 0);
        static readonly Color Green = Color.FromArgb(0, 200, 0);
        static readonly Color Blue = Color.FromArgb(0, 0, 200);

        // a 16-bit bitmap of w x h in one colour, magenta in its first columns
        static bitmap Part(int w, int h, Color c, int magentaColumns)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    bw.Write(Global.ColortoTGXColor(x < magentaColumns ? Magenta : c));
            return new bitmap(w, h, 16, ms.ToArray(), true);
        }

        static GM1ImageHeader Header(ushort w, ushort h, ushort left, ushort top)
        {
            GM1ImageHeader header = new GM1ImageHeader(w, h);
            header.Horizontal_Offset = left;
            header.Veritical_Offset = top;
            return header;
        }

        static bitmapWithHeader[] Images(GM1Diretion tileDirection, ushort tileLeft)
        {
            byte[] tileBytes = new byte[512];
            for (int i = 0; i < 256; i++)
                BitConverter.GetBytes(Global.ColortoTGXColor(Blue)).CopyTo(tileBytes, i * 2);
            GM1ImageHeader tileHeader = Header(30, 16, tileLeft, 12);
            tileHeader.Image_Direction = tileDirection;
            // Parts 0 and 1 have file indices 10 and 11 and the tile 12; the tile goes through the
            // constructor that takes the header first.
            return new[] {
                new bitmapWithHeader(Part(10, 8, Red, 3), Header(10, 8, 20, 4), 10),
                new bitmapWithHeader(Part(10, 8, Green, 4), Header(10, 8, 26, 6), 11),
                new bitmapWithHeader(tileHeader, new GM1ImageTile(tileBytes).GetBitmap(), 12) };
        }

        static void AssertPixel(Color expected, Bitmap bm, int x, int y)
        {
            // The panel holds 16-bit colours, so the expected colour is downgraded the same way.
            Assert.Equal(Global.DownGradeTo16BitColor(expected).ToArgb(), bm.GetPixel(x, y).ToArgb());
        }

        [Fact]
        public void PartsAndTileAreComposedAtTheirPlacesInAFlowPanel()
        {
            ImageArrayPanel panel = new ImageArrayPanel();
            panel.SetImages(Images(GM1Diretion.None, 16));

            // composed from (16, 4): part 0 at (4, 0), part 1 at (10, 2), the tile at (0, 8)
            Assert.Equal(new Size(30, 24), panel.bmp.Size);
            // Width 30 is the tile's right edge and height 24 is its 8 plus 16 rows, the farthest
            // of the three images.
            Assert.Equal(new Size(30, 24), panel.Size);
            // Part 0 starts at x 4 and its first three columns are magenta, so x 5 is magenta and
            // x 8 red.
            AssertPixel(Magenta, panel.bmp, 5, 1);
            AssertPixel(Red, panel.bmp, 8, 1);
            AssertPixel(Red, panel.bmp, 11, 3);
            AssertPixel(Green, panel.bmp, 17, 4);
            // The tile's row 7, at y 15, spans all 30 columns, while its row 0, at y 8, covers
            // only x 14 and 15, leaving x 13 magenta.
            AssertPixel(Blue, panel.bmp, 0, 15);
            AssertPixel(Blue, panel.bmp, 29, 15);
            AssertPixel(Blue, panel.bmp, 14, 8);
            AssertPixel(Magenta, panel.bmp, 13, 8);
            Assert.Equal(new Rectangle(4, 0, 10, 8), panel.Bounds_Main[0]);
            Assert.Equal(new Rectangle(10, 0, 10, 10), panel.Bounds_Main[1]);
            Assert.Equal(new Rectangle(0, 8, 30, 16), panel.Bounds_Tile[2]);

            int raised = 0;
            panel.PartSelectedChanged += delegate { raised++; };
            // Selecting part 1 twice raises the event once; passing true raises it again for the
            // same part.
            panel.setSelectedPart(1);
            panel.setSelectedPart(1);
            Assert.Equal(1, raised);
            // The selected file index is part 1's, 11.
            Assert.Equal(11, panel.SelectedFileIndex);
            panel.setSelectedPart(1, true);
            Assert.Equal(2, raised);

            using (Form form = new frm_Main())
            {
                OverridenFlowPanel flow = new OverridenFlowPanel();
                flow.Size = new Size(100, 60);
                flow.Controls.Add(panel);
                form.Controls.Add(flow);
                form.Show();
                Application.DoEvents();
                Bitmap shown = new Bitmap(100, 60);
                flow.DrawToBitmap(shown, new Rectangle(0, 0, 100, 60));
                // The flow panel is larger than the 30 by 24 image panel, so its far corner shows
                // white.
                Assert.Equal(Color.White.ToArgb(), shown.GetPixel(99, 59).ToArgb());
                panel.DrawToBitmap(shown, new Rectangle(0, 0, 30, 24));
                AssertPixel(Green, shown, 17, 4);
            }
        }

        [Fact]
        public void TileFacingWestIsDrawnFourteenPixelsFurtherLeft()
        {
            ImageArrayPanel panel = new ImageArrayPanel();
            panel.SetImages(Images(GM1Diretion.West, 30));

            // composed from (20, 4): the tile's left edge at 30 - 14 - 20
            Assert.Equal(new Rectangle(-4, 8, 30, 16), panel.Bounds_Tile[2]);
            // The tile's widest row spans x -4 to 25, so x 0 and 25 are blue and x 26 is magenta.
            AssertPixel(Blue, panel.bmp, 0, 15);
            AssertPixel(Blue, panel.bmp, 25, 15);
            AssertPixel(Magenta, panel.bmp, 26, 15);
        }

        [Fact]
        public void IndexedFramesAreShownInTheirPaletteOnAWorkerThreadAndRecoloured()
        {
            GM1Palette palette = TgxTests.Palette();
            Color[] colors = palette.GetColors();
            Color transparent = Color.FromArgb(1, 2, 3);

            // two 4 x 3 frames decoded as the tool decodes them; pixel (0, 0) of each is transparent (index 0)
            gifFrameData[] frames = new gifFrameData[2];
            TGXFile tgx = new TGXFile();
            for (int f = 0; f < 2; f++)
            {
                Bitmap picture = new Bitmap(4, 3);
                for (int i = 0; i < 12; i++)
                    picture.SetPixel(i % 4, i / 4, i == 0 ? transparent : colors[256 + f * 20 + i]);
                MemoryStream ms = new MemoryStream();
                tgx.EncodeIndexed(ref ms, picture, palette, transparent);
                ms.Position = 0;
                tgx.DecodeIndexed(ref ms, (int)ms.Length, picture.Size, palette, out frames[f]);
            }

            using (Form form = new frm_Main())
            {
                ImageArrayPanel panel = new ImageArrayPanel();
                panel.Palette = palette;
                form.Controls.Add(panel);
                form.Show();
                int progress = 0;
                panel.UpdateProgress += delegate(int val, int max, string text) { progress++; };
                // Frame 1 sits 6 pixels right, so the composed width is 6 + 4 = 10.
                panel.SetImages(frames, new[] { Header(4, 3, 0, 0), Header(4, 3, 6, 0) }, 1);
                // Waits at most about five seconds, handling window messages between checks, for
                // the panel to be enabled again.
                for (int wait = 0; wait < 500 && !panel.Enabled; wait++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }

                Assert.True(panel.Enabled);
                Assert.Equal(2, progress);
                Assert.Equal(new Size(10, 3), panel.bmp.Size);
                // Pixel (1, 1) is index 5 of frame 0; (9, 2) is column 3, row 2 of frame 1, index
                // 11; (6, 0) is frame 1's transparent first pixel.
                AssertPixel(colors[256 + 5], panel.bmp, 1, 1);
                AssertPixel(colors[256 + 20 + 11], panel.bmp, 9, 2);
                AssertPixel(Magenta, panel.bmp, 6, 0);

                panel.isAnimation = true;
                panel.ChangeColorPalette(3);
                // After switching to palette 3, the same indices read from entries 768 on,
                // compared without downgrading.
                Assert.Equal(colors[768 + 5].ToArgb(), panel.bmp.GetPixel(1, 1).ToArgb());
                Assert.Equal(colors[768 + 20 + 11].ToArgb(), panel.bmp.GetPixel(9, 2).ToArgb());
                AssertPixel(Magenta, panel.bmp, 6, 0);
            }
        }
    }
}
