using System.Configuration;

namespace MireNia.Properties
{
    /// <summary>
    /// The add-in's user settings. The defaults below apply until a value is saved; Save() writes
    /// the current values to the user's configuration file of the hosting program.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The settings instance the add-in reads and writes.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Code of the user-interface language ("en", "de", "es", "fr", "it", "pt", "nl", "da",
        /// "zh"). A change takes effect when the add-in is started again.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("en")]
        public string Language
        {
            get { return (string)this["Language"]; }
            set { this["Language"] = value; }
        }

        /// <summary>
        /// True when the add-in runs as a device configuration add-in (DCA) inside ETS, which is
        /// how it is always hosted; the ETS project, device parameters and bus access then come
        /// from ETS.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsDca
        {
            get { return (bool)this["IsDca"]; }
        }

        /// <summary>
        /// Offset added to a channel number to get the DALI bus number of the gateway; 0 means the
        /// first channel is bus 0.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int DaliChanelsOffset
        {
            get { return (int)this["DaliChanelsOffset"]; }
        }

        /// <summary>
        /// Sort order of the device list applied after a project or gateway file is loaded; 0 is
        /// the first order.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int SortIndex
        {
            get { return (int)this["SortIndex"]; }
        }
    }
}
