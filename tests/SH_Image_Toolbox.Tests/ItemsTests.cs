/*
 * Round-trips saved data. UserSettings captures five windows' location, size, state and
 * visibility, plus four directory strings and a file history. The bytes from Write feed a new
 * UserSettings, which sets them on fresh windows, and the Update methods refresh the stored
 * advertisement and main rectangles. AdobeColorTable, AdvertisementDataFile and VersionTableV1 are
 * each written and read back.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SH_Image_Toolbox.Tests
{
    public class ItemsTests
    {
        static void Place(Form form, int x, int y, int w, int h, FormWindowState state)
        {
            // A manual start position keeps the Location set here instead of letting Windows Forms
            // choose one.
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(x, y);
            form.Size = new Size(w, h);
            form.WindowState = state;
        }

        [Fact]
        public void WindowLayoutWrittenAndReadBackIsSetOnNewWindows()
        {
            frm_Common_Files commonFiles = new frm_Common_Files();
            frm_DataWindow tagEditor = new frm_DataWindow();
            frm_ItemViewer itemViewer = new frm_ItemViewer();
            frm_Main main = new frm_Main();
            Frm_AdWindow ad = new Frm_AdWindow();
            Place(commonFiles, -1200, -20, 300, 200, FormWindowState.Normal); // on a monitor left of and above the primary
            Place(tagEditor, 30, 40, 310, 210, FormWindowState.Minimized);
            Place(itemViewer, 50, 60, 320, 220, FormWindowState.Normal);
            Place(main, 70, 80, 640, 480, FormWindowState.Normal);
            Place(ad, 90, 100, 330, 230, FormWindowState.Normal);
            // Only the item viewer is made visible, so the visibility compared below differs
            // between windows.
            itemViewer.Visible = true;
            UserSettings settings = new UserSettings(ref commonFiles, ref tagEditor, ref itemViewer, ref main, ref ad, "sh", "sc", "shw", "scw", new[] { "a.gm1", "b.tgx" });

            // Write's bytes go straight into the reading constructor, with no file between.
            UserSettings read = new UserSettings(settings.Write());
            frm_Common_Files commonFiles2 = new frm_Common_Files();
            frm_DataWindow tagEditor2 = new frm_DataWindow();
            frm_ItemViewer itemViewer2 = new frm_ItemViewer();
            frm_Main main2 = new frm_Main();
            Frm_AdWindow ad2 = new Frm_AdWindow();
            foreach (Form f in new Form[] { commonFiles2, tagEditor2, itemViewer2, main2, ad2 })
                f.StartPosition = FormStartPosition.Manual;
            read.Set_Window_Properties(ref commonFiles2, ref tagEditor2, ref itemViewer2, ref main2, ref ad2);

            Form[] before = { commonFiles, tagEditor, itemViewer, main, ad };
            Form[] after = { commonFiles2, tagEditor2, itemViewer2, main2, ad2 };
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(before[i].Location, after[i].Location);
                Assert.Equal(before[i].Size, after[i].Size);
                Assert.Equal(before[i].WindowState, after[i].WindowState);
                if (before[i] != main)
                    Assert.Equal(before[i].Visible, after[i].Visible);
            }
            Assert.Equal(new[] { "sh", "sc", "shw", "scw" }, new[] { read.SH_Directory, read.SC_Directory, read.SHW_Directory, read.SCW_Directory });
            // The history keeps its entries in order.
            Assert.Equal(new[] { "a.gm1", "b.tgx" }, read.History);

            Place(ad, 5, 6, 400, 300, FormWindowState.Normal);
            // Update_Advertisment and Update_Main copy the window's current location and size into
            // read, as the asserts below show.
            read.Update_Advertisment(ref ad);
            Place(main, 7, 8, 500, 400, FormWindowState.Normal);
            read.Update_Main(ref main);
            Assert.Equal(new Rectangle(5, 6, 400, 300), new Rectangle(read.Advertisment_Point, read.Advertisment_Size));
            Assert.Equal(new Rectangle(7, 8, 500, 400), new Rectangle(read.Main_Point, read.Main_Size));
            foreach (Form f in before) f.Dispose();
            foreach (Form f in after) f.Dispose();
        }

        [Fact]
        public void FileItemsWrittenAndReadBackKeepTheirValues()
        {
            Color[] colors = { Color.FromArgb(1, 2, 3), Color.FromArgb(250, 128, 0), Color.FromArgb(9, 99, 199) };
            MemoryStream ms = new MemoryStream();
            // Three colours with index 2 marked transparent, written into ms.
            new AdobeColorTable(colors, 2).Write(ref ms);
            AdobeColorTable act = new AdobeColorTable(ms.ToArray());
            Assert.Equal(Array.ConvertAll(colors, c => c.ToArgb()), Array.ConvertAll(act.colors, c => c.ToArgb()));
            Assert.Equal(2, act.TrasparentIndex);
            // unk2 is not passed to the constructor, yet it reads back as 0xFFFF.
            Assert.Equal(0xFFFF, act.unk2);

            string file = Path.GetTempFileName();
            // The arguments are the show flag, width, height, two scroll values, HTML and window
            // text, matching the properties compared below.
            new AdvertisementDataFile(true, 640, 480, 12, 34, "<p>ad</p>", "Title").Write(file);
            AdvertisementDataFile adf = new AdvertisementDataFile(File.ReadAllBytes(file));
            // ReadString reads a length-prefixed string, so the file begins with the marker
            // ADF_V1.
            Assert.Equal("ADF_V1", new BinaryReader(new MemoryStream(File.ReadAllBytes(file))).ReadString());
            Assert.Equal(new object[] { true, (ushort)640, (ushort)480, (ushort)12, (ushort)34, "<p>ad</p>", "Title" },
                new object[] { adf.Show_Window, adf.Window_Width, adf.Window_Height, adf.Vertical_Scroll, adf.Horizontal_Scroll, adf.HTML_Code, adf.Window_Text });

            // the constructor describes the running program, here the test host: the fields are set as it sets them
            VersionTableV1 table = new VersionTableV1();
            table.HandelDownloadInApp = true;
            table.BuildTime = new DateTime(2026, 12, 10, 17, 45, 0);
            table.BuildVersion = new Version(1, 2, 3, 4);
            // Above the int range, so the size must be stored in 64 bits.
            table.BuildSize = 123456789012;
            table.BuildDownloadLoacation = "http://localhost/build.zip";
            table.BuildUpdateDisription = "fixes";
            table.Write(file);
            VersionTableV1 read = new VersionTableV1(File.ReadAllBytes(file));
            File.Delete(file);
            // The time of day set earlier is lost: only the date part reads back.
            Assert.Equal(new DateTime(2026, 12, 10), read.BuildTime);
            Assert.Equal(new object[] { true, new Version(1, 2, 3, 4), 123456789012L, "http://localhost/build.zip", "fixes" },
                new object[] { read.HandelDownloadInApp, read.BuildVersion, read.BuildSize, read.BuildDownloadLoacation, read.BuildUpdateDisription });
        }
    }
}
