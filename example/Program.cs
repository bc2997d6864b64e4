/*
 * Takes one picture path: a .tgx file's bytes are decoded as they are, while any other picture is
 * loaded through System.Drawing and encoded into a TGX stream, which is saved beside the input and
 * rewound for decoding. The decoded image is written as a BMP next to the input. It is then
 * wrapped with a GM1 header holding only its size, so that an ImageArrayPanel inside a filling
 * OverridenFlowPanel can show it on frm_Main. Returns 1 after printing usage unless there is
 * exactly one existing file, otherwise 0 once the window closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SH_Image_Toolbox.Example
{
    /// <summary>
    /// Decodes a TGX file, or encodes a picture into one and decodes that, saves the result as a BMP and shows it
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: mono SH_Image_Toolbox.Example.exe PICTURE");
                Console.Error.WriteLine("  PICTURE.tgx (16-bit, with its size header) is decoded; any other picture is first encoded into PICTURE.tgx.");
                Console.Error.WriteLine("  The decoded image is saved as PICTURE.decoded.bmp and shown in a window.");
                return 1;
            }

            string input = args[0];
            TGXFile tgx = new TGXFile();
            MemoryStream ms = new MemoryStream();
            // Lowercasing first means .TGX and .Tgx take this branch too.
            if (Path.GetExtension(input).ToLowerInvariant() == ".tgx")
            {
                ms = new MemoryStream(File.ReadAllBytes(input));
            }
            else
            {
                // ms goes by ref, so whatever stream Encode leaves in the variable is the one
                // saved and decoded.
                using (Bitmap picture = new Bitmap(input)) tgx.Encode(ref ms, picture, true);
                string tgxFile = Path.ChangeExtension(input, ".tgx");
                File.WriteAllBytes(tgxFile, ms.ToArray());
                Console.WriteLine("wrote " + tgxFile);
                // Without rewinding, Decode would start at the end of the bytes Encode just wrote.
                ms.Position = 0;
            }

            bitmap decoded = tgx.Decode(ref ms, (int)ms.Length, true, Size.Empty);
            string bmpFile = Path.ChangeExtension(input, ".decoded.bmp");
            decoded.save(File.Open(bmpFile, FileMode.Create));
            Console.WriteLine("wrote " + bmpFile);

            ImageArrayPanel panel = new ImageArrayPanel();
            panel.SetImages(new bitmapWithHeader[] { new bitmapWithHeader(decoded, new GM1ImageHeader((ushort)decoded.Width, (ushort)decoded.Height), 0) });
            OverridenFlowPanel flow = new OverridenFlowPanel();
            flow.Dock = DockStyle.Fill;
            flow.Controls.Add(panel);
            frm_Main main = new frm_Main();
            main.Text = Path.GetFileName(input);
            main.Controls.Add(flow);
            Application.Run(main);
            return 0;
        }
    }
}
