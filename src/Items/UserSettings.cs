/*
 * Captures and restores the visibility, position, size and window state of the main form and four
 * tool windows, along with four directory paths and a history list. It also serializes all of
 * these to a compact binary layout. The form constructor and the Update_ methods copy values out
 * of live forms, and Set_Window_Properties pushes the stored values back onto them. The byte-array
 * constructor and Write(ref MemoryStream) share one field order, so they must be changed together.
 * That order is four booleans, five points and five sizes as 16-bit pairs, five state bytes, four
 * strings, and a 16-bit history count followed by that many strings.
 */
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace SH_Image_Toolbox
{
    public struct UserSettings
    {
        /// <summary>
        /// Only four windows have a shown flag; the main form's visibility is neither stored nor
        /// restored.
        /// </summary>
        public bool CommonFiles_Shown;
        public bool ItemViewer_Shown;
        public bool Advertisment_Shown;
        public bool TagEditor_Shown;
        public Point CommonFiles_Point;
        public Point ItemViewer_Point;
        public Point Advertisment_Point;
        public Point TagEditor_Point;
        public Point Main_Point;
        public Size CommonFiles_Size;
        public Size ItemViewer_Size;
        public Size Advertisment_Size;
        public Size TagEditor_Size;
        public Size Main_Size;
        public FormWindowState CommonFiles_State;
        public FormWindowState ItemViewer_State;
        public FormWindowState Advertisment_State;
        public FormWindowState TagEditor_State;
        public FormWindowState Main_State;
        public string SH_Directory;
        public string SC_Directory;
        public string SHW_Directory;
        public string SCW_Directory;
        public string[] History;

        /// <summary>
        /// The forms are passed by ref but only read here; the struct takes a snapshot of their
        /// current properties.
        /// </summary>
        public UserSettings(ref frm_Common_Files commonFiles, ref frm_DataWindow TagEditor, ref frm_ItemViewer ItemViewer, ref frm_Main Main, ref Frm_AdWindow ad, string SHDirectory, string SCDirectory, string SHWDirectory, string SCWDirectory, string[] history)
        {
            CommonFiles_Shown = commonFiles.Visible;
            ItemViewer_Shown = ItemViewer.Visible;
            Advertisment_Shown = ad.Visible;
            TagEditor_Shown = TagEditor.Visible;
            CommonFiles_Point = commonFiles.Location;
            ItemViewer_Point = ItemViewer.Location;
            Advertisment_Point = ad.Location;
            TagEditor_Point = TagEditor.Location;
            Main_Point = Main.Location;
            CommonFiles_Size = commonFiles.Size;
            ItemViewer_Size = ItemViewer.Size;
            Advertisment_Size = ad.Size;
            TagEditor_Size = TagEditor.Size;
            Main_Size = Main.Size;
            CommonFiles_State = commonFiles.WindowState;
            ItemViewer_State = ItemViewer.WindowState;
            Advertisment_State = ad.WindowState;
            TagEditor_State = TagEditor.WindowState;
            Main_State = Main.WindowState;
            SH_Directory = SHDirectory;
            SC_Directory = SCDirectory;
            SHW_Directory = SHWDirectory;
            SCW_Directory = SCWDirectory;
            History = history;
        }

        public UserSettings(byte[] Data)
        {
            MemoryStream ms = new MemoryStream(Data);
            BinaryReader br = new BinaryReader(ms);
            this.CommonFiles_Shown = br.ReadBoolean();
            this.ItemViewer_Shown = br.ReadBoolean();
            this.Advertisment_Shown = br.ReadBoolean();
            this.TagEditor_Shown = br.ReadBoolean();
            // Points are read as signed 16-bit values while Write stores them through a ushort
            // cast, and the bit pattern makes them match. For example, X = −8 is written as 65528
            // and read back as −8. Coordinates outside −32768..32767 keep only their low 16 bits.
            this.CommonFiles_Point = new Point(br.ReadInt16(), br.ReadInt16());
            this.ItemViewer_Point = new Point(br.ReadInt16(), br.ReadInt16());
            this.Advertisment_Point = new Point(br.ReadInt16(), br.ReadInt16());
            this.TagEditor_Point = new Point(br.ReadInt16(), br.ReadInt16());
            this.Main_Point = new Point(br.ReadInt16(), br.ReadInt16());
            // Sizes are read unsigned, so each dimension round-trips in the range 0..65535.
            this.CommonFiles_Size = new Size(br.ReadUInt16(), br.ReadUInt16());
            this.ItemViewer_Size = new Size(br.ReadUInt16(), br.ReadUInt16());
            this.Advertisment_Size = new Size(br.ReadUInt16(), br.ReadUInt16());
            this.TagEditor_Size = new Size(br.ReadUInt16(), br.ReadUInt16());
            this.Main_Size = new Size(br.ReadUInt16(), br.ReadUInt16());
            // Each state takes one byte; the FormWindowState values Normal 0, Minimized 1 and
            // Maximized 2 all fit.
            this.CommonFiles_State = (FormWindowState)br.ReadByte();
            this.ItemViewer_State = (FormWindowState)br.ReadByte();
            this.Advertisment_State = (FormWindowState)br.ReadByte();
            this.TagEditor_State = (FormWindowState)br.ReadByte();
            this.Main_State = (FormWindowState)br.ReadByte();
            // The strings must be in BinaryWriter's length-prefixed form, matching Write.
            this.SH_Directory = br.ReadString();
            this.SC_Directory = br.ReadString();
            this.SHW_Directory = br.ReadString();
            this.SCW_Directory = br.ReadString();
            // The history count is read first to size the array; a count of zero gives an empty
            // array and reads no strings.
            this.History = new string[br.ReadUInt16()];
            for (int c = 0; c < History.Length; c++)
            {
                this.History[c] = br.ReadString();
            }
        }

        /// <summary>
        /// Returns the complete serialized record as a new byte array.
        /// </summary>
        internal byte[] Write()
        {
            MemoryStream ms = new MemoryStream();
            this.Write(ref ms);
            return ms.ToArray();
        }

        internal void Write(ref MemoryStream ms)
        {
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(this.CommonFiles_Shown);
            bw.Write(this.ItemViewer_Shown);
            bw.Write(this.Advertisment_Shown);
            bw.Write(this.TagEditor_Shown);
            // The ushort cast keeps the low 16 bits of each coordinate, which the Int16 reads in
            // the constructor turn back into signed values.
            bw.Write((ushort)this.CommonFiles_Point.X);
            bw.Write((ushort)this.CommonFiles_Point.Y);
            bw.Write((ushort)this.ItemViewer_Point.X);
            bw.Write((ushort)this.ItemViewer_Point.Y);
            bw.Write((ushort)this.Advertisment_Point.X);
            bw.Write((ushort)this.Advertisment_Point.Y);
            bw.Write((ushort)this.TagEditor_Point.X);
            bw.Write((ushort)this.TagEditor_Point.Y);
            bw.Write((ushort)this.Main_Point.X);
            bw.Write((ushort)this.Main_Point.Y);
            bw.Write((ushort)this.CommonFiles_Size.Width);
            bw.Write((ushort)this.CommonFiles_Size.Height);
            bw.Write((ushort)this.ItemViewer_Size.Width);
            bw.Write((ushort)this.ItemViewer_Size.Height);
            bw.Write((ushort)this.Advertisment_Size.Width);
            bw.Write((ushort)this.Advertisment_Size.Height);
            bw.Write((ushort)this.TagEditor_Size.Width);
            bw.Write((ushort)this.TagEditor_Size.Height);
            bw.Write((ushort)this.Main_Size.Width);
            bw.Write((ushort)this.Main_Size.Height);
            bw.Write((byte)this.CommonFiles_State);
            bw.Write((byte)this.ItemViewer_State);
            bw.Write((byte)this.Advertisment_State);
            bw.Write((byte)this.TagEditor_State);
            bw.Write((byte)this.Main_State);
            // BinaryWriter throws on a null string, so all four directories must be non-null
            // before saving.
            bw.Write(this.SH_Directory);
            bw.Write(this.SC_Directory);
            bw.Write(this.SHW_Directory);
            bw.Write(this.SCW_Directory);
            // The count is written before the entries so the reader can allocate History before
            // reading the strings. History must not be null here.
            bw.Write((ushort)History.Length);
            foreach (string s in this.History)
            {
                bw.Write(s);
            }
        }

        #region Update
        /// <summary>
        /// Each Update_ method refreshes one window's entry, for example after it is moved or
        /// resized, and leaves the rest of the record unchanged.
        /// </summary>
        public void Update_commonFiles(ref frm_Common_Files commonFiles)
        {
            CommonFiles_Shown = commonFiles.Visible;
            CommonFiles_Point = commonFiles.Location;
            CommonFiles_Size = commonFiles.Size;
            CommonFiles_State = commonFiles.WindowState;
        }
        public void Update_TagEditor(ref frm_DataWindow TagEditor)
        {
            TagEditor_Shown = TagEditor.Visible;
            TagEditor_Point = TagEditor.Location;
            TagEditor_Size = TagEditor.Size;
            TagEditor_State = TagEditor.WindowState;
        }
        public void Update_ItemViewer(ref frm_ItemViewer ItemViewer)
        {
            ItemViewer_Shown = ItemViewer.Visible;
            ItemViewer_Point = ItemViewer.Location;
            ItemViewer_Size = ItemViewer.Size;
            ItemViewer_State = ItemViewer.WindowState;
        }
        /// <summary>
        /// The main form has no shown flag, so only its location, size and state are copied.
        /// </summary>
        public void Update_Main(ref frm_Main Main)
        {
            Main_Point = Main.Location;
            Main_Size = Main.Size;
            Main_State = Main.WindowState;
        }
        public void Update_Advertisment(ref Frm_AdWindow ad)
        {
            Advertisment_Shown = ad.Visible;
            Advertisment_Point = ad.Location;
            Advertisment_Size = ad.Size;
            Advertisment_State = ad.WindowState;
        }
        #endregion

        /// <summary>
        /// The values are applied in groups: visibility, then locations, then sizes, then window
        /// states. The main form's visibility is left as it is.
        /// </summary>
        public void Set_Window_Properties( ref frm_Common_Files commonFiles, ref frm_DataWindow TagEditor, ref frm_ItemViewer ItemViewer, ref frm_Main Main, ref Frm_AdWindow ad)
        {
            commonFiles.Visible = CommonFiles_Shown;
            ItemViewer.Visible = ItemViewer_Shown;
            ad.Visible = Advertisment_Shown;
            TagEditor.Visible = TagEditor_Shown;
            commonFiles.Location = CommonFiles_Point;
            ItemViewer.Location = ItemViewer_Point;
            ad.Location = Advertisment_Point;
            TagEditor.Location = TagEditor_Point;
            Main.Location = Main_Point;
            commonFiles.Size = CommonFiles_Size;
            ItemViewer.Size = ItemViewer_Size;
            ad.Size = Advertisment_Size;
            TagEditor.Size = TagEditor_Size;
            Main.Size = Main_Size;
            commonFiles.WindowState = CommonFiles_State;
            ItemViewer.WindowState = ItemViewer_State;
            ad.WindowState = Advertisment_State;
            TagEditor.WindowState = TagEditor_State;
            Main.WindowState = Main_State;
        }

        public void Save()
        {

        }
    }
}
