/*
 * Round-trip tests for TGXFile. The 16-bit tests encode a small picture with magenta runs, with
 * and without an 8-byte size header. They walk the encoded stream token by token to count token
 * types, then decode it and compare each pixel against the source reduced to 16-bit colour. The
 * indexed tests draw pictures from the second palette of a generated palette set and encode them
 * with EncodeIndexed. They check that decoding returns the same index array and the palette's
 * colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace SH_Image_Toolbox.Tests
{
    public class TgxTests
    {
        /// <summary>
        /// Magenta marks the pixels the 16-bit tests expect Encode to write as transparent tokens.
        /// </summary>
        static readonly Color Magenta = Color.FromArgb(255, 0, 255);

        // 45 x 4: magenta runs at the start, in the middle (longer than one token) and at the end of rows
        static Bitmap Picture()
        {
            Bitmap bm = new Bitmap(45, 4);
            Color[] colors = { Color.FromArgb(200, 40, 10), Color.FromArgb(10, 180, 90), Color.FromArgb(30, 60, 250) };
            for (int y = 0; y < bm.Height; y++)
                for (int x = 0; x < bm.Width; x++)
                {
                    // Row 1 has 36 transparent pixels (x 5 to 40), row 2 has 3 and row 3 has 4.
                    // The first test expects four transparent tokens in total, so the 36-pixel run
                    // has to be split in two.
                    bool transparent = (y == 1 && x >= 5 && x < 41) || (y == 2 && x < 3) || (y == 3 && x > 40);
                    // Pixels come in pairs of the same colour, e.g. x 6 and 7 on y 1 both give (3
                    // + 1) % 3 = 1, which is green. The first test expects these pairs to produce
                    // no repeating-pixel token.
                    bm.SetPixel(x, y, transparent ? Magenta : colors[(x / 2 + y) % 3]);
                }
            return bm;
        }

        // ten palettes of distinct 15-bit colours, 0x25B9 among them
        internal static GM1Palette Palette()
        {
            ushort[] entries = new ushort[2560];
            for (int i = 0; i < entries.Length; i++)
                entries[i] = (ushort)((i * 37 + 0x25B9) & 0x7FFF);
            return new GM1Palette(entries);
        }

        // the tokens of a TGX stream: type of each, with the bytes one pixel takes
        static List<TGXTokenType> Tokens(byte[] stream, int start, int pixelBytes)
        {
            TGXFile tgx = new TGXFile();
            List<TGXTokenType> tokens = new List<TGXTokenType>();
            for (int i = start; i < stream.Length; )
            {
                // Only the header byte is read here. A pixel stream carries StreamLength + 1
                // pixels, so StreamLength 3 in 16-bit data skips 8 bytes. A repeat carries one
                // pixel, and transparent and newline tokens carry none.
                TGXTokenInfo t = tgx.GetPixelHeader(stream[i++]);
                tokens.Add(t.TypeofStream);
                if (t.TypeofStream == TGXTokenType.PixelStream) i += (t.StreamLength + 1) * pixelBytes;
                if (t.TypeofStream == TGXTokenType.RepeatingPixel) i += pixelBytes;
            }
            return tokens;
        }

        static void AssertSamePicture(Bitmap expected, bitmap decoded)
        {
            bool isNull;
            Bitmap bm = decoded.GetBitmap(out isNull);
            Assert.False(isNull);
            Assert.Equal(expected.Size, bm.Size);
            for (int y = 0; y < bm.Height; y++)
                for (int x = 0; x < bm.Width; x++)
                    Assert.Equal(Global.DownGradeTo16BitColor(expected.GetPixel(x, y)).ToArgb(), bm.GetPixel(x, y).ToArgb());
        }

        [Fact]
        public void SixteenBitPictureEncodesWithTransparentRunsAndDecodesToTheSamePicture()
        {
            Bitmap picture = Picture();
            MemoryStream ms = new MemoryStream();
            new TGXFile().Encode(ref ms, picture, true);
            byte[] encoded = ms.ToArray();
            // The header holds width 45 and height 4 as little-endian 32-bit integers.
            Assert.Equal(new byte[] { 45, 0, 0, 0, 4, 0, 0, 0 }, new ArraySegment<byte>(encoded, 0, 8));

            // Token walking starts after the 8 header bytes, with 2 bytes per pixel.
            List<TGXTokenType> tokens = Tokens(encoded, 8, 2);
            Assert.Equal(4, tokens.FindAll(t => t == TGXTokenType.NewLineToken).Count);
            Assert.Equal(TGXTokenType.NewLineToken, tokens[tokens.Count - 1]);
            Assert.Equal(4, tokens.FindAll(t => t == TGXTokenType.TransparentString).Count);
            Assert.DoesNotContain(TGXTokenType.RepeatingPixel, tokens);

            MemoryStream read = new MemoryStream(encoded);
            // Size.Empty is passed because the header supplies the size.
            AssertSamePicture(picture, new TGXFile().Decode(ref read, encoded.Length, true, Size.Empty));
        }

        [Fact]
        public void StreamWithoutHeaderDecodesWithTheSizeGivenAndSavesAsAFile()
        {
            Bitmap picture = Picture();
            MemoryStream ms = new MemoryStream();
            TGXFile tgx = new TGXFile();
            tgx.Encode(ref ms, picture, false);
            byte[] encoded = ms.ToArray();

            MemoryStream read = new MemoryStream(encoded);
            // Without a header, the caller has to pass the picture's size for decoding.
            AssertSamePicture(picture, tgx.Decode(ref read, encoded.Length, false, picture.Size));

            string file = Path.GetTempFileName();
            // The test expects the saved file to decode with the header flag set, so the file has
            // to hold the 45 x 4 size along with the data.
            tgx.SaveTGXfile(45, 4, encoded, file);
            MemoryStream fromFile = new MemoryStream(File.ReadAllBytes(file));
            File.Delete(file);
            AssertSamePicture(picture, tgx.Decode(ref fromFile, (int)fromFile.Length, true, Size.Empty));
        }

        [Fact]
        public void IndexedPictureGivesBackItsIndicesAndThePalettesColours()
        {
            GM1Palette palette = TgxTests.Palette();
            Color[] colors = palette.GetColors();
            Color transparent = Color.FromArgb(1, 2, 3);

            // row 0: a run of index 7, then single pixels; row 1: pixels, then transparent to its end
            byte[] indices = { 7, 7, 7, 7, 9, 12, 40, 200, 0, 0, 3,
                               5, 6, 255, 0, 0, 0, 0, 0, 0, 0, 0 };
            Bitmap picture = new Bitmap(11, 2);
            for (int i = 0; i < indices.Length; i++)
                picture.SetPixel(i % 11, i / 11, indices[i] == 0 ? transparent : colors[256 + indices[i]]);

            MemoryStream ms = new MemoryStream();
            TGXFile tgx = new TGXFile();
            tgx.EncodeIndexed(ref ms, picture, palette, transparent);
            byte[] encoded = ms.ToArray();
            List<TGXTokenType> tokens = Tokens(encoded, 0, 1);
            // The four leading 7s are expected to be encoded as one repeating-pixel token.
            Assert.Equal(TGXTokenType.RepeatingPixel, tokens[0]);
            // The trailing zeros of row 1 get no token of their own: the stream 5, 6, 255 is
            // expected to be followed directly by the newline.
            Assert.Equal(new[] { TGXTokenType.PixelStream, TGXTokenType.NewLineToken }, tokens.GetRange(tokens.Count - 2, 2).ToArray());

            gifFrameData frame;
            MemoryStream read = new MemoryStream(encoded);
            bitmap decoded = tgx.DecodeIndexed(ref read, encoded.Length, picture.Size, palette, out frame);
            Assert.Equal(indices, frame.Frame_Data);
            bool isNull;
            Bitmap bm = decoded.GetBitmap(out isNull);
            for (int i = 0; i < indices.Length; i++)
            {
                // Transparent pixels decode to the settings' transparent colour, not to the colour
                // passed to EncodeIndexed.
                Color expected = indices[i] == 0 ? Global.DownGradeTo16BitColor(Properties.Settings.Default.TranspaentColor) : Global.DownGradeTo16BitColor(colors[256 + indices[i]]);
                Assert.Equal(expected.ToArgb(), bm.GetPixel(i % 11, i / 11).ToArgb());
            }
        }

        [Fact]
        public void IndexedRowWithMoreThan255TransparentPixelsBeforeItsEndIsEncoded()
        {
            GM1Palette palette = TgxTests.Palette();
            Color transparent = Color.FromArgb(1, 2, 3);
            byte[] indices = new byte[300];
            // 299 transparent pixels come before a single index 5, a run longer than a byte count
            // can hold.
            indices[299] = 5;
            Bitmap picture = new Bitmap(300, 1);
            for (int x = 0; x < 300; x++)
                picture.SetPixel(x, 0, indices[x] == 0 ? transparent : palette.GetColors()[256 + indices[x]]);

            MemoryStream ms = new MemoryStream();
            Task encode = Task.Run(() => new TGXFile().EncodeIndexed(ref ms, picture, palette, transparent));
            // Encoding runs on a task with a ten-second limit, so an encode that never returns
            // fails the test instead of blocking the run.
            Assert.True(encode.Wait(10000), "EncodeIndexed did not finish");

            gifFrameData frame;
            MemoryStream read = new MemoryStream(ms.ToArray());
            new TGXFile().DecodeIndexed(ref read, (int)read.Length, picture.Size, palette, out frame);
            Assert.Equal(indices, frame.Frame_Data);
        }
    }
}
