/*
 * Turns the raw bytes of one tile into a 30x16 16-bit bitmap whose filled pixels form a diamond.
 * Rows are cut from TileData in widths 2, 6 … 30 and back down to 2, each centered in a 30-pixel
 * row by zero bytes on both sides. GetBitmap returns the result and SaveAsBitmap writes it to a
 * file; both build the same buffer and hand it to the bitmap struct.
 */
using System;
using System.IO;

namespace SH_Image_Toolbox {
    public struct GM1ImageTile {

        public byte[] TileData;
        /// <summary>
        /// Shared source of zero padding; 28 bytes is the widest pad any row needs, on the 2-pixel
        /// rows. It is null on a default-constructed tile, so the bitmap methods need the TileBytes
        /// constructor.
        /// </summary>
        byte[] BlankBytes;

        public GM1ImageTile(byte[] TileBytes) {
            BlankBytes = new byte[28];
            TileData = TileBytes;
        }

        public void SaveAsBitmap(String FileLoaction) {
            // The buffer holds 16 rows of 30 pixels at 2 bytes each; the row widths sum to 256
            // pixels, so 512 bytes of TileData are consumed and any shortfall leaves zeros.
            byte[] newData = new byte[30 * 16 * 2];
            MemoryStream ms = new MemoryStream(newData);
            MemoryStream ms2 = new MemoryStream(TileData);
            CreateLine(ref ms, ref ms2 ,2);
            CreateLine(ref ms, ref ms2, 6);
            CreateLine(ref ms, ref ms2, 10);
            CreateLine(ref ms, ref ms2, 14);
            CreateLine(ref ms, ref ms2, 18);
            CreateLine(ref ms, ref ms2, 22);
            CreateLine(ref ms, ref ms2, 26);
            CreateLine(ref ms, ref ms2, 30);

            CreateLine(ref ms, ref ms2, 30);
            CreateLine(ref ms, ref ms2, 26);
            CreateLine(ref ms, ref ms2, 22);
            CreateLine(ref ms, ref ms2, 18);
            CreateLine(ref ms, ref ms2, 14);
            CreateLine(ref ms, ref ms2, 10);
            CreateLine(ref ms, ref ms2, 6);
            CreateLine(ref ms, ref ms2, 2);
            // FlipImageCorrection is true, so the bitmap struct only reverses row order; width 30
            // is even, so no row padding is added.
            bitmap returnValue = new bitmap(30, 16, 16, newData, true);
            Stream writeStream = File.Open(FileLoaction, FileMode.Create);
            returnValue.save(writeStream);
            writeStream.Close();
        }

        public bitmap GetBitmap() {
            byte[] newData = new byte[30 * 16 * 2];
            MemoryStream ms = new MemoryStream(newData);
            MemoryStream ms2 = new MemoryStream(TileData);
            CreateLine(ref ms, ref ms2, 2);
            CreateLine(ref ms, ref ms2, 6);
            CreateLine(ref ms, ref ms2, 10);
            CreateLine(ref ms, ref ms2, 14);
            CreateLine(ref ms, ref ms2, 18);
            CreateLine(ref ms, ref ms2, 22);
            CreateLine(ref ms, ref ms2, 26);
            CreateLine(ref ms, ref ms2, 30);

            CreateLine(ref ms, ref ms2, 30);
            CreateLine(ref ms, ref ms2, 26);
            CreateLine(ref ms, ref ms2, 22);
            CreateLine(ref ms, ref ms2, 18);
            CreateLine(ref ms, ref ms2, 14);
            CreateLine(ref ms, ref ms2, 10);
            CreateLine(ref ms, ref ms2, 6);
            CreateLine(ref ms, ref ms2, 2);
            return new bitmap(30, 16, 16, newData, true);
        }

        void FillArray(ref byte[] buffer, int start, byte[] with, int length) {
            if (with == null) {
                Array.Copy(new byte[length], 0, buffer, start, length);
            }
            else {
                Array.Copy(with, 0, buffer, start, with.Length);
            }
        }

        void CreateLine(ref MemoryStream msw,ref MemoryStream msr ,int length) {
            byte[] buffer = new byte[length * 2];
            msr.Read(buffer, 0, length * 2);
            // Pads are counted in bytes: a 60-byte row minus the pixel bytes, halved per side.
            // Length 6 reads 12 bytes and writes 24 + 12 + 24.
            int BlankByteAmount = (60 - (length * 2))/2;
            msw.Write(BlankBytes, 0, BlankByteAmount);
            msw.Write(buffer, 0, buffer.Length);
            msw.Write(BlankBytes, 0, BlankByteAmount);
        }

        byte[] CreateBlankBytes(int length) {
            return new byte[length];
        }

        byte[] GetPixels(int start, int length, byte[] PixelData) {
            byte[] returnValue = new byte[length * 2];
            Array.Copy(PixelData, start, returnValue, 0, length);
            return returnValue;
        }

    }
}
