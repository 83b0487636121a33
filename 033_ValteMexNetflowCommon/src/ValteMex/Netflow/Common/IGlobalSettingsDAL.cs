namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// Reads NetFlow global settings.
    /// </summary>
    public interface IGlobalSettingsDAL
    {
        /// <summary>
        /// The value of the setting, or null when there is none; useCache allows an answer from
        /// the cached copy of the settings.
        /// </summary>
        string GetGlobalSetting(string key, bool useCache);
    }
}
