/*
 * Builds GIF files in memory from structs that each write one part of the byte stream. gif writes
 * the header, then the block collection, then the 0x3B trailer byte. gifHeader writes the "GIF"
 * signature, the version, the logical screen size, a packed flag byte, two more bytes, and then
 * the global color table. gifBlockCollection writes one graphic control extension, then writes
 * each frame in array order. gifColorTable can be built from 16-bit color values converted through
 * Global.TGXColorByteToColor.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace SH_Image_Toolbox
{
    public struct gif
    {
        public gifHeader Header;
        public gifBlockCollection Block_Collection;

        public gif(gifHeader Gif_Header, gifBlockCollection BlockCollection)
        {
            this.Header = Gif_Header;
            this.Block_Collection = BlockCollection;
        }

        public void Write(ref MemoryStream ms)
        {
            Header.Write(ref ms);
            Block_Collection.Write(ref ms);
            // 0x3B is the GIF trailer byte that ends the data stream.
            ms.WriteByte(0x3B);
        }

        public void Write(Stream s)
        {
            MemoryStream ms = new MemoryStream();
            this.Write(ref ms);
            s.Write(ms.ToArray(), 0, (int)ms.Length);
            // The passed stream is closed after writing, so the caller cannot write to it
            // afterwards.
            s.Close();
        }
    }

    public struct gifHeader
    {
        /// <summary>
        /// Static and assigned only by the constructor, so Write needs at least one gifHeader to
        /// have been constructed first.
        /// </summary>
        static string gifID;
        public string gifVersionID;
        public UInt16 Logical_Screen_Width;
        public UInt16 Logical_Screen_Height;
        public bool has_Global_Color_Table;
        public byte Color_Resolution;
        public bool is_Global_Color_Table_Sorted;
        public byte Sive_of_Global_Color_Table;
        public byte Transparent_Color_Index;
        public byte Pixel_Aspect_Ratio;
        public gifColorTable Global_Color_Table;


        public gifHeader(string version, UInt16 LogicalScreenWidth, UInt16 LogicalScreenHeight, bool hasGlobalColorTable, byte ColorResolution, bool isGlobalColorTableSorted, byte SiveofGlobalColorTable, byte TransparentColorIndex, byte PixelAspectRatio, gifColorTable GlobalColorTable)
        {
            gifID = "GIF";
            this.gifVersionID = version;
            this.Logical_Screen_Width = LogicalScreenWidth;
            this.Logical_Screen_Height = LogicalScreenHeight;
            this.has_Global_Color_Table = hasGlobalColorTable;
            this.Color_Resolution = ColorResolution;
            this.is_Global_Color_Table_Sorted = isGlobalColorTableSorted;
            this.Sive_of_Global_Color_Table = SiveofGlobalColorTable;
            this.Transparent_Color_Index = TransparentColorIndex;
            this.Pixel_Aspect_Ratio = PixelAspectRatio;
            this.Global_Color_Table = GlobalColorTable;
        }

        public void Write(ref MemoryStream ms)
        {
            BinaryWriter bw = new BinaryWriter(ms);
            // The ASCII bytes go out raw, without BinaryWriter's length prefix; the GIF format
            // expects exactly three signature and three version characters.
            bw.Write(System.Text.Encoding.ASCII.GetBytes(gifID), 0, gifID.Length);
            bw.Write(System.Text.Encoding.ASCII.GetBytes(gifVersionID), 0, gifVersionID.Length);
            bw.Write(Logical_Screen_Width);
            bw.Write(Logical_Screen_Height);

            // This packs the GIF screen descriptor flags: bit 7 is the global table flag, bits 4–6
            // the color resolution, bit 3 the sort flag, and bits 0–2 the table size. For example,
            // true, 7, false, 7 gives 0x80 + 0x70 + 0 + 7 = 0xF7. Adding acts like OR only while
            // each value fits its bit range.
            byte part1 = (byte)(Convert.ToByte(has_Global_Color_Table) << 7);
            byte part2 = (byte)(Color_Resolution << 4);
            byte part3 = (byte)(Convert.ToByte(is_Global_Color_Table_Sorted) << 3);

            bw.Write((byte)(part1 + part2 + part3 + Sive_of_Global_Color_Table));
            // In the GIF logical screen descriptor this byte position holds the background color
            // index.
            bw.Write(Transparent_Color_Index);
            bw.Write(Pixel_Aspect_Ratio);

            // The global color table follows the descriptor directly; decoders read 2^(size + 1)
            // entries from it, e.g. size 7 means 256 colors.
            Global_Color_Table.Write(ref ms);
        }
    }

    /// <summary>
    /// Groups an array of frames with an array of GM1ImageHeader entries and a palette; nothing
    /// here checks that the arrays have the same length.
    /// </summary>
    public struct gifFrameDataWithHeader
    {
        public gifFrameData[] ImageFrame;
        public GM1ImageHeader[] ImageHeader;
        public ColorPalette Palette;

        public gifFrameDataWithHeader(gifFrameData[] Frames, GM1ImageHeader[] ImageHeaders, ColorPalette ColorSet)
        {
            ImageFrame = Frames;
            ImageHeader = ImageHeaders;
            Palette = ColorSet;
        }
    }

    public struct gifColorTable
    {
        Color[] Colors;
        public gifColorTable(Color[] _Colors)
        {
            this.Colors = _Colors;
        }

        public gifColorTable(ushort[] _Colors)
        {
            Colors = new Color[_Colors.Length];
            for (int i = 0; i < this.Colors.Length; i++)
            {
                // Each 16-bit value is converted to a Color by Global.TGXColorByteToColor.
                this.Colors[i] = TGXColorByteToColor(_Colors[i]);
            }
        }

        public Color TGXColorByteToColor(UInt16 bc)
        {
            return Global.TGXColorByteToColor(bc);
        }

        public void Write(ref MemoryStream ms)
        {
            for (int i = 0; i < Colors.Length; i++)
            {
                // Three bytes per color with no count or padding, so the table length is set only
                // by Colors.Length.
                ms.WriteByte(Colors[i].R);
                ms.WriteByte(Colors[i].G);
                ms.WriteByte(Colors[i].B);
            }
        }
    }

    public partial struct gifFrameData
    {
        /// <summary>
        /// 0x2C marks the start of a GIF image descriptor; the field is set only by the
        /// constructor.
        /// </summary>
        byte Image_Separator; // 0x2C;
        public UInt16 Image_Left_Position;
        public UInt16 Image_Top_Position;
        public UInt16 Image_Width;
        public UInt16 Image_Height;
        public bool Local_Color_Table_Flag;
        public bool Interlace_Flag;
        public bool Sort_Flag;
        public byte Size_of_Local_Color_Table;

        public byte[] Frame_Data;

        public gifFrameData(UInt16 ImageLeftPosition, UInt16 ImageTopPosition, UInt16 ImageWidth, UInt16 ImageHeight, bool LocalColorTableFlag, bool InterlaceFlag, bool SortFlag, byte SizeofLocalColorTable, byte[] FrameData)
        {
            this.Image_Separator = 0x2C;
            this.Image_Left_Position = ImageLeftPosition;
            this.Image_Top_Position = ImageTopPosition;
            this.Image_Width = ImageWidth;
            this.Image_Height = ImageHeight;
            this.Local_Color_Table_Flag = LocalColorTableFlag;
            this.Interlace_Flag = InterlaceFlag;
            this.Sort_Flag = SortFlag;
            this.Size_of_Local_Color_Table = SizeofLocalColorTable;
            this.Frame_Data = FrameData;
        }

        /// <summary>
        /// Returns the eight bits of b with the most significant first. For example, 5 becomes
        /// "00000101" and then {0,0,0,0,0,1,0,1}.
        /// </summary>
        byte[] ByteToBinary(byte b)
        {
            char[] buffer = Convert.ToString(b, 2).PadLeft(8, '0').ToCharArray();
            byte[] returnValue = new byte[8];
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

        byte BitsToByte(byte[] buffer)
        {
            // This reverses ByteToBinary by weighting entries 128 down to 1, so {0,0,0,0,0,1,0,1}
            // gives 5. It expects eight entries that are each 0 or 1.
            return (byte)(buffer[0] * 128 + buffer[1] * 64 + buffer[2] * 32 + buffer[3] * 16 + buffer[4] * 8 + buffer[5] * 4 + buffer[6] * 2 + buffer[7]);
        }
    }

    public struct gifBlockCollection
    {
        public gifGrapicControlExtention Grapic_Control_Extention;
        public gifFrameData[] Frame_Data_Collection;

        public gifBlockCollection(gifGrapicControlExtention GrapicControlExtention, gifFrameData[] FrameDataCollection)
        {
            this.Grapic_Control_Extention = GrapicControlExtention;
            this.Frame_Data_Collection = FrameDataCollection;
        }

        /// <summary>
        /// This reallocates the array with one more slot on every call, so Frame_Data_Collection
        /// must not be null. Because this is a struct, calling it on a copy changes only that copy.
        /// </summary>
        public void addFrame(gifFrameData Frame_data)
        {
            gifFrameData[] temp = new gifFrameData[this.Frame_Data_Collection.Length + 1];
            Array.Copy(Frame_Data_Collection, temp, Frame_Data_Collection.Length);
            temp[temp.Length - 1] = Frame_data;
            this.Frame_Data_Collection = temp;
        }

        public void Write(ref MemoryStream ms)
        {
            // Only one graphic control extension is written, before all frames; under GIF rules it
            // applies to the next image, i.e. the first frame.
            this.Grapic_Control_Extention.Write(ref ms);
            for (int Frame = 0; Frame < this.Frame_Data_Collection.Length; Frame++)
            {
                Frame_Data_Collection[Frame].Write(ref ms);
            }
        }
    }

    /// <summary>
    /// The numbers match the GIF disposal method codes 0–3.
    /// </summary>
    public enum gifDisposalMethod { Not_Specified = 0, Do_Not_Dispose = 1, Restore_To_Background = 2, Restore_To_Previous = 3 }

    public struct gifGrapicControlExtention
    {
        public byte Header_Byte; //0x21
        public byte Control_Label; //0xF9
        public byte Block_Size; // 4
        public byte Reserved_Area; //3bits 000
        public gifDisposalMethod Disposal_Method; //3bits
        public bool User_Input_Flag; //bool
        public bool has_Traspaent_Color; //bool
        public UInt16 Delay_Time; // 16bits
        public byte Transparent_Color_Index;
        public byte Block_Trailer; // 0

        public gifGrapicControlExtention(gifDisposalMethod DisposalMethod, bool UserInputFlag, bool hasTraspaentColor, UInt16 DelayTime, byte TransparentColorIndex)
        {
            this.Header_Byte = 0x21;
            this.Control_Label = 0xF9;
            this.Block_Size = 0x04;
            this.Reserved_Area = 0x00;
            this.Disposal_Method = DisposalMethod;
            this.User_Input_Flag = UserInputFlag;
            this.has_Traspaent_Color = hasTraspaentColor;
            this.Delay_Time = DelayTime;
            this.Transparent_Color_Index = TransparentColorIndex;
            this.Block_Trailer = 0x00;
        }

        public void Write(ref MemoryStream ms)
        {
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(Header_Byte);
            bw.Write(Control_Label);
            bw.Write(Block_Size);
            // This packs the GIF control flags: bits 2–4 hold the disposal method, bit 1 the user
            // input flag, and bit 0 the transparency flag. For example, Restore_To_Background (2),
            // false, true gives 8 + 0 + 1 = 0x09. Reserved_Area is not written, so bits 5–7 stay
            // zero.
            byte b1 = (byte)(Convert.ToByte(this.Disposal_Method) << 2);
            byte b2 = (byte)(Convert.ToByte(this.User_Input_Flag) << 1);
            byte b3 = Convert.ToByte(this.has_Traspaent_Color);

            bw.Write((byte)(b1 + b2 + b3));
            // BinaryWriter writes the delay little-endian, as GIF requires; the unit is hundredths
            // of a second.
            bw.Write(Delay_Time);

            bw.Write(this.Transparent_Color_Index);
            // The block terminator is written as a literal zero rather than from Block_Trailer.
            bw.Write((byte)0x00);
        }
    }
}
