/*
 * Paints a panel as a progress bar: a vertical gradient background, a fill whose width follows
 * Value over Maximum, a centered label and a one-pixel border. The label is not drawn as plain
 * text; Calculate_Halo renders it into a cached bitmap, TextHalo, with a soft glow behind it, and
 * OnPaint only copies that bitmap into place. Setters for the label and its draw mode rebuild the
 * halo and then call Invalidate, while Value and Maximum only invalidate. OnPaint rebuilds the
 * halo itself once one exists, so percentage labels track the current Value. GetLabelString
 * supplies the same string to both the halo and the measurement in OnPaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SH_Image_Toolbox
{
    public class BetterProgressBar : Panel
    {
        #region Switches
        //Public Switches
        [Category("Progress Bar"), ]
        public string Progress_Bar_Label
        {
            get { return _Text; }
            set
            {
                _Text = value;
                Calculate_Halo();
                Invalidate();
            }
        }
        [Category("Progress Bar")]
        public TextDrawMode Progress_Bar_Label_DrawMode
        {
            get { return _TextDrawMode; }
            set
            {
                _TextDrawMode = value;
                Calculate_Halo();
                Invalidate();
            }
        }
        [Category("Progress Bar")]
        public bool ReplacePrecentSignWithPercentage
        {
            get { return _ReplacePrecentSignWithPercentage; }
            set
            {
                _ReplacePrecentSignWithPercentage = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Blur_Amount is both the factor the glow bitmap is shrunk by and the padding around the
        /// label image; Blur_Alpha 128 makes the glow half transparent.
        /// </summary>
        int Blur_Amount = 5;
        Color Blur_Color = Color.White;
        int Blur_Alpha = 128;

        bool _ReplacePrecentSignWithPercentage = true;
        [Category("Progress Bar")]
        public int Maximum
        {
            get { return _Max; }
            set
            {
                _Max = value;
                Invalidate();
            }
        }
        int _Max = 100;
        [Category("Progress Bar")]
        public int Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                Invalidate();
            }
        }
        int _Value = 0;

        int Pad_Bottom = 2;
        //private switch
        string _Text = "";
        TextDrawMode _TextDrawMode = TextDrawMode.Text;

        SolidBrush b_Progress_Top = new SolidBrush(Color.FromArgb(103, 156, 224));
        SolidBrush b_Progress_Bottom = new SolidBrush(Color.FromArgb(95, 152, 222));

        SolidBrush b_Text = new SolidBrush(Color.Black);
        SolidBrush b_Border = new SolidBrush(Color.FromArgb(158, 191, 219));

        LinearGradientBrush b_Back;

        LinearGradientBrush b_Progress_Middle;
        #endregion
        #region Other

        /// <summary>
        /// Routes the standard Text property to the label, so setting Text also rebuilds the halo.
        /// </summary>
        public override string Text { get { return Progress_Bar_Label; } set { Progress_Bar_Label = value; } }

        Image TextHalo;

        #endregion
        #region Event Overrides
        public BetterProgressBar()
        {
            // Double buffering stops the background, fill and label, drawn in separate steps, from
            // flickering.
            DoubleBuffered = true;

            // Seeds TextHalo here because OnPaint only rebuilds a halo that already exists.
            Calculate_Halo();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Skips painting when nothing would remain after taking Pad_Bottom + 1 off the height,
            // for example a clip 3 pixels high.
            if (e.ClipRectangle.Width == 0 || e.ClipRectangle.Height <= Pad_Bottom + 1)
            {
                return;
            }
            Rectangle rect = ClientRectangle;
            // One pixel is taken off the width and height so DrawRectangle, which draws to Right
            // and Bottom inclusive, keeps the border inside the client area.
            rect.Width -= 1;
            rect.Height -= Pad_Bottom + 1;

            int rowHeight = rect.Height;

            b_Back = new LinearGradientBrush(new Point(), new Point(0, Height), Color.FromArgb(179, 208, 245), Color.White);
            e.Graphics.FillRectangle(b_Back, rect);

            // The fill is scaled against the full Width: Value 50, Maximum 100, Width 200 gives
            // 100 pixels.
            int ProgressWidth = (int)((double)Value / Maximum * Width);

            // Splits the bar into three bands. With Height 24, rowHeight is 21, Point1 is 6 and
            // Point2 is (int)16.38 = 16, so the bands cover rows 0–6, 6–16 and 16–21.
            int Point1 = (int)(rowHeight * 0.3);
            int Point2 = (int)(rowHeight * 0.78);

            b_Progress_Middle = new LinearGradientBrush(new Point(0, Point1), new Point(0, Point2), Color.FromArgb(75, 137, 219), Color.FromArgb(95, 152, 222));

            Rectangle Prog_Top = new Rectangle(0, 0, ProgressWidth, Point1);
            Rectangle Prog_Middle = new Rectangle(0, Point1, ProgressWidth, Point2 - Point1);
            Rectangle Prog_Bottom = new Rectangle(0, Point2, ProgressWidth, rowHeight - Point2);

            e.Graphics.FillRectangle(b_Progress_Top, Prog_Top);
            e.Graphics.FillRectangle(b_Progress_Middle, Prog_Middle);
            e.Graphics.FillRectangle(b_Progress_Bottom, Prog_Bottom);
            b_Back.Dispose();
            b_Progress_Middle.Dispose();

            Rectangle Text_Size = new Rectangle(new Point(), e.Graphics.MeasureString(GetLabelString(),Font).ToSize());

            if (TextHalo != null)
            { Calculate_Halo(); }

            if (TextHalo != null)
            {
                // Centers the label on the bar. The extra Blur_Amount / 2 offset accounts for the
                // padding added around the text in the halo bitmap.
                e.Graphics.DrawImageUnscaled(TextHalo, new Point(
                    (int)(Width / 2d - Text_Size.Width / 2d - Blur_Amount / 2d),
                    (int)(rowHeight / 2d - Text_Size.Height / 2d - Blur_Amount / 2d)));
            }

            using (Pen p_Border = new Pen(b_Border)) e.Graphics.DrawRectangle(p_Border, rect);
        }

        #endregion
        #region Misc

        private void Calculate_Halo()
        {
            // Any failure is swallowed and the previous TextHalo stays in place. For example, a
            // control narrower than Blur_Amount makes Width / Blur_Amount zero, and the Bitmap
            // constructor then throws.
            try
            {

                string val = GetLabelString();

                SolidBrush b1 = new SolidBrush(Color.FromArgb(Blur_Alpha, Blur_Color.R, Blur_Color.G, Blur_Color.B));

                Size Text_Size;
                using (Bitmap measureImage = new Bitmap(1, 1)) using (Graphics measure = Graphics.FromImage(measureImage)) Text_Size = measure.MeasureString(val, Font).ToSize();

                // The glow is drawn at 1/Blur_Amount scale; a 200×24 control gives a 40×4 bitmap.
                Image image1 = new Bitmap(Width / Blur_Amount, Height / Blur_Amount);
                Graphics r1 = Graphics.FromImage(image1);
                r1.SmoothingMode = SmoothingMode.AntiAlias;
                r1.InterpolationMode = InterpolationMode.HighQualityBilinear;
                r1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

                // Scales drawing by 1/Blur_Amount and shifts it slightly, so the text path lands
                // in the small bitmap.
                Matrix myMatrix = new Matrix(1f / Blur_Amount, 0.0f, 0.0f, 1f / Blur_Amount, -(1f / Blur_Amount), -(1f / Blur_Amount));

                r1.Transform = myMatrix;
                GraphicsPath myPath = new GraphicsPath();
                myPath.AddString(val, Font.FontFamily, 0, Font.Size, new Point(Blur_Amount, Blur_Amount), StringFormat.GenericDefault);
                using (Pen p1 = new Pen(Color.FromArgb(Blur_Alpha, Blur_Color))) r1.DrawPath(p1, myPath);
                r1.FillPath(b1, myPath);

                r1.Dispose();

                Image image2 = new Bitmap(Text_Size.Width + Blur_Amount, Text_Size.Height + Blur_Amount);
                Graphics r2 = Graphics.FromImage(image2);

                r2.SmoothingMode = SmoothingMode.AntiAlias;
                r2.InterpolationMode = InterpolationMode.HighQualityBilinear;

                // Stretches the small bitmap back up with bilinear filtering, which produces the
                // blur. The full text is then filled in b_Text, followed by a half-transparent
                // pass of the same color.
                r2.DrawImage(image1, ClientRectangle, 0, 0, image1.Width, image1.Height, GraphicsUnit.Pixel);
                r2.FillPath(b_Text, myPath);
                using (SolidBrush b2 = new SolidBrush(Color.FromArgb(128, b_Text.Color))) r2.FillPath(b2, myPath);

                r2.Dispose();
                image1.Dispose();
                myPath.Dispose();
                myMatrix.Dispose();
                b1.Dispose();

                // The old bitmap is disposed only after the new one is complete, so OnPaint never
                // sees a disposed image.
                if (TextHalo != null) TextHalo.Dispose();
                TextHalo = image2;
            }
            catch
            {

            }
        }

        public enum TextDrawMode
        {
            None, Perentage, Text
        }

        private string GetLabelString()
        {
            if (Progress_Bar_Label_DrawMode == TextDrawMode.Perentage)
            {
                Double perc = (double)Value / Maximum;
                // The "%" format multiplies by 100: Value 37 and Maximum 200 give 0.185, shown as
                // "18.5%".
                return perc.ToString("##0.0%");
            }
            else if (Progress_Bar_Label_DrawMode == TextDrawMode.Text)
            {
                if (_ReplacePrecentSignWithPercentage)
                {
                    Double perc = (double)Value / Maximum;
                    // Every "%" in the label becomes the formatted percentage, so "Done: %"
                    // renders as "Done: 18.5%".
                    return Progress_Bar_Label.Replace("%",perc.ToString("##0.0%"));
                }
                else
                {
                    return Progress_Bar_Label;
                }
                
            }

            // None mode returns an empty string, so only the glow bitmap's background is drawn.
            return "";
            
        }

        /// <summary>
        /// Changed the 'Value' of the Progress Bar
        /// </summary>
        /// <param name="Val">New Value</param>
        public void SetValue(int Val)
        {
            Value = Val;
        }
        /// <summary>
        /// Change the 'Value' and 'Max' of the Progress Bar
        /// </summary>
        /// <param name="Val">New Value</param>
        /// <param name="Max">New Max</param>
        public void SetValue(int Val, int Max)
        {
            // Writes the field directly, so the single Invalidate comes from the Value setter.
            _Max = Max;
            Value = Val;
        }
        #endregion
    }
}
