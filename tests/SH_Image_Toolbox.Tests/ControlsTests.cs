/*
 * Draws controls off screen with DrawToBitmap and checks pixels: how far the progress bar's fill
 * reaches, where the label bar puts its text for three alignments, and the colours of the ribbon
 * panels' bands.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace SH_Image_Toolbox.Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// The bitmap matches the control's size, so pixel coordinates are the control's own.
        /// </summary>
        static Bitmap Draw(Control control)
        {
            Bitmap bm = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bm, new Rectangle(0, 0, control.Width, control.Height));
            return bm;
        }

        [Fact]
        public void ProgressBarFillsItsValueOverMaximumOfItsWidth()
        {
            BetterProgressBar bar = new BetterProgressBar();
            bar.Size = new Size(200, 30);
            bar.Text = "% done";
            // 20 of 80 is a quarter, so on a 200-pixel bar the fill ends near x 50: columns 2 and
            // 49 carry the fill's top colour and column 51 no longer does.
            bar.SetValue(20, 80);

            Bitmap bm = Draw(bar);

            int progressTop = Color.FromArgb(103, 156, 224).ToArgb();
            Assert.Equal(progressTop, bm.GetPixel(2, 2).ToArgb());
            Assert.Equal(progressTop, bm.GetPixel(49, 2).ToArgb());
            Assert.NotEqual(progressTop, bm.GetPixel(51, 2).ToArgb());
            Assert.NotEqual(progressTop, bm.GetPixel(190, 2).ToArgb());
        }

        // the box of the pixels drawn in the label's fore colour
        static Rectangle TextBox(RibbonLabelBar label)
        {
            Bitmap bm = Draw(label);
            Rectangle box = Rectangle.Empty;
            for (int y = 0; y < bm.Height - 1; y++)
                for (int x = 0; x < bm.Width; x++)
                    if (bm.GetPixel(x, y).R < 100)
                        box = box.IsEmpty ? new Rectangle(x, y, 1, 1) : Rectangle.Union(box, new Rectangle(x, y, 1, 1));
            return box;
        }

        [Fact]
        public void LabelBarPutsItsTextWhereTextAlignmentSays()
        {
            RibbonLabelBar label = new RibbonLabelBar();
            label.Size = new Size(300, 60);
            label.text = "Label";

            label.Text_Alignment = ContentAlignment.TopLeft;
            Rectangle topLeft = TextBox(label);
            label.Text_Alignment = ContentAlignment.MiddleCenter;
            Rectangle middleCenter = TextBox(label);
            label.Text_Alignment = ContentAlignment.BottomRight;
            Rectangle bottomRight = TextBox(label);

            Assert.InRange(topLeft.Left, 0, 5);
            Assert.InRange(topLeft.Top, 0, 10);
            // The text box's centre must lie within 5 pixels of the label's centre, (150, 30) on a
            // 300 by 60 label.
            Assert.InRange(150 - (middleCenter.Left + middleCenter.Right) / 2, -5, 5);
            Assert.InRange(30 - (middleCenter.Top + middleCenter.Bottom) / 2, -5, 5);
            Assert.InRange(300 - bottomRight.Right, 0, 8);
            Assert.InRange(60 - bottomRight.Bottom, 0, 10);
            // Equal sizes show that alignment moves the text without scaling or cutting it.
            Assert.Equal(topLeft.Size, bottomRight.Size);
        }

        [Fact]
        public void RibbonPanelsPaintTheirBands()
        {
            RibbonStatusBarPanel status = new RibbonStatusBarPanel();
            status.Size = new Size(100, 24);
            RibbonGroupBox group = new RibbonGroupBox();
            group.Size = new Size(100, 60);
            group.text = "Group";

            Bitmap bm = Draw(status);
            // Row 0 and row 23 are the status bar's top and bottom edges, which carry different
            // colours.
            Assert.Equal(Color.FromArgb(86, 125, 176).ToArgb(), bm.GetPixel(50, 0).ToArgb());
            Assert.Equal(Color.FromArgb(186, 212, 247).ToArgb(), bm.GetPixel(50, 23).ToArgb());
            bm = Draw(group);
            Assert.Equal(Color.FromArgb(193, 217, 240).ToArgb(), bm.GetPixel(3, 52).ToArgb());
            Assert.Equal(Color.FromArgb(159, 189, 213).ToArgb(), bm.GetPixel(50, 1).ToArgb());
        }
    }
}
