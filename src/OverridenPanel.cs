/*
 * Two panels that show sprite images over a tiled transparency backdrop. OverridenFlowPanel skips
 * background painting, fills its clip area with a repeating texture and repaints fully on scroll.
 * ImageArrayPanel composes an array of image-and-tile bitmaps with headers into one cropped
 * bitmap, records each part's rectangles in that bitmap's coordinates, and paints it with optional
 * outlines and a highlighted selected part. Indexed frames are converted on a worker thread and
 * handed back through Invoke to the UI thread, which runs the same composition; ChangeColorPalette
 * then recolours the composed bitmap in place using Bounds_Main, so SetImages must have run first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace SH_Image_Toolbox
{
    public class OverridenFlowPanel : FlowLayoutPanel
    {
        /// <summary>
        /// Texture drawn behind the flow panel's children; a TextureBrush repeats its image to
        /// cover any area it fills.
        /// </summary>
        TextureBrush tb = new TextureBrush(Properties.Resources.trans);
        public OverridenFlowPanel():base()
        {
            // Double buffering avoids flicker when the full texture is repainted on each paint and
            // scroll.
            this.DoubleBuffered = true;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;
            // Only the clip rectangle is filled, so a partial invalidation repaints just the
            // exposed region with the texture.
            e.Graphics.FillRectangle(tb, e.ClipRectangle);
        }
        /// <summary>
        /// Left empty so the default background colour is not painted first; the texture fill in
        /// OnPaint covers the clip area instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {            
          
        }
        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            // Invalidating the whole control after the base scroll makes the texture repaint
            // across the entire visible area rather than only the newly exposed strip.
            this.Invalidate();
        }
    }
    //------------------
    public class ImageArrayPanel : Panel
    {
        
        //---------
        public bool Selected = false;
        /// <summary>
        /// Raised by OnClick when isSelectable is set, and by setSelected; the panel never changes
        /// Selected itself.
        /// </summary>
        public event EventHandler SelectedChanged;
        /// <summary>
        /// Raised on a right-button click, before the base click handling runs.
        /// </summary>
        public event EventHandler RightClicked;
        /// <summary>
        /// Raised when the hit-tested or explicitly set part index changes, or when setSelectedPart
        /// is forced.
        /// </summary>
        public event EventHandler PartSelectedChanged;
        //---------------
        public bool isSelectable = false;
        public bool isPartSelectable = false;
        public bool DrawMainBounds = false;
        public bool DrawTileBounds = false;
        public bool UseTGXAndTileWidthModifier = false;
        /// <summary>
        /// When true, SetImages ends by redrawing the stored indexed frames with palette 0.
        /// </summary>
        public bool isAnimation = false;
        /// <summary>
        /// When true, SetImages stretches each main bound up to the top of the cropped bitmap and
        /// writes the new height back into the headers.
        /// </summary>
        public bool FixBoundHieghts = true;
        //-------------
        public int SelectedPart;
        /// <summary>
        /// File_Index of the part at SelectedPart, kept in step with it by the click handler and
        /// setSelectedPart.
        /// </summary>
        public int SelectedFileIndex;
        //--------
        public GM1Palette Palette;
        //------------
        Color Trans_color = Global.DownGradeTo16BitColor(Properties.Settings.Default.TranspaentColor);
        //-------

        public gifFrameData[] FrameData;
        //------------

        public bitmapWithHeader[] bitmapWithHeaders;

        //------

        int iHeight;
        /// <summary>
        /// iWidth and iHeight are the right and bottom extents of all images before cropping; ix
        /// and iy are the smallest left and top edges, which become the crop origin.
        /// </summary>
        int iWidth;
        int ix;
        int iy;
        /// <summary>
        /// Composite of every image and tile, cropped so (ix, iy) becomes (0, 0); OnPaint draws it
        /// unscaled and the panel is sized to it.
        /// </summary>
        public Bitmap bmp;
        /// <summary>
        /// Per-part rectangles in bmp coordinates, indexed like bitmapWithHeaders; used for
        /// outlines, click hit testing and placing recoloured frames.
        /// </summary>
        public Rectangle[] Bounds_Main;
        public Rectangle[] Bounds_Tile;
        //-----------
        public delegate void ProgressDelegate(int val, int max, string LabelText);
        /// <summary>
        /// Raised once per converted frame from the worker thread, so its handlers run off the UI
        /// thread.
        /// </summary>
        public event ProgressDelegate UpdateProgress;
        /// <summary>
        /// Worker that converts indexed frames; the indexed SetImages starts a new one on each
        /// call.
        /// </summary>
        public System.Threading.Thread WorkTread;

        /// <summary>
        /// Raised through Invoke so the converted result reaches the composition path on the UI
        /// thread.
        /// </summary>
        delegate void SetImagesDelate(bitmapWithHeader[] bwh);
        event SetImagesDelate SetImagesEvent;
        
        //----

        public ImageArrayPanel()
        {
            this.DoubleBuffered = true;
            
            // Wires the worker's completion to ImageArrayPanel_SetImagesEvent.
            SetImagesEvent += new SetImagesDelate(ImageArrayPanel_SetImagesEvent);

            
            
        }

        /// <summary>
        /// Runs on the UI thread after conversion: composes the images, repaints, and re-enables
        /// the panel that the indexed SetImages disabled.
        /// </summary>
        void ImageArrayPanel_SetImagesEvent(bitmapWithHeader[] bwh)
        {
            bitmapWithHeaders = bwh;
            SetImages(bwh);
            this.Invalidate();
            this.Enabled = true;
        }

        /// <summary>
        /// Only used for indexed
        /// </summary>
        public void SetImages(gifFrameData[] Images, GM1ImageHeader[] ih, int PaletteIndex)
        {
            // Kept for ChangeColorPalette, which recolours from these raw indices later.
            FrameData = Images;

            // The palette chosen by PaletteIndex is the one the worker uses for conversion.
            System.Drawing.Imaging.ColorPalette pal = Palette.getColorPalette(PaletteIndex);
            gifFrameDataWithHeader object_holder = new gifFrameDataWithHeader(Images, ih, pal);
           
            // Disabled here and re-enabled in ImageArrayPanel_SetImagesEvent once composition
            // finishes.
            this.Enabled = false;
            WorkTread = new System.Threading.Thread(GetBitmapWithHeaderFromIndexed);
            WorkTread.Start(object_holder);
            
        }
        /// <summary>
        /// Composes all parts into bmp: decodes each image and tile, sizes a canvas to the furthest
        /// extent, copies image pixels that differ from the transparent colour, masks tiles to a
        /// diamond, crops to the smallest occupied offsets and shifts every bound to match.
        /// </summary>
        public void SetImages(bitmapWithHeader[] Images)
        {
            this.bitmapWithHeaders = Images;
            Bounds_Main = new Rectangle[Images.Length];
            Bounds_Tile = new Rectangle[Images.Length];
            Bitmap[] BM = new Bitmap[Images.Length];
            Bitmap[] BMtile = new Bitmap[Images.Length];

            for (int i = 0; i < Images.Length; i++)
            {
                // GetBitmap sets the is_image_Null and is_Tile_Null flags, which decide below
                // which parts get drawn and bounded.
                BM[i] = Images[i].image.GetBitmap(out Images[i].is_image_Null);
                BMtile[i] = Images[i].tile.GetBitmap(out Images[i].is_Tile_Null);
            }

            //set height and width
            iHeight = 0;
            iWidth = 0;
            foreach (bitmapWithHeader BWH in Images)
            {
                // Example: one image at vertical offset 20 with height 30 and another at 5 with
                // height 40 give iHeight 50.
                if (BWH.ImageHeader.Veritical_Offset + BWH.ImageHeader.Image_Height > iHeight)
                    iHeight = BWH.ImageHeader.Veritical_Offset + BWH.ImageHeader.Image_Height;

                if (BWH.ImageHeader.Horizontal_Offset + BWH.ImageHeader.Image_Width > iWidth)
                    iWidth = BWH.ImageHeader.Horizontal_Offset + BWH.ImageHeader.Image_Width;
            }

            //min height for trans
            iy = iHeight;
            // ix and iy start at the full extent and drop to the smallest left edge (offset plus
            // start offset) and top edge; in the example above iy becomes 5, so the crop keeps
            // rows 5 to 49, which is 45 rows.
            ix = iWidth;
            foreach (bitmapWithHeader BWH in Images)
            {
                if (BWH.ImageHeader.Horizontal_Offset + BWH.ImageHeader.Horizontal_Start_Offset < ix)
                    ix = BWH.ImageHeader.Horizontal_Offset + BWH.ImageHeader.Horizontal_Start_Offset;
                if (BWH.ImageHeader.Veritical_Offset < iy)
                    iy = BWH.ImageHeader.Veritical_Offset;
            }

            // The canvas spans from 0 to the furthest extent and is filled with the configured
            // transparent colour, so any area no part covers shows that colour.
            bmp = new Bitmap(iWidth, iHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Properties.Settings.Default.TranspaentColor);
            g.Dispose();

            for (int i = 0; i < BM.Length; i++)
            {
                // Parts flagged null keep an empty Bounds_Main entry.
                if (!Images[i].is_image_Null)
                {
                    Bounds_Main[i].X = Images[i].ImageHeader.Horizontal_Offset + Images[i].ImageHeader.Horizontal_Start_Offset;
                    Bounds_Main[i].Y = Images[i].ImageHeader.Veritical_Offset;
                    Bounds_Main[i].Width = BM[i].Width;
                    Bounds_Main[i].Height = BM[i].Height;

                    for (int y = 0; y < BM[i].Height; y++)
                    {
                        for (int x = 0; x < BM[i].Width; x++)
                        {
                            int curx = Images[i].ImageHeader.Horizontal_Offset + Images[i].ImageHeader.Horizontal_Start_Offset + x;
                            int cury = Images[i].ImageHeader.Veritical_Offset + y;
                            Color temp = (BM[i]).GetPixel(x, y);
                            // Pixels equal to the 16-bit-downgraded transparent colour are
                            // skipped, so earlier images show through the transparent areas of
                            // later ones.
                            if (temp != Trans_color)
                                bmp.SetPixel(curx, cury, temp);
                        }
                    }
                }
            }
            

            //draw tiles
            int leftmod = 0;
            for (int i = 0; i < BMtile.Length; i++)
            {
                if (!Images[i].is_Tile_Null)
                {
                    // West-facing tiles are placed 14 pixels further left than the others.
                    if (Images[i].ImageHeader.Image_Direction == GM1Diretion.West)
                    {
                        leftmod = -14;
                    }
                    else
                    {
                        leftmod = 0;
                    }

                        Bounds_Tile[i].X = Images[i].ImageHeader.Horizontal_Offset + Images[i].ImageHeader.Horizontal_Start_Offset + leftmod;
                        // A tile starts Image_Base_Height pixels below its image's top.
                        Bounds_Tile[i].Y =  Images[i].ImageHeader.Veritical_Offset + Images[i].ImageHeader.Image_Base_Height;
                        Bounds_Tile[i].Width = BMtile[i].Width;
                        Bounds_Tile[i].Height = BMtile[i].Height;

                    for (int y = 0; y < BMtile[i].Height; y++)
                    {
                        for (int x = 0; x < BMtile[i].Width; x++)
                        {
                            int curx = Images[i].ImageHeader.Horizontal_Offset + Images[i].ImageHeader.Horizontal_Start_Offset + x + leftmod;
                            int cury = Images[i].ImageHeader.Veritical_Offset + Images[i].ImageHeader.Image_Base_Height + y;
                            Color temp = (BMtile[i]).GetPixel(x, y);
                            // Only pixels inside the diamond mask are copied, and rows past the
                            // canvas bottom are dropped; unlike image pixels, tile pixels are not
                            // tested against the transparent colour.
                            if (PixelisPartOfTile(x, y) && cury < bmp.Height)
                                bmp.SetPixel(curx, cury, temp);
                        }
                    }
                }
            }


            Bitmap composed = bmp;
            // Crops away the empty band left of ix and above iy; the uncropped canvas is disposed
            // afterwards.
            bmp = bmp.Clone(new Rectangle(ix, iy, iWidth - ix, iHeight - iy), System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            composed.Dispose();


            for (int i = 0; i < Images.Length; i++)
            {
                BM[i].Dispose();
                BMtile[i].Dispose();
                // Bounds move by the same amount as the crop so they match bmp coordinates.
                Bounds_Main[i].X -= ix;
                Bounds_Main[i].Y -= iy;
                Bounds_Tile[i].X -= ix;
                Bounds_Tile[i].Y -= iy;
            }
            
            if (this.FixBoundHieghts)
            {
                for (int i = 0; i < Bounds_Main.Length; i++)
                {
                    // Example: a bound at Y 12 with height 30 becomes Y 0 and height 42, and the
                    // header gets Image_Height 42, Veritical_Offset iy and Image_Base_Height 35.
                    // Bounds with zero height or already at the top are left alone.
                    if (Bounds_Main[i].Height != 0 && Bounds_Main[i].Y != 0)
                    {
                        Bounds_Main[i].Height = Bounds_Main[i].Height +Bounds_Main[i].Y;

                        Bounds_Main[i].Y = 0;
                        bitmapWithHeaders[i].ImageHeader.Image_Height = (ushort)Bounds_Main[i].Height;
                        bitmapWithHeaders[i].ImageHeader.Veritical_Offset = (ushort)iy;
                        bitmapWithHeaders[i].ImageHeader.Image_Base_Height = (ushort)(Bounds_Main[i].Height - 7);
                    }
                }
            }
            
            // The panel takes the bitmap's size, so OnPaint needs no scaling.
            this.Width = bmp.Width;
            this.Height = bmp.Height;
            if (isAnimation)
            {
                // Recolours from FrameData, which only the indexed path stores; Bounds_Main must
                // already be final here.
                ChangeColorPalette(0);
            }

        }

        private void GetBitmapWithHeaderFromIndexed(object gifFrameDataWithHeader_object)
        {
            // Runs on WorkTread and touches no controls until the Invoke below.
            gifFrameDataWithHeader thedata = (gifFrameDataWithHeader)gifFrameDataWithHeader_object;

            bitmapWithHeader[] ret = new bitmapWithHeader[thedata.ImageFrame.Length];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = new bitmapWithHeader(new bitmap((Global.ConvertToIndexed(thedata.ImageFrame[i], thedata.Palette)), true), thedata.ImageHeader[i], i);
                // Reports the index before conversion advances, so the last report shows Length-1
                // of Length.
                if (UpdateProgress != null) UpdateProgress(i, ret.Length, "% of Image Converted to Gif.");
            }
                
            //set images
            this.Invoke(SetImagesEvent, new object[] { ret });
        }
        //--------

            //used for indexed
        internal void ChangeColorPalette(int index)
        {
            // Does nothing until indexed frames have been stored.
            if (FrameData == null) return;
            System.Drawing.Imaging.ColorPalette pal = Palette.getColorPalette(index);
            for (int i = 0; i < FrameData.Length; i++)
            {
                // Each frame is bottom-aligned in its main bound, so a frame shorter than a bound
                // stretched by FixBoundHieghts still lands at the bound's bottom.
                int top = Bounds_Main[i].Bottom - FrameData[i].Image_Height;
                for (int y = 0; y < FrameData[i].Image_Height; y++)
                    for (int x = 0; x < FrameData[i].Image_Width; x++)
                    {
                        byte pixel = FrameData[i].Frame_Data[y * FrameData[i].Image_Width + x];
                        // Index 0 is skipped and the composed pixel stays; DecodeIndexed writes
                        // index 0 for transparent runs.
                        if (pixel != 0)
                            bmp.SetPixel(Bounds_Main[i].X + x, top + y, pal.Entries[pixel]);
                    }
            }
            this.Invalidate();
        }

        /// <summary>
        /// Tests whether (x, y) lies in the 30-by-16 tile diamond. Rows 0 and 15 cover x 14 to 15,
        /// each row toward the middle widens by 2 on both sides, and rows 7 and 8 cover 0 to 29.
        /// Example: y 3 allows x from 8 up to but not including 22. Rows outside 0 to 15 keep the
        /// default range 0 to 29.
        /// </summary>
        bool PixelisPartOfTile(int x, int y)
        {
            int x1 = 0;
            int x2 = 30;

            switch (y)
            {
                case 0:
                case 15:
                    x1 = 14;
                    x2 = 16;
                    break;
                case 1:
                case 14:
                    x1 = 12;
                    x2 = 18;
                    break;
                case 2:
                case 13:
                    x1 = 10;
                    x2 = 20;
                    break;
                case 3:
                case 12:
                    x1 = 8;
                    x2 = 22;
                    break;
                case 4:
                case 11:
                    x1 = 6;
                    x2 = 24;
                    break;
                case 5:
                case 10:
                    x1 = 4;
                    x2 = 26;
                    break;
                case 6:
                case 9:
                    x1 = 2;
                    x2 = 28;
                    break;
                case 7:
                case 8:
                    x1 = 0;
                    x2 = 30;
                    break;
            }
            if (x >= x1 && x < x2) return true;

            return false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Before any SetImages call there is nothing to draw, so normal panel painting is
            // used.
            if (bmp == null)
            {
                base.OnPaint(e);
                return;
            }          
            e.Graphics.DrawImageUnscaled(this.bmp, 0, 0);

            if (Selected)
            {
                // The outline is inset by one pixel on each side so the 2-pixel pen stays within
                // the panel.
                using (Pen selectedPen = new Pen(Color.Red, 2f)) e.Graphics.DrawRectangle(selectedPen, new Rectangle(new Point(1, 1), new Size(this.Size.Width - 2, this.Height - 2)));
            }           

            if (DrawMainBounds)
            {
                foreach(Rectangle r in Bounds_Main)
                    e.Graphics.DrawRectangle(Pens.White, r);
            }

            if (DrawTileBounds)
            {
                foreach(Rectangle r in Bounds_Tile)
                    e.Graphics.DrawRectangle(Pens.Blue, r);
            }

            // SelectedPart -1 means no highlight; any other value must index Bounds_Main and
            // Bounds_Tile.
            if (isPartSelectable)
                if (SelectedPart != -1)
                {
                    e.Graphics.DrawRectangle(Pens.Red, Bounds_Main[SelectedPart]);
                    // Alpha 126 is about half opacity, so the part stays visible under the fill.
                    using (SolidBrush partBrush = new SolidBrush(Color.FromArgb(126, Color.Red))) e.Graphics.FillRectangle(partBrush, Bounds_Main[SelectedPart]);

                    e.Graphics.DrawRectangle(Pens.Blue, Bounds_Tile[SelectedPart]);
                    using (SolidBrush tileBrush = new SolidBrush(Color.FromArgb(126, Color.Blue))) e.Graphics.FillRectangle(tileBrush, Bounds_Tile[SelectedPart]);
                }
        }
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Raised before base.OnMouseClick, so handlers see the right-click first.
            if (e.Button == MouseButtons.Right)
               if(RightClicked != null) RightClicked(this, new EventArgs());
            base.OnMouseClick(e);
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Selection is reported before any part hit test.
            if (isSelectable)
                SelectedChanged(this, e);

            if (isPartSelectable)
            {
                // Uses the current cursor position, converted to client space, rather than the
                // click's event coordinates.
                Point cursorpos = this.PointToClient(Cursor.Position);
                int OldSelectedPart = SelectedPart;
                int i = 0;

                foreach (Rectangle r in Bounds_Main)
                {
                    // Strict comparisons mean a click on a rectangle's left or top edge does not
                    // count; main bounds are tried before tile bounds and the first match wins.
                    if (r.X < cursorpos.X && r.Y < cursorpos.Y &&
                        cursorpos.X < r.X + r.Width && cursorpos.Y < r.Y + r.Height)
                    {
                        SelectedPart = i;
                        SelectedFileIndex = bitmapWithHeaders[i].File_Index;
                        goto partFound;
                    }
                    i++;
                }

                i = 0;
                foreach (Rectangle r in Bounds_Tile)
                {
                    if (r.X < cursorpos.X && r.Y < cursorpos.Y &&
                        cursorpos.X < r.X + r.Width && cursorpos.Y < r.Y + r.Height)
                    {
                        SelectedPart = i;
                        SelectedFileIndex = bitmapWithHeaders[i].File_Index;
                        goto partFound;
                    }
                    i++;
                }
                // A click on no part leaves the selection and the display unchanged.
                return;

                // The event fires only when the index actually changed, but the panel repaints
                // either way.
                partFound:
                if(OldSelectedPart != SelectedPart)
                    PartSelectedChanged(this, e);
                
                this.Invalidate();
            }
            
        }

        /// <summary>
        /// Sets the part in code and raises the event only when the index changes; the index must
        /// be valid for bitmapWithHeaders.
        /// </summary>
        public void setSelectedPart(int index)
        {
            if (SelectedPart != index)
            {
                SelectedPart = index;
                SelectedFileIndex = bitmapWithHeaders[index].File_Index;
                PartSelectedChanged(this, new EventArgs());
            }
        }
        /// <summary>
        /// Same as the overload above, but forceEventTrow raises PartSelectedChanged even when the
        /// index is unchanged.
        /// </summary>
        public void setSelectedPart(int index, bool forceEventTrow)
        {
            if (SelectedPart != index || forceEventTrow)
            {
                SelectedPart = index;
                SelectedFileIndex = bitmapWithHeaders[index].File_Index;
                PartSelectedChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raises SelectedChanged when the panel is selectable or p is true; Selected itself is not
        /// changed here.
        /// </summary>
        internal void setSelected(bool p)
        {
            if (isSelectable || p)
                SelectedChanged(this, new EventArgs());
        }
    }
}
