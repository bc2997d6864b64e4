/*
 * Paints a panel as a two-band vertical gradient that splits at a fifth of the height, recomputed
 * on each paint. When DrawBoarder is true, a rounded one-pixel border is drawn over the bands.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace SH_Image_Toolbox
{
    public class RibbonHeaderPanel : Panel
    {
        private const int Boder_Curve = 5;
        private const int Boder_Pad = 1;
        private const int Boder_Bot_adj = 1;
        private const int Boder_Rig_adj = 2;

        /// <summary>
        /// Row where the two bands meet, set at the start of each paint; the rectangle and brush
        /// fields below only hold values for the current paint.
        /// </summary>
        private int p_Break;
        Rectangle r_Top;
        Rectangle r_Bot;
        Brush b_Top;
        Brush b_Bot;
        bool DrawBoarder;
        Color c1 = Color.FromArgb(219, 230, 244);
        Color c2 = Color.FromArgb(207, 221, 239);
        Color c3 = Color.FromArgb(201, 217, 237);
        Color c4 = Color.FromArgb(231, 242, 255);
        Color cB = Color.FromArgb(141, 178, 227);
        Pen p_Border = new Pen(Color.FromArgb(141, 178, 227));
        public RibbonHeaderPanel()
        {
            this.DoubleBuffered = true;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Example: Height 100 gives p_Break 20, so r_Top covers rows 0 to 20 and r_Bot covers
            // rows 20 to 99.
            p_Break = (int)(Height * 0.2f);
            r_Top = new Rectangle(new Point(0, 0), new Size(Width, p_Break + 1));
            r_Bot = new Rectangle(new Point(0, p_Break), new Size(Width, Height - p_Break));
            b_Top = new LinearGradientBrush(new Point(0, 0), new Point(0, p_Break), c1, c2);
            // The lower gradient ends at r_Bot.Height + p_Break, which equals Height, so it spans
            // the whole lower band.
            b_Bot = new LinearGradientBrush(new Point(0, p_Break), new Point(0, r_Bot.Height + p_Break), c3, c4);
            // The lower band is filled first so the top band, one row taller than p_Break, paints
            // over the shared row.
            e.Graphics.FillRectangle(b_Bot, r_Bot);
            e.Graphics.FillRectangle(b_Top, r_Top);
            // Brushes are created for each paint and disposed right after the fills; only p_Border
            // is kept for the control's lifetime.
            b_Top.Dispose();
            b_Bot.Dispose();
            if (DrawBoarder)
            {
                // Same border geometry as RibbonGroupBox: 10 by 10 corner arcs, the right edge at
                // x Width - 3 and the bottom edge at y Height - 2.
                e.Graphics.DrawArc(p_Border, new Rectangle(new Point(Boder_Pad, Boder_Pad), new Size(10, 10)), 180, 90);
                e.Graphics.DrawArc(p_Border, new Rectangle(new Point(Boder_Pad, this.Height - Boder_Pad - Boder_Bot_adj - (10)), new Size(10, 10)), 90, 90);
                e.Graphics.DrawArc(p_Border, new Rectangle(new Point(this.Width - (Boder_Curve * 2 + Boder_Pad) - Boder_Rig_adj, Boder_Pad), new Size(10, 10)), 270, 90);
                e.Graphics.DrawArc(p_Border, new Rectangle(new Point(this.Width - (Boder_Curve * 2 + Boder_Pad) - Boder_Rig_adj, this.Height - Boder_Pad - Boder_Bot_adj - (10)), new Size(10, 10)), 0, 90);
                e.Graphics.DrawLine(p_Border, new Point(Boder_Curve + Boder_Pad, Boder_Pad), new Point(this.Width - (Boder_Curve + Boder_Pad), Boder_Pad));
                e.Graphics.DrawLine(p_Border, new Point(Boder_Curve + Boder_Pad, this.Height - Boder_Pad - Boder_Bot_adj), new Point(this.Width - (Boder_Curve + Boder_Pad), this.Height - Boder_Pad - Boder_Bot_adj));
                e.Graphics.DrawLine(p_Border, new Point(Boder_Pad, Boder_Curve + Boder_Pad), new Point(Boder_Pad, this.Height - (Boder_Curve + Boder_Pad)));
                e.Graphics.DrawLine(p_Border, new Point(this.Width - Boder_Pad - Boder_Rig_adj, Boder_Curve + Boder_Pad), new Point(this.Width - Boder_Pad - Boder_Rig_adj, this.Height - Boder_Pad - Boder_Curve));
            }
        }
    }
}
