/*
 * Paints a panel as a status bar: two vertical gradient bands meet about a third of the way down,
 * framed by two one-pixel lines at the top and two at the bottom.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace SH_Image_Toolbox
{
    public class RibbonStatusBarPanel : Panel
    {
        private int p_Break;
        Rectangle r_Top;
        Rectangle r_Bot;
        Brush b_Top;
        Brush b_Bot;
        protected override void OnPaint(PaintEventArgs e)
        {
            // The split is a third of the height minus the four line rows, plus the two top rows:
            // for Height 24, (int)(20 * 0.3333333) + 2 = 8, so r_Top covers rows 0 to 7 and r_Bot
            // covers rows 8 to 21.
            p_Break = (int)((Height - 4) * 0.3333333) + 2;
            r_Top = new Rectangle(new Point(0, 0), new Size(Width, p_Break));
            r_Bot = new Rectangle(new Point(0, p_Break), new Size(Width, Height - p_Break - 2));
            b_Top = new LinearGradientBrush(new Point(0, 0), new Point(0, p_Break), c1, c2);
            b_Bot = new LinearGradientBrush(new Point(0, p_Break), new Point(0, r_Bot.Height + p_Break), c3, c4);
            e.Graphics.FillRectangle(b_Bot, r_Bot);
            e.Graphics.FillRectangle(b_Top, r_Top);
            b_Top.Dispose();
            b_Bot.Dispose();
            // The lines are drawn after the fills, so the top two and bottom two rows show the pen
            // colours over the gradient.
            e.Graphics.DrawLine(p_Top1, new Point(0, 0), new Point(Width, 0));
            e.Graphics.DrawLine(p_Top2, new Point(0, 1), new Point(Width, 1));
            e.Graphics.DrawLine(p_Bottom1, new Point(0, Height - 2), new Point(Width, Height - 2));
            e.Graphics.DrawLine(p_Bottom2, new Point(0, Height - 1), new Point(Width, Height - 1));
        }
        /// <summary>
        /// Field initialisers run when the control is constructed, so these colours and pens are
        /// set before any OnPaint even though they are declared after it.
        /// </summary>
        Color c1 = Color.FromArgb(255, 255, 255);
        Color c2 = Color.FromArgb(199, 220, 248);
        Color c3 = Color.FromArgb(179, 208, 245);
        Color c4 = Color.FromArgb(215, 229, 247);
        Pen p_Top1 = new Pen(Color.FromArgb(86, 125, 176));
        Pen p_Top2 = new Pen(Color.FromArgb(255, 255, 255));
        Pen p_Bottom1 = new Pen(Color.FromArgb(205, 224, 247));
        Pen p_Bottom2 = new Pen(Color.FromArgb(186, 212, 247));
    }
}
