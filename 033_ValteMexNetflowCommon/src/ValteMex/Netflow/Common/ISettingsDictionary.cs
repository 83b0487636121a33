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
        string GetString(string key);
    }
}
