using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace SH_Image_Toolbox {
    public struct Global {

      public static System.UInt16 ColortoTGXColor(System.Drawing.Color c) {
            System.UInt16 ret = (ushort)((UInt16)(c.R >>3 << 10) | (UInt16)(c.G >>3 << 5) | (UInt16)(c.B >>3 ));
            return ret;
      }

      public static Color TGXColorByteToColor(UInt16 bc) {
          UInt16 r = (UInt16)((UInt16)(bc << 1) >> 8);
          UInt16 g = (UInt16)((UInt16)(bc << 6) >> 8);
          UInt16 b = (UInt16)((UInt16)(bc << 11) >> 8);
          return System.Drawing.Color.FromArgb(r, g, b);
      }

      public static UInt16 TGXColorByteToShortColor(UInt16 bc) {
          return (UInt16)(((( ushort)(bc << 1) >> 11) << 10) | ((ushort)(bc << 6) >> 11 << 5) | (ushort)(bc << 11) >> 11);
      }

        public static Color DownGradeTo16BitColor(Color c) {
            Bitmap bitma = new Bitmap(1, 1, PixelFormat.Format16bppRgb555);
            Graphics gr = Graphics.FromImage(bitma);
            gr.Clear(c);
            Color returnValue = bitma.GetPixel(0, 0);
            return returnValue;
        }

        private static Byte GetColorIndex(ColorPalette cp, Color c) {
            int returnValue = Array.IndexOf(cp.Entries,c);
            if (returnValue >0 && returnValue < 256) {
                return (byte)returnValue;
            } else {
                return (byte)0;
            }

        }


    }
}
