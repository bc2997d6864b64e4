/*
 * Encodes one GIF frame. Write emits the image descriptor, then passes Frame_Data (one byte per
 * pixel) to Compress. It then splits the LZW output into length-prefixed sub-blocks. Compress
 * packs its variable-width codes into bytes, least significant bit first.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace SH_Image_Toolbox
{
    public partial struct gifFrameData
    {
        /// <summary>
        /// Writes the image descriptor and the frame's LZW compressed data
        /// </summary>
        public void Write(ref MemoryStream ms)
        {
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(Image_Separator);
            bw.Write(Image_Left_Position);
            bw.Write(Image_Top_Position);
            bw.Write(Image_Width);
            bw.Write(Image_Height);

            // The first five entries of the array are replaced by the three flags and two zeros,
            // and the rest keep the bits of Size_of_Local_Color_Table.
            byte[] bits = ByteToBinary(Size_of_Local_Color_Table);
            bits[0] = Convert.ToByte(Local_Color_Table_Flag);
            bits[1] = Convert.ToByte(Interlace_Flag);
            bits[2] = Convert.ToByte(Sort_Flag);
            bits[3] = 0;
            bits[4] = 0;
            bw.Write(BitsToByte(bits));

            bw.Write((byte)8); //LZW minimum code size
            byte[] compressed = Compress(Frame_Data);
            // Each sub-block holds at most 255 bytes, so 600 compressed bytes go out as blocks of
            // 255, 255 and 90, each after its length byte.
            for (int i = 0; i < compressed.Length; i += 255)
            {
                int length = Math.Min(255, compressed.Length - i);
                bw.Write((byte)length);
                bw.Write(compressed, i, length);
            }
            bw.Write((byte)0); //block terminator
        }

        /// <summary>
        /// GIF LZW of 8 bit pixels: clear code 256, end code 257, codes of 9 to 12 bits
        /// </summary>
        static byte[] Compress(byte[] pixels)
        {
            const int Clear_Code = 256;
            const int End_Code = 257;
            MemoryStream output = new MemoryStream();
            // Each key joins the current code, which is below 4096, with the next pixel as
            // prefix*256+pixel, so every string-plus-pixel maps to one code.
            Dictionary<int, int> table = new Dictionary<int, int>();
            int codeWidth = 9;
            int nextCode = End_Code + 1;
            int bitBuffer = 0;
            int bitCount = 0;

            Action<int> WriteCode = delegate(int code)
            {
                // Each code is added above the pending bits, so clear code 256 at width 9 writes
                // byte 0 and leaves bitCount at 1 with the buffer holding 1.
                bitBuffer |= code << bitCount;
                bitCount += codeWidth;
                while (bitCount >= 8)
                {
                    output.WriteByte((byte)bitBuffer);
                    bitBuffer >>= 8;
                    bitCount -= 8;
                }
            };

            WriteCode(Clear_Code);
            // Null or empty input yields only the clear and end codes.
            if (pixels != null && pixels.Length > 0)
            {
                int prefix = pixels[0];
                for (int i = 1; i < pixels.Length; i++)
                {
                    int key = (prefix << 8) | pixels[i];
                    int code;
                    if (table.TryGetValue(key, out code))
                    {
                        prefix = code;
                        continue;
                    }
                    WriteCode(prefix);
                    //the reader adds a code for each one it reads, one step behind this table
                    if (nextCode >= (1 << codeWidth) && codeWidth < 12)
                        codeWidth++;
                    if (nextCode < 4096)
                    {
                        table[key] = nextCode++;
                    }
                    else
                    {
                        // Once all 4096 codes exist, a clear code at width 12 tells the reader to
                        // reset, and both sides restart at code 258 and width 9.
                        WriteCode(Clear_Code);
                        table.Clear();
                        nextCode = End_Code + 1;
                        codeWidth = 9;
                    }
                    prefix = pixels[i];
                }
                WriteCode(prefix);
                // The reader adds an entry after this final code too, so the end code may need the
                // wider width.
                if (nextCode >= (1 << codeWidth) && codeWidth < 12)
                    codeWidth++;
            }
            WriteCode(End_Code);
            // Leftover bits go out in one last byte, padded with zero high bits.
            if (bitCount > 0)
                output.WriteByte((byte)bitBuffer);
            return output.ToArray();
        }
    }
}
