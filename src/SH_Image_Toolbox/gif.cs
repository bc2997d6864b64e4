/*
 * Builds GIF images in two ways. saveToStream writes a GIF byte by byte from a 256-entry global
 * color table and frames whose ImageData must already be LZW-compressed, and getBitmap decodes
 * that output through GDI+. getGifBitmap instead lets GDI+ encode each Bitmap as a single GIF,
 * then splices the results into one multi-frame stream at fixed byte offsets, so it depends on the
 * exact layout GDI+ produces.
 */
using System;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace SH_Image_Toolbox {
    public struct gifOld {

        public Color[] Color_Palette;
        public gifFrame[] Frames;
        public Size ImageSize;

        public Bitmap getBitmap() {
            MemoryStream ms = new MemoryStream(0);
            Bitmap returnValue = new Bitmap(1,1);
            try {
                saveToStream(ref ms);
                ms.Position = 0;
                returnValue = new Bitmap(ms, false);
            } catch {
                // On failure the user sees a message and a blank 1x1 bitmap is returned instead of
                // an exception.
                MessageBox.Show("Could not convert data to gif.");
            }
            return returnValue;
        }

        public Bitmap getGifBitmap(Bitmap[] Images) {
            MemoryStream s = new MemoryStream();
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(s);
            byte[] trailer = new byte[19];
            byte[] extension = new byte[8];
            trailer[0] = 0x21;
            trailer[1] = 0xFF;
            trailer[2] = 0x0B;
            trailer[3] = 0x4E;
            trailer[4] = 0x45;
            trailer[5] = 0x54;
            trailer[6] = 0x53;
            trailer[7] = 0x43;
            trailer[8] = 0x41;
            trailer[9] = 0x50;
            trailer[10] = 0x45;
            trailer[11] = 0x32;
            trailer[12] = 0x2E;
            trailer[13] = 0x30;
            trailer[14] = 0x03;
            trailer[15] = 0x01;
            trailer[16] = 0x00;
            trailer[17] = 0x00;
            trailer[18] = 0x00;
            extension[0] = 0x21;
            extension[1] = 0xF9;
            extension[2] = 0x04;
            extension[3] = 0x09;
            extension[4] = 0x40;
            extension[5] = 0x00;
            extension[6] = 0x00;
            extension[7] = 0x00;
            for (int i = 0; i < Images.Length; i++) {
                Image img = Images[i];
                img.Save(ms, ImageFormat.Gif);
                byte[] imgArray = ms.ToArray();
                // Only the first image contributes its leading 781 bytes, followed by the 19-byte
                // trailer block. Every image then contributes its data from offset 789 with its
                // last byte dropped, each preceded by the 8-byte extension block.
                if (i == 0) {
                    bw.Write(imgArray, 0, 781);
                    bw.Write(trailer, 0, trailer.Length);
                }
                bw.Write(extension, 0, 8);
                bw.Write(imgArray, 789, imgArray.Length - 790);
                if (i == Images.Length - 1) {
                    bw.Write((byte)0x3B);
                }
                // ms is reused, so it is cleared to make the next ToArray hold only the next
                // image.
                ms.SetLength(0);
            }
            // The stream is left open because Image.FromStream needs it for the life of the
            // returned image.
            s.Position = 0;
            return (Bitmap)Image.FromStream(s);
        }

        public void saveToStream(ref MemoryStream ms) {
            BinaryWriter br = new BinaryWriter(ms);
            br.Write(new byte[] { 0x47, 0x49, 0x46, 0x38, 0x37, 0x61 }, 0, 6);
            br.Write((UInt16)this.ImageSize.Width);
            br.Write((UInt16)this.ImageSize.Height);
            //global color table information
            br.Write((byte)0xF7);
            br.Write((byte)0x00);
            br.Write((byte)0x00);

            // A null palette is written as 256 black entries; a palette shorter than 256 throws
            // IndexOutOfRangeException.
            Color[] _colors = this.Color_Palette ?? new Color[256];

            for (int i = 0; i < 256; i++) {
                br.Write(_colors[i].R);
                br.Write(_colors[i].G);
                br.Write(_colors[i].B);
            }

            foreach (gifFrame fr in Frames) {
                br.Write((byte)0x2C);
                // The image descriptor sits at 0,0 with the full image size and flags 0, so there
                // is no local color table and every frame uses the global one.
                br.Write((UInt16)0x00);
                br.Write((UInt16)0x00);
                br.Write((UInt16)this.ImageSize.Width);
                br.Write((UInt16)this.ImageSize.Height);
                br.Write((byte)(0));

                MemoryStream imageStream = new MemoryStream(fr.ImageData);
                long length = 0;
                br.Write((byte)8);//LZW minimum code size, then the frame's LZW data in sub-blocks
                // Data is split into sub-blocks of at most 255 bytes, each prefixed by its length;
                // 600 bytes become blocks of 255, 255 and 90.
                while (imageStream.Position < fr.ImageData.Length) {
                    length = (fr.ImageData.Length - imageStream.Position);
                    if (length > 255) {//write 255 data bytes
                        length = 255;
                    }
                    br.Write((byte)length);
                    for (int s = 0; s < length; s++) {
                        br.Write((byte)imageStream.ReadByte());
                    }
                }
                br.Write((byte)0);//null block
            }
            
            br.Write((byte)0x3B);//GIF trailer
            br.Flush();

        }

        public Color TGXColorByteToColor(UInt16 bc) {
            return Global.TGXColorByteToColor(bc);
        }

        internal static gifOld FromFile(string p) {
            throw new Exception("The method or operation is not implemented.");
        }

        internal Bitmap[] GetBitmaps() {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    /// <summary>
    /// Reprensets a single frame of a GIF
    /// </summary>
    public struct gifFrame {
        public byte[] ImageData;

        /// <summary>
        /// Keeps the supplied array without copying it.
        /// </summary>
        public gifFrame(byte[] Image_Data) {
            ImageData = Image_Data;
        }
    }
}
