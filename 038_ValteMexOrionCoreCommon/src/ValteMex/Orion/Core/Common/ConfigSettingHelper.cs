using System.Configuration;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Reads the program's appSettings.
    /// </summary>
    public static class ConfigSettingHelper
    {
        /// <summary>
        /// The setting as a boolean, or defaultValue when it is missing or not "true"/"false".
        /// </summary>
        public static bool GetBool(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }
    }
}
