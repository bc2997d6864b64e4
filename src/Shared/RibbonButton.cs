/*
 * Draws a custom-painted button whose look depends on two flags kept by the mouse handlers. Each
 * enter, leave, press and release updates _MouseOver or _MouseDown and calls Invalidate, so
 * OnPaint redraws in the matching style. With the pointer over and not pressed, OnPaint fills a
 * light layered bevel. With the pointer over and pressed, it fills a darker bevel with inner
 * shadows along the top and right edges; otherwise it paints no face. The image and the text are
 * then drawn on top, each placed on its own by GetDockingPoint from its size and alignment, so the
 * two can overlap when given the same alignment.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace SH_Image_Toolbox
{
    public class RibbonButton : Control
    {
        private object dump = 1;
        /// <summary>
        /// Set by OnMouseEnter and OnMouseLeave; OnPaint draws a face only while this is true, so a
        /// button pressed and then left shows no face until the pointer returns, when it shows the
        /// pressed face.
        /// </summary>
        private bool _MouseOver;
        private bool _MouseDown;
        private Image _Image;
        private System.Drawing.ContentAlignment _ImageAlign = ContentAlignment.MiddleCenter;
        private System.Drawing.ContentAlignment _TextAlign = ContentAlignment.MiddleCenter;
        /// <summary>
        /// Read only by GetDockingPoint during OnPaint; this setter and the TextAlign setter store
        /// the value without invalidating, so a change appears at the next repaint.
        /// </summary>
        public System.Drawing.ContentAlignment ImageAlign
        {
            get
            {
                return _ImageAlign;
            }
            set
            {
                _ImageAlign = value;
            }
        }
        public System.Drawing.ContentAlignment TextAlign
        {
            get
            {
                return _TextAlign;
            }
            set
            {
                _TextAlign = value;
            }
        }
        /// <summary>
        /// Drawn at its own pixel size, not scaled to the control; setting it repaints at once, and
        /// null skips drawing it.
        /// </summary>
        public Image Image
        {
            get
            {
                return _Image;
            }
            set
            {
                _Image = value;
                Invalidate();
            }
        }
        public RibbonButton()
        {
            DoubleBuffered = true;
            // ResizeRedraw repaints on every resize, so the size-derived geometry in OnPaint is
            // recomputed from the new size; AllPaintingInWmPaint with DoubleBuffer paints
            // off-screen in one pass to avoid flicker, and SupportsTransparentBackColor lets
            // BackColor be transparent.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            base.OnMouseDown(mevent);
            _MouseDown = true;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            _MouseDown = false;
            Invalidate();
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            _MouseOver = true;
            Invalidate();
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            _MouseOver = false;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            // Hover face: two nested octagons, with corners cut by about one pixel at the top and
            // two at the bottom, leave a one-pixel rim; a front fill split into an upper and a
            // lower band goes inside them.
            if (_MouseOver & !_MouseDown)
            {
                //Back--------------------------------------------
                int w = Width - 1;
                int h = Height - 1;
                int d = 1;
                e.Graphics.FillPolygon(new LinearGradientBrush(new Point(d, d), new Point(d, h), Color.White, Color.FromArgb(194, 170, 121)), new Point[] { new Point(d, d + 1), new Point(d + 1, d), new Point(w - d - 1, d), new Point(w - d, d + 1), new Point(w - d, h - d - 2), new Point(w - d - 2, h - d), new Point(d + 1, h - d), new Point(d, h - d - 2) });
                // d goes from 1 to 2, insetting the second octagon one pixel on every side so the
                // first shows only as a rim.
                d++;
                e.Graphics.FillPolygon(new LinearGradientBrush(new Point(d, d), new Point(d, h), Color.White, Color.FromArgb(255, 243, 93)), new Point[] { new Point(d, d + 1), new Point(d + 1, d), new Point(w - d - 1, d), new Point(w - d, d + 1), new Point(w - d, h - d - 2), new Point(w - d - 2, h - d), new Point(d + 1, h - d), new Point(d, h - d - 2) });
                //Front-------------------------------------------
                d++;
                // The upper band is 40% of the height left inside a 3-pixel inset: for Height 40,
                // up_h = round(34 * 0.4) = 14, so up_r covers y 3 to 18 and down_r starts at y 14;
                // down is filled second and covers the overlap.
                int up_h = (int)Math.Round((Height - d * 2) * 0.4);
                // Both gradient colours are the same, so the upper band is a flat fill.
                Brush up = new LinearGradientBrush(new Point(d, d), new Point(d, up_h + d), Color.FromArgb(255, 253, 220), Color.FromArgb(255, 253, 220));
                Brush down = new LinearGradientBrush(new Point(d, up_h), new Point(d, Height - d), Color.FromArgb(255, 215, 72), Color.FromArgb(255, 235, 174));
                // The width w - d - 3 equals Width - 7, so both bands start at x 3 and stop short
                // of the right rim.
                Rectangle up_r = new Rectangle(d, d, w - d - 3, up_h + 1);
                Rectangle down_r = new Rectangle(d, up_h, w - d - 3, h - up_h - d);
                e.Graphics.FillRectangle(up, up_r);
                e.Graphics.FillRectangle(down, down_r);
            }
            // Pressed face: the same octagon rim in darker colours, the two-band fill, then two
            // translucent black shadows that fade inward from the top and right edges.
            if (_MouseOver & _MouseDown)
            {
                //Back--------------------------------------------
                int w = Width - 1;
                int h = Height - 1;
                int d = 1;
                e.Graphics.FillPolygon(new LinearGradientBrush(new Point(d, d), new Point(d, h), Color.FromArgb(139, 118, 84), Color.FromArgb(196, 185, 168)), new Point[] { new Point(d, d + 1), new Point(d + 1, d), new Point(w - d - 1, d), new Point(w - d, d + 1), new Point(w - d, h - d - 2), new Point(w - d - 2, h - d), new Point(d + 1, h - d), new Point(d, h - d - 2) });
                // Same inset step as d++ in the hover branch; the inner octagon is kept in polyb
                // before it is filled.
                d = 2;
                Point[] polyb = new Point[] { new Point(d, d + 1), new Point(d + 1, d), new Point(w - d - 1, d), new Point(w - d, d + 1), new Point(w - d, h - d - 2), new Point(w - d - 2, h - d), new Point(d + 1, h - d), new Point(d, h - d - 2) };
                e.Graphics.FillPolygon(new LinearGradientBrush(new Point(d, d), new Point(d, h), Color.FromArgb(233, 168, 97), Color.FromArgb(253, 173, 17)), polyb);
                d++;
                //Front-------------------------------------------
                int up_h = (int)Math.Round((Height - d * 2) * 0.4);
                Brush up = new LinearGradientBrush(new Point(d, d), new Point(d, up_h + d), Color.FromArgb(248, 184, 106), Color.FromArgb(253, 166, 97));
                Brush down = new LinearGradientBrush(new Point(d, up_h), new Point(d, Height - d), Color.FromArgb(253, 151, 62), Color.FromArgb(255, 208, 134));
                Rectangle up_r = new Rectangle(d, d, w - d - 3, up_h + 1);
                Rectangle down_r = new Rectangle(d, up_h, w - d - 3, h - up_h - d);
                e.Graphics.FillRectangle(up, up_r);
                e.Graphics.FillRectangle(down, down_r);
                // Back to d = 2 so the shadows sit inside the outer rim, over the front fill.
                d--;
                //Shad-------------------------------------------
                int r_up_h = (int)(h / 3f);
                int r_wit = (int)(w / 3f);
                Point[] polys = new Point[] { new Point(d, d + 1), new Point(d + 1, d), new Point(w - d - 1, d), new Point(w - d, d + 1), new Point(w - d, r_up_h - d - 2), new Point(w - d - 2, r_up_h - d), new Point(d + 1, r_up_h - d), new Point(d, r_up_h - d - 2) };
                // The top shadow starts at alpha 126 at y 2 and fades to fully transparent at y
                // r_up_h, which is 13 in the example.
                e.Graphics.FillPolygon(new LinearGradientBrush(new Point(d, d), new Point(d, r_up_h), Color.FromArgb(126, Color.Black), Color.FromArgb(0, Color.Black)), polys);
                // Left edge of the right shadow: 89 - 29 = 60 in the example, so the polygon spans
                // x 62 to 87.
                int r_wit_val = w - r_wit;
                Point[] polyp = new Point[] { new Point(r_wit_val + d, d + 1), new Point(r_wit_val + d + 1, d), new Point(r_wit_val + r_wit - d - 1, d), new Point(r_wit_val + r_wit - d, d + 1), new Point(r_wit_val + r_wit - d, h - d - 2), new Point(r_wit_val + r_wit - d - 2, h - d), new Point(r_wit_val + d + 1, h - d), new Point(r_wit_val + d, h - d - 2) };
                // The gradient runs from x w - d (87, darkest) back to x r_wit_val (60,
                // transparent), so the shadow deepens toward the right edge.
                e.Graphics.FillPolygon(new LinearGradientBrush(new Point(w - d, d), new Point(r_wit_val, d), Color.FromArgb(126, Color.Black), Color.FromArgb(0, Color.Black)), polyp);
            }
            // Drawn after the face so the image stays on top; with no hover, the image and text
            // are drawn over the control's background alone.
            if (Image != null)
            {
                e.Graphics.DrawImage(Image, new Rectangle(GetDockingPoint(Image.Size, ImageAlign), Image.Size));
            }
            if (Text != "")
            {
                // The text is measured in the current font so GetDockingPoint can align its box;
                // ToSize drops the fractional part of the measured size.
                Size s = e.Graphics.MeasureString(Text, Font).ToSize();
                e.Graphics.DrawString(Text, Font, new SolidBrush(ForeColor), GetDockingPoint(s, TextAlign));
            }
            // Flush sends any queued drawing commands before the handler returns.
            e.Graphics.Flush();
        }
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
        }
        /// <summary>
        /// Computes the top-left corner for a box of size s: the first switch picks left, centre or
        /// right from the alignment, and the second picks top, middle or bottom. Edge alignments
        /// add Padding on that side plus a fixed 5-pixel margin, while centre alignments ignore
        /// Padding. Example: Width 90, a 16-pixel image and no padding give X = 90 - 0 - 16 - 5 =
        /// 69 for MiddleRight and X = 45 - 8 = 37 for MiddleCenter. A box larger than the control
        /// gets a negative centred coordinate.
        /// </summary>
        private Point GetDockingPoint(Size s, ContentAlignment a)
        {
            int pad_general = 5;
            int X = 0;
            int Y = 0;
            switch (a)
            {
                case ContentAlignment.BottomCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.TopCenter:
                    X = (int)(Width / 2f - s.Width / 2f);
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.TopLeft:
                    X = Padding.Left + pad_general;
                    break;
                case ContentAlignment.BottomRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.TopRight:
                    X = Width - Padding.Right - s.Width - pad_general;
                    break;
            }
            switch (a)
            {
                case ContentAlignment.BottomRight:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomLeft:
                    Y = Height - Padding.Bottom - s.Height - pad_general;
                    break;
                case ContentAlignment.MiddleRight:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleLeft:
                    Y = (int)(Height / 2f - s.Height / 2f);
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopLeft:
                    Y = Padding.Top + pad_general;
                    break;
            }
            return new Point(X, Y);
        }
    }
}
