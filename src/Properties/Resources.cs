using System.Drawing;

namespace SH_Image_Toolbox.Properties
{
    /// <summary>
    /// The project's resources, embedded beside this file
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// The texture painted behind images (a blank placeholder)
        /// </summary>
        internal static Bitmap trans
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("SH_Image_Toolbox.Properties.trans.png")); }
        }
    }
}
