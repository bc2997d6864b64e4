using System;
using System.IO;

namespace SH_Image_Toolbox {
    /// <summary>
    /// Defines a single GM1 image
    /// </summary>
    public struct GM1Image
    {
        /// <summary>
        /// Bytes that make up a single image
        /// </summary>
        public byte[] Image;
        public GM1ImageHeader Image_Header;

        /// <summary>
        /// Needs exactly ImageSize bytes. A short read throws rather than leaving a zero-filled
        /// tail.
        /// </summary>
        public GM1Image(ref BinaryReader br, UInt32 ImageSize,GM1ImageHeader ImageHeader)
        {
            Image = new byte[ImageSize];
            if (br.Read(Image, 0, (int)ImageSize) != ImageSize) throw new EndOfStreamException();
            Image_Header = ImageHeader;
        }
}

    /// <summary>
    /// Defines the list of images in a GM1 file
    /// </summary>
    public struct GM1ImageList
    {
        /// <summary>
        /// An array of GM1 images.
        /// </summary>
        public GM1Image[] Images;

        /// <summary>
        /// Images are read one after another from the current position, and the offsets are not
        /// consulted. Both lists need at least Number_Of_Images entries.
        /// </summary>
        public GM1ImageList(ref BinaryReader br,int Number_Of_Images, GM1ImageSizeList ImageSizeList, GM1ImageHeaderList ImageHeaderList) {
            Images = new GM1Image[Number_Of_Images];
            for (int i = 0; i < Number_Of_Images; i++) {
                Images[i] = new GM1Image(ref br,ImageSizeList.Size_Of_Image[i],ImageHeaderList.Header_of_Image[i]);
            }
        }

        /// <summary>
        /// Writes image data back to back, matching the offsets GM1ImageOffsetList computes from
        /// this list.
        /// </summary>
        internal void write(ref System.IO.BinaryWriter bw) {
            foreach (GM1Image img in Images) {
                bw.Write(img.Image, 0, img.Image.Length);
            }
        }
    }
}
