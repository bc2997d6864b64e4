/*
 * Paints a panel as a group box with a rounded one-pixel border and a filled caption strip along
 * the bottom edge, with the caption text centred across it. All geometry is recomputed from Width
 * and Height on each paint. Setting the caption text or the font invalidates the panel so it
 * repaints.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace SH_Image_Toolbox
{
    public class RibbonGroupBox : Panel
    {
        /// <summary>
        /// Corner radius; every arc and pie is drawn in a 10 by 10 box, twice this value.
        /// </summary>
        private const int Boder_Curve = 5;
        private const int Boder_Pad = 1;
        /// <summary>
        /// These pull the bottom edge up one pixel and the right edge in two pixels from the padded
        /// bounds.
        /// </summary>
        private const int Boder_Bot_adj = 1;
        private const int Boder_Rig_adj = 2;
        /// <summary>
        /// Caption strip height: the 10-pixel r_Label_Top plus the 5-pixel r_Label_Bot; the text is
        /// placed this far above the bottom plus one, at y Height - 16.
        /// </summary>
        private const int Label_Size = 15;

        string _text = "Ribbon-sytle group box";
        Font _font = new Font("Microsoft Sans Serif", 8.25f);
        Brush b_Label = new SolidBrush(Color.FromArgb(193, 217, 240));
        Brush b_Text = new SolidBrush(Color.FromArgb(62, 106, 194));
        Pen p_Border = new Pen(Color.FromArgb(159, 189, 213));
        Rectangle r_Label_Bot;
        Rectangle r_Label_Top;
        /// <summary>
        /// Caption property separate from the inherited Text; only this value is painted.
        /// </summary>
        [Category("Appearance")]
        public string text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Replaces the inherited font with a field, so painting and measuring use this value;
        /// setting it repaints.
        /// </summary>
        public override Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                _font = value;
                this.Invalidate();
            }
        }
        public RibbonGroupBox()
        {
            this.BackColor = Color.Transparent;
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // Caption strip: for Height 100 and Width 200, r_Label_Top spans y 83 to 93 over x 1
            // to 197, and the narrower r_Label_Bot spans y 93 to 98 over x 6 to 194, leaving the
            // bottom corners to the pies.
            r_Label_Bot = new Rectangle(Boder_Curve + Boder_Pad, this.Height - Boder_Pad - Boder_Bot_adj - Boder_Curve, this.Width - (Boder_Curve + Boder_Pad) * 2, Boder_Curve);
            r_Label_Top = new Rectangle(Boder_Pad, this.Height - Boder_Pad - Boder_Bot_adj - Boder_Curve - 10, this.Width - Boder_Pad * 2 - Boder_Rig_adj, 10);

            e.Graphics.FillRectangle(b_Label, r_Label_Top);
            e.Graphics.FillRectangle(b_Label, r_Label_Bot);

            // Quarter pies in 10 by 10 boxes at y Height - 12 round the strip's bottom-left corner
            // (90 to 180 degrees) and bottom-right corner (0 to 90 degrees), matching the border
            // arcs.
            e.Graphics.FillPie(b_Label, new Rectangle(new Point(Boder_Pad, this.Height - Boder_Pad - Boder_Bot_adj - (10)), new Size(10, 10)), 90, 90);
            e.Graphics.FillPie(b_Label, new Rectangle(new Point(this.Width - (Boder_Curve * 2 + Boder_Pad) - Boder_Rig_adj, this.Height - Boder_Pad - Boder_Bot_adj - (10)), new Size(10, 10)), 0, 90);

            SizeF measure = e.Graphics.MeasureString(_text, Font);
            // The text is centred horizontally by its measured width and set at a fixed offset
            // from the bottom, not centred vertically in the strip.
            PointF pos = new PointF(((this.Width - measure.Width) / 2), this.Height - Label_Size - 1);

            e.Graphics.DrawString(_text, Font, b_Text, pos);

            // The border is drawn last so it lies over the caption fill: four quarter arcs at the
            // corners, then four straight edges between them, with the right edge at x Width - 3
            // and the bottom at y Height - 2.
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
