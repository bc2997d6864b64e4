using System;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;

namespace SH_Image_Toolbox {
    /// <summary>
    /// BMP held in memory: a 14-byte file header, a 40-byte info header, then the pixel rows. The
    /// headers total 54 bytes.
    /// </summary>
    public struct bitmap {
        short bfType;
        int bfSize;
        int bfReserved;
        int bfOffBits;
        int biSize;
        int biWidth;
        int biHeight;
        short biPlanes;
        short biBitCount;
        int biCompression;
        int biSizeImage;
        int biXPelsPerMeter;
        int biYPelsPerMeter;
        int biClrUsed;
        int biClrImportant;
        byte[] ImageData;

        public int Width { get { return biWidth; } }

        public byte[] RawPixelData { get { return ImageData; } }

        public int Height { get { return biHeight; } }

        public bool isNull { get { return (ImageData==null); } }

        /// <summary>
        /// Initializes and fills bitmap struct that contains everything defined in the WinBMP v3 specification
        /// </summary>
        /// <param name="width">Width of the bitmap</param>
        /// <param name="height">Height of the bitmap</param>
        /// <param name="BitPerPixel">How many bits does each pixel take up. RGB555 = 16</param>
        /// <param name="data">input raw pixel data array</param>
        /// <param name="FlipImageCorrection">Windows bmp's are flipped default value must be false</param>
        public bitmap(int width, int height, short BitPerPixel, byte[] data, bool FlipImageCorrection) {
            bfType = 0x4D42;
            // For an odd width, each 16-bit row needs 2 pad bytes to reach a 4-byte boundary, plus
            // 2 more matching CorrectData's extra PadAmount. Width 3, height 2: 12 data bytes + 4
            // + 2 = 18, so bfSize is 72.
            if ((width & 1) == 1) {
                bfSize = data.Length + 54 + height * 2 + 2;
            } else {
                bfSize = data.Length + 54;
            }

            bfReserved = 0;
            bfOffBits = 14 + 40;
            biSize = 40;
            biWidth = width;
            biHeight = height;
            biPlanes = 1;
            biBitCount = BitPerPixel;
            biCompression = 0;
            if ((width & 1) == 1) {
                biSizeImage = data.Length + height * 2 + 2;
            } else {
                biSizeImage = data.Length;
            }

            biXPelsPerMeter = 2834;
            biYPelsPerMeter = 2834;
            
            biClrUsed = 0;
            biClrImportant = 0;
            ImageData = new byte[1];
            // The first pass reverses row order and inserts the row padding. Only this pass pads.
            ImageData = CorrectData(data, biWidth, biHeight, 2);

            if (!FlipImageCorrection) {
                // Reverses the rows again to restore the input order. The width is rounded up to
                // even, so the (w+1)*2-byte padded rows are moved whole and no further padding is
                // added.
                ImageData = CorrectData(ImageData, biWidth + (biWidth & 1), biHeight, 0);
            }
        }

        /// <summary>
        /// Initializes and creates a 16 bit Windows bmp from a system.drawing.bitmap
        /// </summary>
        /// <param name="FromBitmap">Input system.drawing.bitmap</param>
        /// <param name="FlipImageCorrection">Windows bmp's are flipped default value must be false</param>
        public bitmap(Bitmap FromBitmap, bool FlipImageCorrection) {
            bfType = 0x4D42;
            bfSize = 0;
            bfReserved = 0;
            bfOffBits = 14 + 40;
            biSize = 40;
            biWidth = FromBitmap.Width;
            biHeight = FromBitmap.Height;
            biPlanes = 1;
            biBitCount = 16;
            biCompression = 0;

            biSizeImage = 0;
            biXPelsPerMeter =2834;
            biYPelsPerMeter =2834;

            biClrUsed = 0;
            biClrImportant = 0;
            ImageData = new byte[1];
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            for (int r = 0; r < FromBitmap.Height; r++) {
                for (int icol = 0; icol < FromBitmap.Width; icol++) {
                    writer.Write(Color32To16(FromBitmap.GetPixel(icol, r)));
                }
            }
            byte[] data = ms.ToArray();
            
            if ((FromBitmap.Width & 1) == 1) {
                bfSize = data.Length + 54 + FromBitmap.Height * 2 + 2;
            } else {
                bfSize = data.Length + 54;
            }

            if ((FromBitmap.Width & 1) == 1) {
                biSizeImage = data.Length + FromBitmap.Height * 2 + 2;
            }
            else {
                biSizeImage = data.Length;
            }

            ImageData = CorrectData(data, FromBitmap.Width, FromBitmap.Height, 2);
            if (!FlipImageCorrection){
                ImageData = CorrectData(ImageData, FromBitmap.Width + (FromBitmap.Width & 1), FromBitmap.Height, 0);
            }
            
        }
        /// <summary>
        /// Converts a 32 bit color to a 16 bit color
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        ushort Color32To16(Color color) {
            int R = (color.R >> 3) << 10;
            int G = (color.G >> 3) << 5;
            int B = (color.B >> 3);
            return (ushort)(R + G + B);
        }
        /// <summary>
        /// This corrects flip error in raw image data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        byte[] CorrectData(byte[] data, int w, int h, int PadAmount) {
            byte[] CorrectedData;
            bool PadNeeded = (w & 1) == 1;
            
            if (PadNeeded) {
                CorrectedData = new byte[data.Length + h * PadAmount + PadAmount];
            } else {
                CorrectedData = new byte[data.Length];
            }
            
            int PadSize = 0;

            w *= 2;//read and write by byte not pixel (16bit is 2 bytes)
            for (int i = 0; i < h; i++) {
                try {//there is a lookup error towards to top of image sometimes
                    Array.Copy(data, ((h-i)*w-w), CorrectedData, (i * w)+PadSize, w);
                } catch {
                    ;
                }
                if (PadNeeded) {
                    PadSize += PadAmount;
                }
            }

            return CorrectedData;
        }
        /// <summary>
        /// Old Pad Right code for bitmap rescue
        /// </summary>
        /// <param name="data"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        byte[] PadRight(byte[] data,int w,int h) {
            byte[] newArray = new byte[data.Length];
            int PaddSize = 0;
             
            for (int i = 0; i < h; i++) {
                    Array.Copy(data, (i * w), newArray, (w*i)+PaddSize,w);
                    PaddSize += 2;
            }

            return newArray;
        }

        /// <summary>
        /// Saves the data to a fielstream
        /// </summary>
        /// <param name="s">Stream to write to</param>
        public void save(Stream s) {
            if (ImageData == null) {
                return;
            }

            BinaryWriter br = new BinaryWriter(s);
            br.Write(bfType);
            br.Write(bfSize);
            br.Write(bfReserved);
            br.Write(bfOffBits);
            br.Write(biSize);
            br.Write(biWidth);
            br.Write(biHeight);
            br.Write(biPlanes);
            br.Write(biBitCount);
            br.Write(biCompression);
            br.Write(biSizeImage);
            br.Write(biXPelsPerMeter);
            br.Write(biYPelsPerMeter);
            br.Write(biClrUsed);
            br.Write(biClrImportant);
            br.Write(ImageData, 0, ImageData.Length);
            br.Close();
            s.Close();
        }

        /// <summary>
        /// Generates a Svstem.Drawing.Bitmap from current raw data
        /// </summary>
        /// <param name="isNull">Updated to reflect wheather to use the returned bitmap or not</param>
        /// <returns></returns>
        public Bitmap GetBitmap(out bool isNull) {
            // On any failure, returns a blank 1x1 bitmap and sets isNull to true. Callers decide
            // on the flag.
            MemoryStream ms = new MemoryStream(0);
            Bitmap bmp;
            try {
                saveToStream(ref ms);
                ms.Position = 0;
                bmp = new Bitmap(ms, false);
            } catch {
                ms.Close();
                isNull = true;
                return new Bitmap(1,1);
            }
            isNull = false;//ms stays open: the bitmap reads from it for its whole life
            return bmp;
        }
        /// <summary>
        /// Redraws bmp into a new bitmap of format pf and replaces the caller's reference.
        /// Graphics.FromImage throws for indexed pixel formats.
        /// </summary>
        public void ChangePixelFormat(ref Bitmap bmp, PixelFormat pf) {
            Bitmap tmp = new Bitmap(bmp.Width, bmp.Height, pf);
            Graphics gr = Graphics.FromImage(tmp);
            gr.DrawImage(bmp, 0, 0);
            gr.Dispose();
            bmp = tmp;
        }
        /// <summary>
        /// Save image to Memory Stream
        /// </summary>
        /// <param name="ms"></param>
        public void saveToStream(ref MemoryStream ms) {
            ms.Write(BitConverter.GetBytes(bfType), 0, 2);
            ms.Write(BitConverter.GetBytes(bfSize), 0, 4);
            ms.Write(BitConverter.GetBytes(bfReserved), 0, 4);
            ms.Write(BitConverter.GetBytes(bfOffBits), 0, 4);
            ms.Write(BitConverter.GetBytes(biSize), 0, 4);
            ms.Write(BitConverter.GetBytes(biWidth), 0, 4);
            ms.Write(BitConverter.GetBytes(biHeight), 0, 4);
            ms.Write(BitConverter.GetBytes(biPlanes), 0, 2);
            ms.Write(BitConverter.GetBytes(biBitCount), 0, 2);
            ms.Write(BitConverter.GetBytes(biCompression), 0, 4);
            ms.Write(BitConverter.GetBytes(biSizeImage), 0, 4);
            ms.Write(BitConverter.GetBytes(biXPelsPerMeter), 0, 4);
            ms.Write(BitConverter.GetBytes(biYPelsPerMeter), 0, 4);
            ms.Write(BitConverter.GetBytes(biClrUsed), 0, 4);
            ms.Write(BitConverter.GetBytes(biClrImportant), 0, 4);
            ms.Write(ImageData,0,ImageData.Length);
        }

    }
}
