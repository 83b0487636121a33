/*
 * Holds settings by name and converts them on read to bool, int or string with the invariant
 * culture. Every getter goes through GetValue, which treats a missing key, a null value and a
 * DBNull value alike and then asks the default-value function; with no such function the value is
 * null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// Settings by name; a key never added is asked of the default-value function.
    /// </summary>
    public class SettingsDictionary : ISettingsDictionary
    {
        /// <summary>
        /// Keys compare ordinally and ignore case, so "PercentagesType" and "percentagestype" are
        /// one setting, and Add throws on the second.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Func<string, string> _defaultValue;

        public SettingsDictionary(Func<string, string> defaultValue)
        {
            _defaultValue = defaultValue;
        }

        public int Count
        {
            get { return _values.Count; }
        }

        public void Add(string key, object value)
        {
            _values.Add(key, value);
        }

        public bool ContainsKey(string key)
        {
            return _values.ContainsKey(key);
        }

        /// <summary>
        /// A stored bool is returned as it is; other text is true when it is a non-zero number ("0"
        /// is false, "2" is true) or "True" in any case; null becomes empty text and so false.
        /// </summary>
        public bool GetBool(string key)
        {
            object value = GetValue(key);
            if (value is bool)
                return (bool)value;
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            int number;
            if (int.TryParse(text, out number))
                return number != 0;
            return string.Equals(text, bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        public int GetInt(string key)
        {
            // Convert.ToInt32 turns null into 0, and text that is not a number throws.
            return Convert.ToInt32(GetValue(key), CultureInfo.InvariantCulture);
        }

        public bool GetBool(string key, bool defaultValue)
        {
            // The value is looked up twice, so the default-value function can run twice for one
            // call.
            return GetValue(key) == null ? defaultValue : GetBool(key);
        }

        public int GetInt(string key, int defaultValue)
        {
            return GetValue(key) == null ? defaultValue : GetInt(key);
        }

        public string GetString(string key)
        {
            return Convert.ToString(GetValue(key), CultureInfo.InvariantCulture);
        }

        private object GetValue(string key)
        {
            object value;
            // A stored null or DBNull falls through to the default, just like a key that was never
            // added.
            if (_values.TryGetValue(key, out value) && value != null && value != DBNull.Value)
                return value;
            return _defaultValue == null ? null : _defaultValue(key);
        }
    }
}
