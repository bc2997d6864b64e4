namespace SH_Image_Toolbox.Properties
{
    /// <summary>
    /// The tool's user settings, kept by ApplicationSettingsBase
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The colour that stands for transparent pixels in TGX and GM1 images
        /// </summary>
        [System.Configuration.UserScopedSetting()]
        [System.Configuration.DefaultSettingValue("255, 0, 255")]
        public System.Drawing.Color TranspaentColor
        {
            get { return ((System.Drawing.Color)(this["TranspaentColor"])); }
            set { this["TranspaentColor"] = value; }
        }
    }
}
