/*
 * Holds the settings of a window that shows HTML content, and stores them as one sequential
 * BinaryWriter record. The record is a header string, a show flag, four 16-bit size and scroll
 * values, then the HTML and title strings. The byte-array constructor reads the fields back in
 * exactly the order Write emits them, so the two must be changed together. Write(string) builds
 * the record in memory first, then copies it to a file.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SH_Image_Toolbox
{
    public struct AdvertisementDataFile
    {
        public const string AdvertisementDataFileHeader = "ADF_V1";
        public bool Show_Window;
        public UInt16 Window_Width;
        public UInt16 Window_Height;
        public UInt16 Vertical_Scroll;
        public UInt16 Horizontal_Scroll;
        public string HTML_Code;
        public string Window_Text;

        public AdvertisementDataFile(bool Show, UInt16 Width, UInt16 Height, UInt16 v_scroll, UInt16 H_scroll, string HTML, string Title)
        {
            this.Show_Window = Show;
            this.Window_Width = Width;
            this.Window_Height = Height;
            this.Vertical_Scroll = v_scroll;
            this.Horizontal_Scroll = H_scroll;
            this.HTML_Code = HTML;
            this.Window_Text = Title;
        }

        public AdvertisementDataFile(byte[] buffer)
        {
            MemoryStream ms = new MemoryStream(buffer);
            BinaryReader br = new BinaryReader(ms);
            // The header string is read only to move past it; its value is not compared with
            // AdvertisementDataFileHeader.
            string Header = br.ReadString();
            this.Show_Window = br.ReadBoolean();
            this.Window_Width = br.ReadUInt16();
            this.Window_Height = br.ReadUInt16();
            this.Vertical_Scroll = br.ReadUInt16();
            this.Horizontal_Scroll = br.ReadUInt16();
            // ReadString expects the length-prefixed form that BinaryWriter.Write(string)
            // produces, so HTML of any length or content round-trips.
            this.HTML_Code = br.ReadString();
            this.Window_Text = br.ReadString();

            br.Close();
            ms.Close();
        }

        internal void Write(ref MemoryStream ms)
        {
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(AdvertisementDataFileHeader);
            bw.Write(Show_Window);
            bw.Write(Window_Width);
            bw.Write(Window_Height);
            bw.Write(Vertical_Scroll);
            bw.Write(Horizontal_Scroll);
            // BinaryWriter throws on a null string, so HTML_Code and Window_Text must be set
            // before writing.
            bw.Write(HTML_Code);
            bw.Write(Window_Text);
        }

        internal void Write(string Filename)
        {
            MemoryStream ms = new MemoryStream();
            this.Write(ref ms);
            // FileMode.Create replaces any existing file of that name.
            Stream fs = File.Open(Filename, FileMode.Create);
            fs.Write(ms.ToArray(), 0, (int)ms.Length);
            fs.Close();
        }
    }
}
