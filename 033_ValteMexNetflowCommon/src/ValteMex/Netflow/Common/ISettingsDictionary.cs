namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// Named settings read as typed values.
    /// </summary>
    public interface ISettingsDictionary
    {
        int Count { get; }
        bool ContainsKey(string key);
        bool GetBool(string key);
        int GetInt(string key);
        /// <summary>The value, or defaultValue when the key has none.</summary>
        bool GetBool(string key, bool defaultValue);
        int GetInt(string key, int defaultValue);
        string GetString(string key);
    }
}
