using System.Configuration;

namespace ValteMex.Orion.NetFlow.Properties
{
    /// <summary>
    /// The collector's application settings (configuration section applicationSettings /
    /// ValteMex.Orion.NetFlow.Properties.Settings).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings _default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return _default; }
        }

        /// <summary>The host name the collector goes by instead of the machine's; empty for the machine's.</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string OverrideHostName
        {
            get { return (string)this["OverrideHostName"]; }
        }
    }
}
