/*
 * Reads and writes a color table as a flat byte layout: three bytes per color (red, green, blue),
 * then a one-byte transparent index, one byte held in unk1 and a 16-bit value held in unk2. The
 * byte-array constructor parses that layout, and the Write methods produce it, either into a
 * caller's stream or into a whole file.
 */
using System;
using System.Drawing;
using System.IO;

namespace SH_Image_Toolbox
{
    public struct AdobeColorTable
    {
        public Color[] colors;
        public byte TrasparentIndex;
        public byte unk1;
        public UInt16 unk2;

        public AdobeColorTable(Color[] palette, byte IndexOfTraperent)
        {
            colors = palette;
            this.TrasparentIndex = IndexOfTraperent;
            unk1 = 0x00;
            unk2 = 0xFFFF;
        }

        public AdobeColorTable(byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms);

            // The last four bytes are the trailer, so the color count is (length − 4) / 3. For
            // example, 772 bytes gives 256 colors.
            this.colors = new Color[(data.Length - 4) / 3];
            for (int c = 0; c < colors.Length; c++)
            {
                // Colors are built fully opaque because only red, green and blue are stored.
                colors[c] = Color.FromArgb(br.ReadByte(), br.ReadByte(), br.ReadByte());
            }
            this.TrasparentIndex = br.ReadByte();
            this.unk1 = br.ReadByte();
            this.unk2 = br.ReadUInt16();
        }

        internal void Write(ref MemoryStream ms)
        {
            BinaryWriter bw = new BinaryWriter(ms);

            foreach (Color c in colors)
            {
                bw.Write(c.R);
                bw.Write(c.G);
                bw.Write(c.B);
            }
            bw.Write(this.TrasparentIndex);
            bw.Write(this.unk1);
            bw.Write(this.unk2);
        }

        internal void Write(string filename)
        {
            MemoryStream ms = new MemoryStream();
            Write(ref ms);
            // ToArray copies the whole buffer whatever the stream position, so the file gets every
            // byte written above.
            File.WriteAllBytes(filename, ms.ToArray());
            ms.Close();
        }
    }
}
