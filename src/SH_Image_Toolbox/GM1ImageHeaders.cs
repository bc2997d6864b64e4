using System;
using System.Linq;

namespace SH_Image_Toolbox {
    /// <summary>
    /// Defines the offset of each image from the start of the image data section
    /// </summary>
    public struct GM1ImageOffsetList
    {
        /// <summary>
        /// Array describing all image positions
        /// </summary>
        public UInt32[] Offset_Of_Image;
        /// <summary>
        /// Initilises offset list from preverious offset list 
        /// sould be used during edit mode.
        /// </summary>
        /// <param name="OffsetOfImage"></param>
        public GM1ImageOffsetList(UInt32[] OffsetOfImage)
        {
                this.Offset_Of_Image = OffsetOfImage;
        }

        /// <summary>
        /// When loading in gm1 data
        /// </summary>
        /// <param name="br"></param>
        /// <param name="Number_Of_offsets"></param>
        public GM1ImageOffsetList(ref System.IO.BinaryReader br,int Number_Of_offsets)
        {
            // One 4-byte UInt32 per image. The count comes from the caller, because the list
            // itself stores none.
            Offset_Of_Image = new UInt32[Number_Of_offsets];
            for (int i = 0; i < Number_Of_offsets; i++)
            {
                Offset_Of_Image[i] = br.ReadUInt32();
            }
        }

        /// <summary>
        /// Initializes offset list from a new list of Images for write func
        /// </summary>
        public GM1ImageOffsetList(GM1ImageList GM1_ImageList) {
            // Offsets are cumulative from the start of the image data, with the first at 0. Sizes
            // 100, 40, 60 give 0, 100, 140. The UInt32 sum wraps past 4 GiB in the default
            // unchecked context.
            this.Offset_Of_Image = new UInt32[GM1_ImageList.Images.Length];
            UInt32 offset = 0;
            for (int i = 0; i < GM1_ImageList.Images.Length; i++) {
                Offset_Of_Image[i] = (offset);
                offset += (UInt32)GM1_ImageList.Images[i].Image.Length;
            }
        }

        /// <summary>
        /// Writes only the offsets, with no count. A reader must take the count from the file
        /// header's Image_Count.
        /// </summary>
        internal void write(ref System.IO.BinaryWriter bw) {
            foreach (UInt32 u in Offset_Of_Image) {
                bw.Write(u);
            }
        }
    }

    /// <summary>
    /// Defines the size of each image
    /// </summary>
    public struct GM1ImageSizeList
    {
        /// <summary>
        /// Size of each image in bytes
        /// </summary>
        public UInt32[] Size_Of_Image;

        /// <summary>
        /// Populates from edited array
        /// </summary>
        /// <param name="SizesOfImages"></param>
        public GM1ImageSizeList(UInt32[] SizesOfImages)
        {
            this.Size_Of_Image = SizesOfImages;
        }

        /// <summary>
        /// When loading in GM1 file from stream
        /// </summary>
        /// <param name="br"></param>
        /// <param name="Number_Of_Sizes"></param>
        public GM1ImageSizeList(ref System.IO.BinaryReader br, int Number_Of_Sizes)
        {
            Size_Of_Image = new UInt32[Number_Of_Sizes];
            for (int i = 0; i < Number_Of_Sizes; i++)
            {
                Size_Of_Image[i] = br.ReadUInt32();
            }
        }

        /// <summary>
        /// Each size is the byte length of that image's data, in the same index order as the
        /// offsets.
        /// </summary>
        public GM1ImageSizeList(GM1ImageList GM1_ImageList) {
            Size_Of_Image = new UInt32[GM1_ImageList.Images.Length];
            for (int i = 0; i < GM1_ImageList.Images.Length; i++) {
                Size_Of_Image[i] = (UInt32)GM1_ImageList.Images[i].Image.Length;
            }
        }

        internal void write(ref System.IO.BinaryWriter bw) {
            foreach (UInt32 u in Size_Of_Image) {
                bw.Write(u);
            }
        }
    }

    /// <summary>
    /// Parallel to the offset and size lists: entry i describes image i.
    /// </summary>
    public struct GM1ImageHeaderList {
        public GM1ImageHeader[] Header_of_Image;

        public GM1ImageHeaderList(GM1ImageHeader[] Header_List) {
            Header_of_Image = Header_List;
        }

        public GM1ImageHeaderList(ref System.IO.BinaryReader br , int Number_Headers) {
            Header_of_Image = new GM1ImageHeader[Number_Headers];
            for (int i = 0; i < Number_Headers; i++) {
                Header_of_Image[i] = new GM1ImageHeader(ref br);
            }
        }

        /// <summary>
        /// Same 16-byte layout the GM1ImageHeader reader consumes, with direction written as one
        /// byte.
        /// </summary>
        internal void write(ref System.IO.BinaryWriter bw) {
            foreach (GM1ImageHeader gmh in Header_of_Image) {
                bw.Write(gmh.Image_Width);
                bw.Write(gmh.Image_Height);
                bw.Write(gmh.Horizontal_Offset);
                bw.Write(gmh.Veritical_Offset);
                bw.Write(gmh.Part);
                bw.Write(gmh.Parts);
                bw.Write(gmh.Image_Base_Height);
                bw.Write((Byte)gmh.Image_Direction);
                bw.Write(gmh.Horizontal_Start_Offset);
                bw.Write(gmh.Width_In_Game);
                bw.Write(gmh.Performance_ID);
            }
        }

    }
}
