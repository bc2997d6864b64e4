/*
 * Draws a one-line caption bar. It clears to its own BackColor, places _text by Text_Alignment
 * with a one-pixel margin, then draws a one-pixel base line along the bottom row. Changing the
 * text, the alignment or BackColor invalidates the bar so it repaints.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace SH_Image_Toolbox
{
    public class RibbonLabelBar : Control
    {
        string _text = "Ribbon-sytle Label Bar";
        System.Drawing.ContentAlignment _Text_Alignment = ContentAlignment.MiddleLeft;
        Color _BackColor = Color.FromArgb(221, 231, 238);
        Color _BaseLineColor = Color.FromArgb(197, 197, 197);
        /// <summary>
        /// Margin in pixels between the text and any edge it is aligned to.
        /// </summary>
        int Pad = 1;
        /// <summary>
        /// Caption painted by OnPaint; separate from the inherited Text.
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
                Invalidate();
            }
        }
        [Category("Appearance")]
        public ContentAlignment Text_Alignment
        {
            get
            {
                return _Text_Alignment;
            }
            set
            {
                _Text_Alignment = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Backed by its own field, which OnPaint clears with; the base BackColor is not consulted.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return _BackColor;
            }
            set
            {
                _BackColor = value;
                Invalidate();
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            SizeF measure = e.Graphics.MeasureString(_text, Font);
            // Starts centred on both axes, and the switch then overrides only the axes the
            // alignment moves, so MiddleCenter falls to default and stays centred. Example: Width
            // 200 and text 60 wide with MiddleRight give X = 200 - 60 - 1 = 139, with Y still
            // centred.
            PointF pos = new PointF((Width - measure.Width) / 2, (Height - measure.Height) / 2);
            switch (_Text_Alignment)
            {
                case ContentAlignment.BottomCenter:
                    pos.Y = Height - measure.Height - Pad;
                    break;
                case ContentAlignment.BottomLeft:
                    pos.Y = Height - measure.Height - Pad;
                    pos.X = Pad;
                    break;
                case ContentAlignment.BottomRight:
                    pos.Y = Height - measure.Height - Pad;
                    pos.X = Width - measure.Width - Pad;
                    break;
                case ContentAlignment.MiddleLeft:
                    pos.X = Pad;
                    break;
                case ContentAlignment.MiddleRight:
                    pos.X = Width - measure.Width - Pad;
                    break;
                case ContentAlignment.TopCenter:
                    pos.Y = Pad;
                    break;
                case ContentAlignment.TopLeft:
                    pos.Y = Pad;
                    pos.X = Pad;
                    break;
                case ContentAlignment.TopRight:
                    pos.X = Width - measure.Width - Pad;
                    pos.Y = Pad;
                    break;
                default:
                    break;
            }
            using (SolidBrush textBrush = new SolidBrush(ForeColor)) e.Graphics.DrawString(_text, Font, textBrush, pos);
            // The base line is drawn after the text, so it covers any text that reaches the bottom
            // row.
            using (Pen baseLinePen = new Pen(_BaseLineColor)) e.Graphics.DrawLine(baseLinePen, 0, Height - 1, Width - 1, Height - 1);
        }
    }
}
