/*
 * Writes a two-frame GIF with the gif types and opens it with System.Drawing, checking the frame
 * count and that each pixel shows the colour-table entry its index names. It also runs the old
 * writer's getBitmap on a hand-coded frame under a time limit.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace SH_Image_Toolbox.Tests
{
    public class GifTests
    {
        static Color[] Colors()
        {
            Color[] colors = new Color[256];
            for (int i = 0; i < 256; i++)
                colors[i] = Color.FromArgb(i, (i * 7) & 255, 255 - i);
            return colors;
        }

        [Fact]
        public void TwoFramesWrittenAsACallerDoesOpenWithThePalettesColours()
        {
            Color[] colors = Colors();
            ushort w = 80, h = 70;
            byte[] first = new byte[w * h];
            byte[] second = new byte[w * h];
            uint seed = 1;
            for (int i = 0; i < first.Length; i++)
            {
                // The first frame gets pseudo-random indices over the whole byte range, the second
                // long runs: 5600 pixels in runs of 100 give indices 0 to 55.
                seed = seed * 1103515245 + 12345;
                first[i] = (byte)(seed >> 16);
                second[i] = (byte)(i / 100);
            }
            gifHeader header = new gifHeader("89a", w, h, true, 7, false, 7, 0, 0, new gifColorTable(colors));
            // Starts with no frames; addFrame appends both in order.
            gifBlockCollection blocks = new gifBlockCollection(new gifGrapicControlExtention(gifDisposalMethod.Do_Not_Dispose, false, false, 10, 0), new gifFrameData[0]);
            blocks.addFrame(new gifFrameData(0, 0, w, h, false, false, false, 0, first));
            blocks.addFrame(new gifFrameData(0, 0, w, h, false, false, false, 0, second));
            MemoryStream file = new MemoryStream();
            new gif(header, blocks).Write(file);

            Bitmap opened = new Bitmap(new MemoryStream(file.ToArray()));
            FrameDimension frameDimension = new FrameDimension(opened.FrameDimensionsList[0]);
            Assert.Equal(2, opened.GetFrameCount(frameDimension));
            byte[][] frames = { first, second };
            for (int f = 0; f < 2; f++)
            {
                opened.SelectActiveFrame(frameDimension, f);
                for (int i = 0; i < frames[f].Length; i++)
                    Assert.Equal(colors[frames[f][i]].ToArgb(), opened.GetPixel(i % w, i / w).ToArgb());
            }
        }

        [Fact]
        public void OldGifWriterGivesABitmapOfItsFrameInItsPalette()
        {
            gifOld old = new gifOld();
            old.ImageSize = new Size(2, 2);
            old.Color_Palette = Colors();
            // the LZW codes of the indices 1, 2, 3, 4 in 9 bits: clear (256), 1, 2, 3, 4, end (257)
            old.Frames = new[] { new gifFrame(new byte[] { 0x00, 0x03, 0x08, 0x18, 0x40, 0x20, 0x20 }) };

            // Running on a task with a 10-second wait makes a getBitmap that never returns fail
            // the test instead of hanging it.
            Task<Bitmap> opening = Task.Run(() => old.getBitmap());
            Assert.True(opening.Wait(10000), "getBitmap did not return");
            Assert.Equal(new Size(2, 2), opening.Result.Size);
            for (int i = 0; i < 4; i++)
                Assert.Equal(old.Color_Palette[i + 1].ToArgb(), opening.Result.GetPixel(i % 2, i / 2).ToArgb());
        }
    }
}
