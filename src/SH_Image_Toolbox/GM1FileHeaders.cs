/*
 * Reads and writes the fixed-layout leading blocks of a GM1 file: an 88-byte header of 22
 * little-endian Int32 values, a 5120-byte palette of 2560 packed 16-bit colors, and 16-byte
 * per-image headers. It also converts between System.Drawing colors and the packed 5-5-5 form.
 * Each struct's reading constructor advances the BinaryReader field by field, so the stream
 * position afterwards is where the next block's read starts. Each matching write method must emit
 * the same fields in the same order; for image headers that method is GM1ImageHeaderList.write.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;

namespace SH_Image_Toolbox {
    /// <summary>
    /// These values are read back by a plain cast, so a file value outside the listed members still
    /// loads and round-trips unchanged.
    /// </summary>
    public enum GM1ImageDataType { Terrain_Tiles = 11, Indexed_Graphics_With_Palette = 1, Layers = 8}
    public enum GM1ImageSizeType { Small_Default = 513, Medium_Default = 1030, Large_Default = 1808, Undefinded = 0 }
    public enum GM1Diretion { North = 0, East=1, West = 2, South = 3, None = 4 }


    /// <summary>
    /// Reprents the Header of the GM1 file
    /// </summary>
    public struct GM1FileHeader {
        /// <summary>
        /// Twenty-two Int32 fields, 88 bytes in all; declaration order is the on-disk order shared
        /// by the reading constructor and write.
        /// </summary>
        public Int32 Unknown1;
        public Int32 Unknown2;
        public Int32 Unknown3;
        public Int32 Image_Count;
        public Int32 Unknown4;
        public GM1ImageDataType Data_Type;
        public Int32 Unknown5;
        public Int32 Unknown6;
        public GM1ImageSizeType SizeType;
        public Int32 Unknown7;
        public Int32 Unknown8;
        public Int32 Unknown9;
        public Int32 Unknown10;
        public Int32 Unknown11;
        public Int32 Unknown12;
        public Int32 Unknown13;
        public Int32 Unknown14;
        public Int32 Unknown15;
        public Int32 Unknown16;
        public Int32 Unknown17;
        public Int32 Data_Size;
        public Int32 Unknown18;

        /// <summary>
        /// Builds a header for a new file: every Unknown field is -1 and SizeType is Undefinded
        /// (0), so only ImageCount, DataType and DataSize carry real values.
        /// </summary>
        public GM1FileHeader(int ImageCount,GM1ImageDataType DataType,int DataSize) {
            Unknown1 = -1;
            Unknown2 = -1;
            Unknown3 = -1;
            Image_Count = ImageCount;
            Unknown4 = -1;
            Data_Type = DataType;
            Unknown5 = -1;
            Unknown6 = -1;
            SizeType = GM1ImageSizeType.Undefinded;
            Unknown7 = -1;
            Unknown8 = -1;
            Unknown9 = -1;
            Unknown10 = -1;
            Unknown11 = -1;
            Unknown12 = -1;
            Unknown13 = -1;
            Unknown14 = -1;
            Unknown15 = -1;
            Unknown16 = -1;
            Unknown17 = -1;
            Data_Size = DataSize;
            Unknown18 = -1;
        }

        /// <summary>
        /// Consumes exactly 88 bytes; if fewer remain, ReadInt32 throws EndOfStreamException and no
        /// header is produced.
        /// </summary>
        public GM1FileHeader(ref BinaryReader br) {
            this.Unknown1 = br.ReadInt32();
            this.Unknown2 = br.ReadInt32(); ;
            this.Unknown3 = br.ReadInt32(); ;
            this.Image_Count = br.ReadInt32(); ;
            this.Unknown4 = br.ReadInt32(); ;
            this.Data_Type = (GM1ImageDataType)br.ReadInt32(); ;
            this.Unknown5 = br.ReadInt32(); ;
            this.Unknown6 = br.ReadInt32(); ;
            this.SizeType = (GM1ImageSizeType)br.ReadInt32(); ;
            this.Unknown7 = br.ReadInt32(); ;
            this.Unknown8 = br.ReadInt32(); ;
            this.Unknown9 = br.ReadInt32(); ;
            this.Unknown10 = br.ReadInt32(); ;
            this.Unknown11 = br.ReadInt32(); ;
            this.Unknown12 = br.ReadInt32(); ;
            this.Unknown13 = br.ReadInt32(); ;
            this.Unknown14 = br.ReadInt32(); ;
            this.Unknown15 = br.ReadInt32(); ;
            this.Unknown16 = br.ReadInt32(); ;
            this.Unknown17 = br.ReadInt32(); ;
            this.Data_Size = br.ReadInt32(); ;
            this.Unknown18 = br.ReadInt32(); ;
        }

        /// <summary>
        /// Field order here must match the reading constructor, so a loaded header written back
        /// gives identical bytes.
        /// </summary>
        internal void write(ref BinaryWriter bw) {
            bw.Write(this.Unknown1);
            bw.Write(this.Unknown2);
            bw.Write(this.Unknown3);
            bw.Write(this.Image_Count);
            bw.Write(this.Unknown4);
            bw.Write((Int32)this.Data_Type);
            bw.Write(this.Unknown5);
            bw.Write(this.Unknown6);
            bw.Write((Int32)this.SizeType);
            bw.Write(this.Unknown7);
            bw.Write(this.Unknown8);
            bw.Write(this.Unknown9);
            bw.Write(this.Unknown10);
            bw.Write(this.Unknown11);
            bw.Write(this.Unknown12);
            bw.Write(this.Unknown13);
            bw.Write(this.Unknown14);
            bw.Write(this.Unknown15);
            bw.Write(this.Unknown16);
            bw.Write(this.Unknown17);
            bw.Write(this.Data_Size);
            bw.Write(this.Unknown18);
        }

    }

    /// <summary>
    /// Holds the palette block as raw packed 16-bit colors, 2 bytes per entry on disk.
    /// </summary>
    public struct GM1Palette {
        /// <summary>
        /// Array of colors in palette
        /// Warning by default set to 2,560 made up of ten palettes each of 256 colors
        /// Always ensure length is correct when initilizing from another array
        /// </summary>
        public UInt16[] Colors;

        public GM1Palette(UInt16[] ColorArray) {
            // Only a 2560-entry array is accepted, and the array itself is kept, not copied, so
            // later changes by the caller show through Colors.
            if (ColorArray.Length != 2560) {
                throw new Exception("Supplied Color array is of wrong length.");
            } else {
                this.Colors = ColorArray;
            }
        }

        /// <summary>
        /// Loads Palette From file
        /// </summary>
        /// <param name="br"></param>
        public GM1Palette(ref BinaryReader br) {
            this.Colors = new UInt16[2560];
            int i = 0;
            while (i < 2560) {
                this.Colors[i] = br.ReadUInt16();
                i++;
            }

        }

        internal void write(ref BinaryWriter bw) {
            // Writes however many entries Colors holds, which is 2560 unless SetColors replaced
            // the array with one of another length.
            foreach (UInt16 c in this.Colors) {
                bw.Write(c);
            }

        }

        internal byte GetColorIndex(Color c) {
            // Searches the whole Colors array, across every 256-entry block, for the value
            // Global.ColortoTGXColor gives, and returns the first match's position cast to byte.
            return (byte)(Array.IndexOf(this.Colors, Global.ColortoTGXColor(c)));
        }

        /// <summary>
        /// Loads colors from an array of Color.
        /// </summary>
        /// <param name="colors"></param>
        public void SetColors(Color[] colors) {
            // Unlike the array constructor, this makes no length check, and it converts with this
            // struct's rounding ColortoTGXColor rather than Global's truncating one.
            this.Colors = new UInt16[colors.Length];
            for (int i = 0; i < colors.Length; i++) {
                this.Colors[i] = ColortoTGXColor(colors[i]);
            }
        }

        /// <summary>
        /// Returns the colors stored in the palette as an array of colors
        /// </summary>
        /// <returns></returns>
        public Color[] GetColors() {
            // Each entry is expanded by Global.TGXColorByteToColor, so channels come back as
            // multiples of 8 (31 becomes 248).
            Color[] fetchedColors = new Color[this.Colors.Length];
            for (int i = 0; i < fetchedColors.Length; i++) {
                fetchedColors[i] = this.TGXColorByteToColor(this.Colors[i]);
            }
            return fetchedColors;
        }

        public UInt16 ColortoTGXColor(Color color) {
            Byte r, g, b;
            // Scales each channel from 0-255 to 0-31 with Convert.ToByte rounding to nearest:
            // R=128 gives 15.56, rounded to 16. Global.ColortoTGXColor truncates instead, so a
            // channel of 7 maps to 1 here but to 0 there.
            r = Convert.ToByte(Convert.ToDouble(color.R) / 255.0 * 31.0);
            g = Convert.ToByte(Convert.ToDouble(color.G) / 255.0 * 31.0);
            b = Convert.ToByte(Convert.ToDouble(color.B) / 255.0 * 31.0);

            UInt16 returnValue = 0;
            // Red goes in bits 10-14, green in bits 5-9 and blue in bits 0-4, with bit 15 left
            // zero; (255,128,0) gives 31<<10 + 16<<5 = 32256.
            returnValue += (UInt16)(r << 10);
            returnValue += (UInt16)(g << 5);
            returnValue += (UInt16)b;
            return returnValue;
        }

        public Color TGXColorByteToColor(UInt16 bc) {
            return Global.TGXColorByteToColor(bc);
        }

        private String BitsToString(Byte[] buffer)
        {
            String returnValue = "";
            foreach (Byte b in buffer)
            {
                returnValue += b.ToString();
            }
            return returnValue;
        }

        private byte BitsToByte(string s)
        {
            // Parses s as base-2 text, splits the result into eight bits with ByteToBinary, then
            // sums them with the Byte[] overload, so the result equals Convert.ToByte(s, 2).
            return BitsToByte(ByteToBinary(Convert.ToByte(s, 2)));
        }

        private Byte[] ByteToBinary(Byte b)
        {
            // Produces eight binary digits with the most significant bit first, so 5 becomes
            // 00000101 and returnValue[7] holds the lowest bit.
            char[] buffer = Convert.ToString(b, 2).PadLeft(8,'0').ToCharArray();
            Byte[] returnValue = new Byte[8]; 
            returnValue[0] = Convert.ToByte(buffer[0].ToString());
            returnValue[1] = Convert.ToByte(buffer[1].ToString());
            returnValue[2] = Convert.ToByte(buffer[2].ToString());
            returnValue[3] = Convert.ToByte(buffer[3].ToString());
            returnValue[4] = Convert.ToByte(buffer[4].ToString());
            returnValue[5] = Convert.ToByte(buffer[5].ToString());
            returnValue[6] = Convert.ToByte(buffer[6].ToString());
            returnValue[7] = Convert.ToByte(buffer[7].ToString());
            return returnValue;
        }

        private Byte BitsToByte(Byte[] buffer)
        {
            return (Byte)((buffer[0] * 128) + (buffer[1] * 64) + (buffer[2] * 32) + (buffer[3] * 16) + (buffer[4] * 8) + (buffer[5] * 4) + (buffer[6] * 2) + buffer[7]);
        }

        internal ColorPalette getColorPalette(int index) {
            // ColorPalette has no public constructor, so one is taken from a throwaway 8bpp
            // bitmap, giving 256 entries to overwrite; the palette object outlives the disposed
            // bitmap.
            Bitmap sampleBitmap = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            ColorPalette cp = sampleBitmap.Palette;
            sampleBitmap.Dispose();
            for (int i = 0; i < 256; i++) {
                // The index picks a 256-entry block: index 2 reads Colors[512..767], and with 2560
                // colors the valid indexes run from 0 to 9.
                cp.Entries[i] = TGXColorByteToColor(this.Colors[(index * 256) + i]);
            }
            return cp;
        }

    }

    /// <summary>
    /// Represents the headers of each image
    /// </summary>
    public struct GM1ImageHeader {
        /// <summary>
        /// Sixteen bytes on disk: four UInt16, two bytes, a UInt16 and four bytes, read in
        /// declaration order and written in the same order by GM1ImageHeaderList.write.
        /// </summary>
        public UInt16 Image_Width;					//Num pixels wide
        public UInt16 Image_Height;					//Num pixels tall
        public UInt16 Horizontal_Offset;			//Inset from left
        public UInt16 Veritical_Offset;			// Inset from top
        public Byte Part;							//Image X of N
        public Byte Parts;
        public UInt16 Image_Base_Height;			//Y value for sprite to rest on (locating sprite)
        public GM1Diretion Image_Direction;				//Direction
        public Byte Horizontal_Start_Offset;		//ExtraOff, only if Parts > 1
        public Byte Width_In_Game;					//Only for perforations
        public Byte Performance_ID;				//uses existing variable (TRNSTRIP)

        /// <summary>
        /// While reading/loading as file
        /// </summary>
        /// <param name="br"></param>
        public GM1ImageHeader(ref BinaryReader br) {
            this.Image_Width = br.ReadUInt16();
            this.Image_Height = br.ReadUInt16();
            this.Horizontal_Offset = br.ReadUInt16();
            this.Veritical_Offset = br.ReadUInt16();
            this.Part = br.ReadByte();
            this.Parts = br.ReadByte();
            this.Image_Base_Height = br.ReadUInt16();
            this.Image_Direction = (GM1Diretion)br.ReadByte();
            this.Horizontal_Start_Offset = br.ReadByte();
            this.Width_In_Game = br.ReadByte();
            this.Performance_ID = br.ReadByte();
        }

        /// <summary>
        /// While Creating 
        /// </summary>
        /// <param name="ImageWidth"></param>
        /// <param name="ImageHeight"></param>
        public GM1ImageHeader(UInt16 ImageWidth, UInt16 ImageHeight) {
            // Only the size is taken from the caller; every other field is zero and Direction is
            // None.
            this.Image_Width = ImageWidth;
            this.Image_Height = ImageHeight;
            this.Horizontal_Offset = 0;
            this.Veritical_Offset = 0;
            this.Part = 0;
            this.Parts = 0;
            this.Image_Base_Height = 0;
            this.Image_Direction = GM1Diretion.None;
            this.Horizontal_Start_Offset = 0;
            this.Width_In_Game = 0;
            this.Performance_ID = 0;
        }

    }
}
