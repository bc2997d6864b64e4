/*
 * Static helpers shared by the palette, tile and GIF code: conversion between System.Drawing
 * colors and 16-bit 5-5-5 values, and building an 8-bit indexed bitmap from a frame's indices.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace SH_Image_Toolbox {
    public struct Global {

      public static System.UInt16 ColortoTGXColor(System.Drawing.Color c) {
            // Keeps the top five bits of each channel with no rounding: (255,128,0) gives 31<<10 |
            // 16<<5 = 0x7E00.
            System.UInt16 ret = (ushort)((UInt16)(c.R >>3 << 10) | (UInt16)(c.G >>3 << 5) | (UInt16)(c.B >>3 ));
            return ret;
      }

      public static Color TGXColorByteToColor(UInt16 bc) {
          // Each shift moves one 5-bit field to the top of a byte and drops bit 15; 0x7E00 gives
          // (248,128,0), and the low three bits of each channel are always zero.
          UInt16 r = (UInt16)(((UInt16)(bc << 1) >> 8) & 0xF8);
          UInt16 g = (UInt16)(((UInt16)(bc << 6) >> 8) & 0xF8);
          UInt16 b = (UInt16)((UInt16)(bc << 11) >> 8);
          return System.Drawing.Color.FromArgb(r, g, b);
      }

      public static UInt16 TGXColorByteToShortColor(UInt16 bc) {
          // The net effect is bc with bit 15 cleared.
          return (UInt16)(((( ushort)(bc << 1) >> 11) << 10) | ((ushort)(bc << 6) >> 11 << 5) | (ushort)(bc << 11) >> 11);
      }

        public static Color DownGradeTo16BitColor(Color c) {
            bool isNull;
            Bitmap bitma = new bitmap(1, 1, 16, BitConverter.GetBytes(ColortoTGXColor(c)), true).GetBitmap(out isNull);
            Color returnValue = bitma.GetPixel(0, 0);
            bitma.Dispose();
            return returnValue;
        }

        /// <summary>
        /// Makes an 8 bit indexed bitmap of a frame's palette indices in the given palette
        /// </summary>
        public static Bitmap ConvertToIndexed(gifFrameData Frame, ColorPalette Palette) {
            Bitmap bitma = new Bitmap(Frame.Image_Width, Frame.Image_Height, PixelFormat.Format8bppIndexed);
            bitma.Palette = Palette;
            BitmapData bd = bitma.LockBits(new Rectangle(0, 0, bitma.Width, bitma.Height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            for (int y = 0; y < bitma.Height; y++) {
                // Frame_Data rows are packed Width bytes apart but bitmap rows are Stride bytes
                // apart, padded to 4, so each row is copied separately.
                System.Runtime.InteropServices.Marshal.Copy(Frame.Frame_Data, y * bitma.Width, bd.Scan0 + y * bd.Stride, bitma.Width);
            }
            bitma.UnlockBits(bd);
            return bitma;
        }

        private static Byte GetColorIndex(ColorPalette cp, Color c) {
            int returnValue = Array.IndexOf(cp.Entries,c);
            if (returnValue >0 && returnValue < 256) {
                return (byte)returnValue;
            } else {
                return 0;
            }

        }


    }
}
