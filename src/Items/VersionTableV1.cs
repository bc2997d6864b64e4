/*
 * Describes an application build for update checks: whether the download is handled in-app, plus
 * the build date, version, size, download location and description. The first constructor fills
 * these from the running executable's file, and the byte-array constructor parses a record that
 * begins with the "VT1" tag. Write emits the same layout. The date keeps only year, month and day,
 * and each version component is stored in one byte.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SH_Image_Toolbox
{
    public struct VersionTableV1
    {
        #region Header
        const string TableID = "VT1";
        #endregion

        #region Data
        public bool HandelDownloadInApp;
        public DateTime BuildTime;
        public Version BuildVersion;
        public Int64 BuildSize;
        public string BuildDownloadLoacation;
        public string BuildUpdateDisription;
        #endregion

        public VersionTableV1(string downloadLoc, string Discription_of_build, bool useSelfDownloadMethod)
        {
            HandelDownloadInApp = useSelfDownloadMethod;
            // The build time is taken as the executable file's last write time, not as a stored
            // value.
            BuildTime = new FileInfo(System.Windows.Forms.Application.ExecutablePath).LastWriteTime;
            // Version(string) needs two to four numeric components, so ProductVersion must be in
            // that form.
            BuildVersion = new Version(Application.ProductVersion);
            BuildSize = new FileInfo(System.Windows.Forms.Application.ExecutablePath).Length;
            BuildDownloadLoacation = downloadLoc;
            BuildUpdateDisription = Discription_of_build;
        }

        public VersionTableV1(byte[] Data)
        {
            MemoryStream ms = new MemoryStream(Data);
            BinaryReader br = new BinaryReader(ms);

            // On a tag mismatch the user is told, and the struct is reset to its default.
            // BuildVersion and both strings are then null, and the numbers are zero.
            if (br.ReadString() != TableID) { MessageBox.Show("Could not read update file. Please check the homepage or stronghold heaven for more information", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); this = new VersionTableV1(); return; }
            HandelDownloadInApp = br.ReadBoolean();
            // This reads year as 16 bits, then month and day bytes, in the same order Write uses;
            // the time of day is always midnight.
            BuildTime = new DateTime(br.ReadUInt16(), br.ReadByte(), br.ReadByte());
            // Each component is limited to 0..255.
            BuildVersion = new Version(br.ReadByte(), br.ReadByte(), br.ReadByte(), br.ReadByte());
            BuildSize = br.ReadInt64();
            BuildDownloadLoacation = br.ReadString();
            BuildUpdateDisription = br.ReadString();
        }

        internal void Write(ref MemoryStream ms)
        {
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(TableID);
            bw.Write(HandelDownloadInApp);
            bw.Write((UInt16)BuildTime.Year);
            bw.Write((byte)BuildTime.Month);
            bw.Write((byte)BuildTime.Day);
            bw.Write((byte)BuildVersion.Major);
            bw.Write((byte)BuildVersion.Minor);
            // Build and Revision are −1 when the version has fewer parts, and the byte cast turns
            // −1 into 255. So "1.2" is read back as 1.2.255.255.
            bw.Write((byte)BuildVersion.Build);
            bw.Write((byte)BuildVersion.Revision);
            bw.Write(BuildSize);
            bw.Write(BuildDownloadLoacation);
            bw.Write(BuildUpdateDisription);
        }

        internal void Write(string SaveLocation)
        {
            MemoryStream ms = new MemoryStream();
            this.Write(ref ms);
            // FileMode.Create replaces any existing file.
            Stream fs = File.Open(SaveLocation, FileMode.Create);
            fs.Write(ms.ToArray(), 0, (int)ms.Length);
            fs.Close();
        }
    }
}
