using System.Configuration;

namespace FMContour.Properties {
    /// <summary>
    /// The viewer's user settings, kept between runs in the user's user.config.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>The main form's window placement, preferences and recent files (SettingsHelper text).</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ContourViewFormSettings {
            get { return (string)this["ContourViewFormSettings"]; }
            set { this["ContourViewFormSettings"] = value; }
        }
    }
}
