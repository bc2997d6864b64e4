/*
 * Encodes and decodes TGX run-length pixel data, either as 16-bit colours or as one-byte palette
 * indices. Each token starts with a byte whose top three bits give its kind (pixel stream,
 * transparent run, repeated pixel, new line) and whose low five bits hold the run length minus
 * one, so one token covers 1 to 32 pixels. Encoders scan each row with GetStreamInfo or
 * GetIndexedStreamInfo to pick the next token, write it through CreatePixelHeader and end rows
 * with 0x80; decoders parse bytes back with GetPixelHeader and expand the runs into a pixel
 * buffer.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;

namespace SH_Image_Toolbox
{
    public class TGXFile
    {
        Color Trasparent_Color;
        ushort Trasparent_Color_ushort;
         public TGXFile()
        {
            // Downgraded first so comparisons match colours that have been through 16-bit
            // encoding; fixed for the instance's lifetime.
            Trasparent_Color = Global.DownGradeTo16BitColor(Properties.Settings.Default.TranspaentColor);
            Trasparent_Color_ushort = Global.ColortoTGXColor(Trasparent_Color);
        }
        /// <summary>
        /// Writes the 16-bit token stream for bm; with Write_Header it first writes width, 0,
        /// height, 0 as four 16-bit values, the layout Decode reads back when told to read the
        /// size.
        /// </summary>
        public void Encode(ref MemoryStream WriteTo, Bitmap bm, bool Write_Header)
        {
            BinaryWriter StreamToTGX = new BinaryWriter(WriteTo);

            if(Write_Header)
            {
                StreamToTGX.Write(Convert.ToInt16(bm.Width));
                StreamToTGX.Write(Convert.ToInt16(0));
                StreamToTGX.Write(Convert.ToInt16(bm.Height));
                StreamToTGX.Write(Convert.ToInt16(0));
            }

            int xx = 0;
            int yy = 0;

            while (yy < bm.Height)
            {
                // Each token covers at most 32 pixels and never runs past the row end.
                TGXTokenInfo si = GetStreamInfo(bm, xx, yy);
                StreamToTGX.Write(CreatePixelHeader(si));

                if (si.TypeofStream == TGXTokenType.PixelStream)
                    for (byte k = 0; k < si.StreamLength; k++)
                    {
                        // Each pixel is written as two bytes in BitConverter's byte order.
                        StreamToTGX.Write(BitConverter.GetBytes(Global.ColortoTGXColor(bm.GetPixel(xx, yy)))[0]);
                        StreamToTGX.Write(BitConverter.GetBytes(Global.ColortoTGXColor(bm.GetPixel(xx, yy)))[1]);
                        xx++;
                    }

                //-----
                if (si.TypeofStream == TGXTokenType.RepeatingPixel)
                {                    
                        StreamToTGX.Write(BitConverter.GetBytes(Global.ColortoTGXColor(bm.GetPixel(xx, yy)))[0]);
                        StreamToTGX.Write(BitConverter.GetBytes(Global.ColortoTGXColor(bm.GetPixel(xx, yy)))[1]);
                        // One colour stands for the whole run, so xx jumps by its length.
                        xx += si.StreamLength;                    
                }

                //-----
                if (si.TypeofStream == TGXTokenType.TransparentString)
                {
                        // Transparent runs carry no pixel bytes.
                        xx += si.StreamLength;
                }

                // 0x80 is the new-line token (kind 4, length bits 0); every row, including the
                // last, is closed with it.
                if (xx >= bm.Width)
                {
                    xx = 0;
                    StreamToTGX.Write(Convert.ToByte("80", 16));
                    yy += 1;
                }
            }
        }
        /// <summary>
        /// Like Encode, but writes one palette-index byte per pixel from gM1Palette, takes the
        /// transparent colour as a parameter and writes no size header.
        /// </summary>
        public void EncodeIndexed(ref MemoryStream WriteTo, Bitmap bm, GM1Palette gM1Palette, Color Transparent_Color)
        {
            BinaryWriter StreamToTGX = new BinaryWriter(WriteTo);


            int xx = 0;
            int yy = 0;

            while (yy < bm.Height)
            {
                // May return a new-line token when the rest of the row is transparent, which
                // replaces a trailing transparent run.
                TGXTokenInfo si = GetIndexedStreamInfo(bm, xx, yy, Transparent_Color);
                StreamToTGX.Write(CreatePixelHeader(si));

                if (si.TypeofStream == TGXTokenType.PixelStream)
                    for (byte k = 0; k < si.StreamLength; k++)
                    {
                        // One byte per pixel here, against two in Encode.
                        StreamToTGX.Write(gM1Palette.GetColorIndex(bm.GetPixel(xx, yy)));
                        xx++;
                    }

                //-----
                if (si.TypeofStream == TGXTokenType.RepeatingPixel)
                {
                    byte cell = gM1Palette.GetColorIndex(bm.GetPixel(xx, yy));
                    StreamToTGX.Write(cell);
                    xx += si.StreamLength;
                }

                //-----
                if (si.TypeofStream == TGXTokenType.TransparentString)
                {                    
                      xx += si.StreamLength;
                }

                // CreatePixelHeader already wrote the 0x80 for this token; xx is reset here so the
                // check below does not write a second one.
                if (si.TypeofStream == TGXTokenType.NewLineToken)
                {
                    xx = 0;
                    yy++;
                }


                // Rows that end in pixels are closed here instead.
                if (xx >= bm.Width)
                {
                    xx = 0;
                    StreamToTGX.Write(Convert.ToByte("80", 16));
                    yy += 1;
                }

            }
        }
        /// <summary>
        /// Case-sensitive match on a dot-prefixed extension; .tgx counts only when include_TGX is
        /// true, and anything else returns false.
        /// </summary>
        bool isValidExtendtion(string ext, bool include_TGX)
        {
            switch (ext)
            {
                case ".bmp":
                    return true;
                case ".emf":
                    return true;
                case ".exif":
                    return true;
                case ".gif":
                    return true;
                case ".ico":
                    return true;
                case ".icon":
                    return true;
                case ".jpeg":
                    return true;
                case ".jpg":
                    return true;
                case ".png":
                    return true;
                case ".tiff":
                    return true;
                case ".wmf":
                    return true;
                case ".tgx":
                    if (include_TGX) return true; else break;

                default:
                    break;
            }

            return false;
        }
        //---------

        public bitmap Decode(ref MemoryStream Readfrom, int Image_Length, bool read_ImageSize_Fromfile, Size Image_Size)
        {
            // Decode expands 16-bit tokens into a buffer of two bytes per pixel and builds a
            // bitmap from it. xx and yy only count and do not steer writes, which are appended in
            // token order, so rows line up only when each row's tokens cover its full width.
            ushort xx = 0;
            ushort yy = 0;
            ushort width;
            ushort height;
            if (read_ImageSize_Fromfile)
            {
                // The header layout matches Encode and SaveTGXfile: width, two padding bytes,
                // height, two padding bytes.
                width = SreamReadShort(ref Readfrom);
                Readfrom.ReadByte();
                Readfrom.ReadByte();
                height = SreamReadShort(ref Readfrom);
                Readfrom.ReadByte();
                Readfrom.ReadByte();
            }
            else
            {
                width = (ushort)Image_Size.Width;
                height = (ushort)Image_Size.Height;
            }
            ushort theShort = 0;
            // Example: a 30 by 16 image gives 960 bytes; writes past this size are dropped.
            int imageBytes = height * width * 2;
            MemoryStream ms = new MemoryStream(imageBytes);
            BinaryWriter bw = new BinaryWriter(ms);
           
            while (Readfrom.Position < Readfrom.Length)
            {
                //read and parse header
                TGXTokenInfo tti = GetPixelHeader((byte)Readfrom.ReadByte());

                // Parsed lengths are the count minus one, hence j <= StreamLength: length bits 4
                // mean 5 pixels.
                if (tti.TypeofStream == TGXTokenType.PixelStream)
                    for (int j = 0; j <= tti.StreamLength; j++)
                    {
                        theShort = SreamReadShort(ref Readfrom);
                        // A decoded colour value of 1 is written as 0.
                        if(theShort == 1){
                            theShort = 0;
                        }
                        if (ms.Position < imageBytes)
                            bw.Write(theShort);
                        xx++;
                    }

                //-----
                if (tti.TypeofStream == TGXTokenType.RepeatingPixel)
                {
                    // A repeat token carries a single colour, read once and written length+1
                    // times.
                    theShort = SreamReadShort(ref Readfrom);
                    if (theShort == 1)
                    {
                        theShort = 0;
                    }
                    for (int j = 0; j <= tti.StreamLength; j++)
                    {
                        if (ms.Position < imageBytes)
                            bw.Write(theShort);
                        xx++;
                    }
                }

                //-----
                if (tti.TypeofStream == TGXTokenType.TransparentString)
                {
                    // Transparent runs carry no bytes; the instance's transparent colour fills
                    // them.
                    for (int j = 0; j <= tti.StreamLength; j++)
                    {
                        if (ms.Position < imageBytes)
                            bw.Write(Trasparent_Color_ushort);
                        xx++;
                    }
                }

                //----

                if (tti.TypeofStream == TGXTokenType.NewLineToken)
                {
                    xx = 0;
                    yy += 1;
                }
            }
            bitmap ret = new bitmap(width, height, 16, ms.ToArray(), true);
            // The input stream is closed before returning, so callers cannot reuse it.
            Readfrom.Close();
            return ret;
        }
        /// <summary>
        /// Decodes palette-index tokens against the second 256-entry block of Palette. It returns a
        /// 16-bit bitmap and, through Frame, the raw index of every pixel in the gifFrameData form
        /// that ChangeColorPalette reads.
        /// </summary>
        public bitmap DecodeIndexed(ref MemoryStream Readfrom, int Image_Length, Size Image_Size, GM1Palette Palette, out gifFrameData Frame)
        {
            int xx = 0;
            int yy = 0;

            // Offset of the palette block in use; pixel index p maps to Colors[256 + p].
            int start = 256;

            ushort width = (ushort)Image_Size.Width;
            ushort height = (ushort)Image_Size.Height;

            // Entry 0 of each of ten 256-colour blocks is set to the transparent colour, which
            // changes the caller's palette, so index 0 reads as transparent in every one of those
            // blocks.
            Palette.Colors[0] = Trasparent_Color_ushort;
            Palette.Colors[256] = Trasparent_Color_ushort;
            Palette.Colors[512] = Trasparent_Color_ushort;
            Palette.Colors[768] = Trasparent_Color_ushort;
            Palette.Colors[1024] = Trasparent_Color_ushort;
            Palette.Colors[1280] = Trasparent_Color_ushort;
            Palette.Colors[1536] = Trasparent_Color_ushort;
            Palette.Colors[1792] = Trasparent_Color_ushort;
            Palette.Colors[2048] = Trasparent_Color_ushort;
            Palette.Colors[2304] = Trasparent_Color_ushort;

           
           // pixelindex holds one index per pixel and data two bytes per pixel; unlike in Decode,
           // both are addressed by position.
           byte[] pixelindex = new byte[height * width];
           byte[] data = new byte[height * width * 2];
            
           bool bFlag = true;
           // Pre-fills data with the transparent colour's two bytes, alternating, so pixels no
           // token reaches stay transparent while their pixelindex entries stay 0.
           byte[] TransparentBytes = BitConverter.GetBytes(Trasparent_Color_ushort);
            
           //set data to the transparent color
           for (int i = 0; i < data.Length; i++)
           {
               if (bFlag) data[i] = TransparentBytes[0];
               else data[i] = TransparentBytes[1];
               bFlag = ! bFlag;
           }

            byte pixel;
            ushort theShort = 0;

            while (Readfrom.Position < Readfrom.Length)
            {
                //read and parse header 
                TGXTokenInfo tti = GetPixelHeader((byte)Readfrom.ReadByte());
                
                //read pixel streams
                if (tti.TypeofStream == TGXTokenType.PixelStream)
                    for (int j = 0; j <= tti.StreamLength; j++)
                    {
                        //read indexed color
                        pixel = (byte)Readfrom.ReadByte();

                        //convert to actual color
                        theShort = Palette.Colors[pixel + start];

                        // Positions outside the image are skipped but still advance xx.
                        if (xx < width && yy < height)
                        {
                                //set pixel
                            pixelindex[yy * width + xx] = pixel;


                        //set actual color bit in data stream for bitmapping
                        data[(yy * width + xx) *2] = BitConverter.GetBytes(theShort)[0];
                        data[(yy * width + xx) * 2+1] = BitConverter.GetBytes(theShort)[1];
                        }

                        xx++;
                    }

                //-----------------
                //read repeat pixel token
                if (tti.TypeofStream == TGXTokenType.RepeatingPixel)
                {
                    //get pixel
                    pixel = (byte)Readfrom.ReadByte();
                    //convert to color
                    theShort = Palette.Colors[pixel + start];


                    //repeat it "Stream Length" +1 times
                    for (int j = 0; j <= tti.StreamLength; j++)
                    {
                        if (xx < width && yy < height)
                        {
                         //set pixel
                            pixelindex[yy * width + xx] = pixel;

                        //set bit data
                        data[(yy * width + xx) *2] = BitConverter.GetBytes(theShort)[0];
                        data[((yy * width + xx) * 2)+1] = BitConverter.GetBytes(theShort)[1];
                        }

                        xx++;
                    }
                }
                //----------------
                //parse transparent string token
                if (tti.TypeofStream == TGXTokenType.TransparentString)
                {
                    for (int j = 0; j <= tti.StreamLength; j++)
                    {
                        // Transparent runs use index 0 of the active block, which was set to the
                        // transparent colour above.
                        theShort = Palette.Colors[start+0];

                        if (xx < width && yy < height)
                        {
                            //set pixel
                            pixelindex[yy * width + xx] = 0;


                        data[(yy * width + xx) * 2] = BitConverter.GetBytes(theShort)[0];
                        data[(yy * width + xx) * 2 + 1] = BitConverter.GetBytes(theShort)[1];
                        }
                        xx++;
                    }
                }
                //------------------
                if (tti.TypeofStream == TGXTokenType.NewLineToken)
                {
                    // A new-line token moves writing to the start of the next row, whatever xx had
                    // reached.
                    xx = 0;
                    yy += 1;
                }
            }

            bitmap ret = new bitmap(width, height, 16, data, true);
            Readfrom.Close();

           // Frame records the full image size at origin 0,0 with the collected indices.
           Frame = new gifFrameData(0, 0,  width, height, false, false, false, 0, pixelindex);
           

            return ret;
        }
        /// <summary>
        /// Reads two bytes and joins them with BitConverter; at the end of the stream ReadByte
        /// returns -1, which the cast turns into 0xFF.
        /// </summary>
        ushort SreamReadShort(ref MemoryStream s)
        {
            byte[] b = new byte[2];
            b[0] = (byte)s.ReadByte();
            b[1] = (byte)s.ReadByte();
            return BitConverter.ToUInt16(b, 0);
        }
        //-------------

        public byte CreatePixelHeader(TGXTokenInfo si)
        {
            // Builds the token byte from bit strings, with the kind in the top three bits and
            // StreamLength minus one in the low five. Example: a repeat of 5 gives 010 then 00100,
            // byte 0x44. StreamLength here is the pixel count, 1 to 32.
            string result = "";
            if (si.TypeofStream == TGXTokenType.PixelStream)
                result += "000";
            if (si.TypeofStream == TGXTokenType.RepeatingPixel)
                result += "010";
            if (si.TypeofStream == TGXTokenType.TransparentString)
                result += "001";
            // New-line tokens ignore the length and are always 0x80.
            if (si.TypeofStream == TGXTokenType.NewLineToken)
                return Convert.ToByte("10000000", 2);
            result += Convert.ToString((si.StreamLength - 1), 2).PadLeft(5, '0');

            return Convert.ToByte(result, 2);
        }
        /// <summary>
        /// Inverse of CreatePixelHeader: b &gt;&gt; 5 gives the kind and the shifts clear the top
        /// three bits. The length returned is the count minus one, so 0x44 yields RepeatingPixel
        /// with 4.
        /// </summary>
        public TGXTokenInfo GetPixelHeader(byte b)
        {
            return new TGXTokenInfo((TGXTokenType)(b >> 5), (byte)(((byte)(b << 3)) >> 3));
        }
        //-------
        TGXTokenInfo GetStreamInfo(Bitmap bm, int x, int y)
        {
            // Returns only a transparent run or a pixel stream, each measured from x until its
            // kind ends, the row ends, or 32 pixels are reached.
            TGXTokenInfo si = new TGXTokenInfo();

            Color TempColor = bm.GetPixel(x, y);
            if (TempColor == Trasparent_Color)
            {
                //trnasparent string
                si.TypeofStream = TGXTokenType.TransparentString;
                byte j = 1;
                while (x + j < bm.Width && bm.GetPixel(x + j, y) == Trasparent_Color && j < 32)
                {
                    j++;
                }
                si.StreamLength = j;
            }
            else
            {
                //pixelstream
                int WidthLeft = bm.Width - x + 1;
                si.TypeofStream = TGXTokenType.PixelStream;
                byte j = 1;
                while (x + j < bm.Width && bm.GetPixel(x + j, y) != Trasparent_Color
                       && j < 32 && j < WidthLeft)
                {
                    j++;
                }
                si.StreamLength = j;
            }

            return si;
        }

        /// <summary>
        /// Indexed variant: adds a new-line token when the rest of the row is transparent, and a
        /// repeat token when at least two equal non-transparent pixels start at x.
        /// </summary>
        TGXTokenInfo GetIndexedStreamInfo(Bitmap bm, int x, int y, Color Transparent_Color)
        {
            TGXTokenInfo si = new TGXTokenInfo();

            Color TempColor = bm.GetPixel(x, y);
            if (TempColor == Transparent_Color)
            {
                // The first scan is unbounded, to see whether transparency reaches the row end.
                // Example: width 10, x 6 and pixels 6 to 9 transparent give j 4 and x + j = 10, so
                // a new-line token is returned.
                int j = 1;
                while (x + j < bm.Width && bm.GetPixel(x + j, y) == Transparent_Color)
                {
                    j++;
                }
                
                if(x+j == bm.Width){
                    si.TypeofStream = TGXTokenType.NewLineToken;
                    si.StreamLength = 0;
                    return si;
                }
                
                // Otherwise the run is measured again, capped at 32.
                j = 1;
                //trnasparent string
                si.TypeofStream = TGXTokenType.TransparentString;
                while (x + j < bm.Width && bm.GetPixel(x + j, y) == Transparent_Color && j < 32)
                {
                    j++;
                }
                si.StreamLength = (byte)j;
            }
            else
            {
                //pixelstream
                int WidthLeft = bm.Width - x + 1;

                //check if repeat
                byte j = 1;
                while (x + j < bm.Width && bm.GetPixel(x + j, y) == TempColor
                       && j < 32 && j < WidthLeft)
                {
                    j++;
                }
                // Example: three equal pixels at x become a repeat of 3; a lone pixel falls
                // through to a pixel stream that runs until the next transparent pixel, the row
                // end or 32, even if it contains repeats.
                if (j >= 2)
                {
                    si.TypeofStream = TGXTokenType.RepeatingPixel;
                    si.StreamLength = j;
                    return si;
                }
                

                si.TypeofStream = TGXTokenType.PixelStream;
                 j = 1;
                while (x + j < bm.Width && bm.GetPixel(x + j, y) != Transparent_Color
                       && j < 32 && j < WidthLeft)
                {
                    j++;
                }
                si.StreamLength = j;
            }

            return si;
        }

        //-----
        public void SaveTGXfile(ushort w, ushort h, byte[] data, string filename)
        {
            Stream s = File.Open(filename, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(s);
            bw.Write(w);
            bw.Write((short)0);
            bw.Write(h);
            bw.Write((short)0);
            bw.Write(data);
            bw.Close();
            s.Close();
        }
    }
    /// <summary>
    /// StreamLength is the pixel count when built by the stream-info methods, but the count minus
    /// one when parsed by GetPixelHeader.
    /// </summary>
    public struct TGXTokenInfo
    {
        public TGXTokenType TypeofStream;
        public byte StreamLength;
        public TGXTokenInfo(TGXTokenType StreamType, byte Stream_Length)
        {
            this.TypeofStream = StreamType;
            this.StreamLength = Stream_Length;
        }
    }
    /// <summary>
    /// Values are the top three bits of the token byte; 4 corresponds to 0x80.
    /// </summary>
    public enum TGXTokenType { PixelStream = 0, TransparentString = 1, RepeatingPixel = 2, NewLineToken = 4 }
}
