/*
 * Pairs an extracted image bitmap, a tile bitmap, or both, with its GM1 image header and file
 * index. Each constructor sets the is_*_Null flags to show which bitmap holds data.
 */
namespace SH_Image_Toolbox {
    /// <summary>
    /// Used to strore bitmaps with their GM1 headers for extraction
    /// </summary>
    public struct bitmapWithHeader {

        public int File_Index;
        public bitmap image;
        public bool is_image_Null;
        public bitmap tile;
        public bool is_Tile_Null;
        public GM1ImageTile tile_raw;
        public GM1ImageHeader ImageHeader;

        public bitmapWithHeader(bitmap picture,GM1ImageHeader imageHeader,int FileIndex) {
            // tile_raw is left default in every constructor, so its BlankBytes stays null until
            // the field is replaced.
            tile_raw = new GM1ImageTile();
            File_Index = FileIndex;
            // A default bitmap has null ImageData, so its isNull property is true as well;
            // is_Tile_Null records the same fact.
            tile = new bitmap();
            is_Tile_Null = true;
            image = picture;
            is_image_Null = false;
            ImageHeader = imageHeader;
        }

        public bitmapWithHeader(bitmap picture, GM1ImageHeader imageHeader, bitmap tile_pic,int FileIndex) {
            tile_raw = new GM1ImageTile();
            File_Index = FileIndex;
            tile = tile_pic;
            is_Tile_Null = false;
            image = picture;
            is_image_Null = false;
            ImageHeader = imageHeader;
        }

        public bitmapWithHeader(GM1ImageHeader imageHeader, bitmap tile_pic,int FileIndex) {
            tile_raw = new GM1ImageTile();
            File_Index = FileIndex;
            tile = tile_pic;
            is_Tile_Null = false;
            image = new bitmap();
            is_image_Null = true;
            ImageHeader = imageHeader;
        }

    }
}
