/*
 * Reads and writes named string settings stored in the WebSettings table, and exposes typed
 * properties over them. Get and Set share one case-insensitive dictionary that LoadAllSettings
 * fills from every row and that RequestCache holds under RequestCacheKey. Get looks names up in
 * that dictionary and throws KeyNotFoundException when a name is absent. Set runs an UPDATE or
 * INSERT and then writes the new value into the same dictionary. The typed properties parse the
 * stored text, turn missing or unparsable values into defaults, and in several cases skip the
 * write when the value is unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Orion.Web.UI;


namespace ValteMex.Orion.Web.DAL
{
    public class WebSettingsDAL
    {
        /// <summary>
        /// Key under which RequestCache holds the dictionary from LoadAllSettings; because Get and
        /// Set both use it, a value written by Set is seen by later Get calls that receive the same
        /// dictionary.
        /// </summary>
        private static readonly string RequestCacheKey = "WebSettingDALAll";
        public const string DefaultHelpServerUrl = "http://www.helpserver.example";

        /// <summary>
        /// Loader for the HelpServer property, which RequestCache holds under its own key
        /// "WebSettingDAL:HelpServer"; a missing HelpServer row yields DefaultHelpServerUrl instead
        /// of an exception.
        /// </summary>
        static RequestCache.Getter<string> helpServerUrl = new RequestCache.Getter<string>(
            delegate
            {
                string serverUrl = string.Empty;
                try
                {
                    serverUrl = Get("HelpServer");
                }
                catch (KeyNotFoundException)
                {
                    serverUrl = DefaultHelpServerUrl;
                }
                return serverUrl;
            });

        public static bool FirstTime
        {
            get
            {
                // There is no try here, so a missing "First Time" row throws KeyNotFoundException
                // to the caller; only a value that is present but unparsable falls back to true.
                string value = Get("First Time");
                bool firstTime;
                if (bool.TryParse(value, out firstTime))
                {
                    return firstTime;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                Set("First Time", value ? "True" : "False");
            }
        }

        public static bool RollupWorstStatus
        {
            get
            {
                try
                {
                    string value = Get("RollupWorstStatus");
                    bool rwsRes;
                    if (bool.TryParse(value, out rwsRes))
                        return rwsRes;
                }
                catch (KeyNotFoundException) { }
                // A missing row and a value that bool.TryParse rejects both give false.
                return false;
            }
            set
            {
                Set("RollupWorstStatus", value ? "True" : "False");
            }
        }

        public static bool WindowsAccountLogin
        {
            get
            {
                try
                {
                    string value = Get("WindowsAccountLogin");
                    bool enableAnonymousAccess;
                    if (bool.TryParse(value, out enableAnonymousAccess))
                        return enableAnonymousAccess;
                }
                catch (KeyNotFoundException)
                { // this particular value should be created in the installer
                    // A missing row is created here with "True", so this getter both writes to the
                    // database and returns true; an unparsable stored value also returns true, but
                    // the row is left unchanged.
                    Set("WindowsAccountLogin", "True");
                }
                return true;
            }
            set
            {
                Set("WindowsAccountLogin", value ? "True" : "False");
            }
        }

        public static string StyleSheet
        {
            get
            {
                string sheet;
                try
                {
                    sheet = Get("StyleSheet");
                }
                catch (KeyNotFoundException)
                {
                    sheet = null;
                }

                // Get never returns null, so this fallback applies only after the catch; an empty
                // stored string is returned as it is.
                return sheet ?? "SlateGray.css";
            }
            set
            {
                Set("StyleSheet", value);
            }
        }

        public static int AutoRefreshSeconds
        {
            get
            {
                int refresh;
                // The setting is stored in minutes and returned in seconds: a stored 2 gives 120.
                // The setter converts its argument from seconds back to minutes. A
                // missing setting throws.
                string value = Get("Auto Refresh");
                if (Int32.TryParse(value, out refresh))
                {
                    return 60 * refresh; // conver to seconds
                }
                // Reached when the stored text is not an integer, which gives 300 seconds.
                return 60 * 5; // 5 minutes by default
            }
            set
            {
                // Integer division drops any part of a minute: setting 90 stores "1", so the
                // getter then returns 60, and any value under 60 stores "0".
                Set("Auto Refresh", (value / 60).ToString());
            }
        }

        public static string SiteLogo
        {
            get
            {
                string logo;
                try
                {
                    logo = Get("Site Logo");
                }
                catch (KeyNotFoundException)
                {
                    logo = null;
                }

                return logo ?? "/Orion/images/ValteMex.Logo.png";
            }
            set
            {
                Set("Site Logo", value);
            }
        }

        public static string SiteLoginText
        {
            get
            {
                return Get("Site Login Text");
            }
            set
            {
                Set("Site Login Text", value);
            }
        }

        public static string HelpServer
        {
            get { return RequestCache.Get<string>("WebSettingDAL:HelpServer", helpServerUrl);}
            set {
                // Compares against the current value, default included, so setting
                // DefaultHelpServerUrl when no row exists writes nothing. The value must not be
                // null, because Equals is called on it. Set updates only the settings dictionary,
                // not the separate "WebSettingDAL:HelpServer" entry.
                if (!value.Equals(HelpServer))
                {
                    Set("HelpServer", value);
                }
            }
        }

        public static int SessionTimeoutMinutes
        {
            get
            {
                var value = 0;
                try
                {
                     // Only a missing row falls back to 25; a non-numeric stored value makes
                     // Convert.ToInt32 throw FormatException.
                     value = Convert.ToInt32(WebSettingsDAL.Get("Session Timeout"));
                }
                catch (KeyNotFoundException)
                {
                    value = 25;
                }
                return value;
            }
            set 
            { 
                // The getter runs first, so the stored value must parse even when setting, and an
                // unchanged value causes no database write.
                if (!value.Equals(SessionTimeoutMinutes))
                {
                    WebSettingsDAL.Set("Session Timeout", value.ToString());
                }
            }
        }

        public static int DiscoveryMaximumTimeout
        {
            get
            {
                var value = 0;
                try
                {
                    value = Convert.ToInt32(WebSettingsDAL.Get("DiscoveryMaximumTimeout"));
                }
                catch (KeyNotFoundException)
                {
                    value = 600; //10 minutes
                }
                return value;
            }
            set
            {
                if (!value.Equals(DiscoveryMaximumTimeout))
                {
                    WebSettingsDAL.Set("DiscoveryMaximumTimeout", value.ToString());
                }
            }
        }
        /// <summary>
        /// Insert or update Setting in WebSettings table
        /// </summary>
        /// <param name="settingName">Name of Setting</param>
        /// <param name="settingValue">New Value of Setting</param>
        public static void Set(string settingName, string settingValue)
        {
            // Existence is decided through Get, which also loads the settings dictionary if it is
            // not cached yet; a row whose value is null counts as missing and leads to an INSERT.
            bool settingExist = true;
            try
            {
                WebSettingsDAL.Get(settingName);
            }
            catch (KeyNotFoundException)
            {
                settingExist = false;
            }

            string sqlString;
            if (settingExist)
            {
                // LIKE treats the name as a pattern, so '%' or '_' in settingName can match other
                // rows, while Get's dictionary lookup compares names literally.
                sqlString = "UPDATE WebSettings SET SettingValue=@Value WHERE SettingName LIKE @Name";
            }
            else
            {
                sqlString = @"INSERT INTO WebSettings (SettingName, SettingValue) VALUES (@Name, @Value)";
            }

            using (var cmd = SqlHelper.GetTextCommand(sqlString))
            {
                cmd.Parameters.AddWithValue("@Name", settingName);
                cmd.Parameters.AddWithValue("@Value", settingValue);

                int count = SqlHelper.ExecuteNonQuery(cmd);
                // The cached dictionary changes only when exactly one row was affected; if the
                // UPDATE matched several rows or none, later Get calls still see the old value.
                if (count == 1)
                {
                    var all = RequestCache.Get(RequestCacheKey, LoadAllSettings);
                    all[settingName] = settingValue;
                }
            }
        }

        public static string Get(string settingName, string defaultvalue)
        {
            try
            {
                return WebSettingsDAL.Get(settingName);
            }
            catch (KeyNotFoundException)
            {
                // Only an absent setting returns defaultvalue; other exceptions, such as database
                // errors while loading, still propagate.
                return defaultvalue;
            }
        }

        /// <summary>
        /// Returns the current value of Setting with specified name
        /// </summary>
        /// <param name="settingName">Setting name</param>
        /// <returns>Setting value</returns>
        public static string Get(string settingName)
        {
            var all = RequestCache.Get(RequestCacheKey, LoadAllSettings);

            string result;
            // A name stored with a null value is treated like a missing name and throws.
            all.TryGetValue(settingName, out result);

            if (null == result)
                throw new KeyNotFoundException(string.Format("No Web Setting with name \"{0}\" found.", settingName));

            return result;
        }

        static Dictionary<string, string> LoadAllSettings()
        {
            // Lookups ignore case, so "First Time" and "first time" are one key; if the table
            // holds both spellings, the row read last wins.
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // When IsSqlFaulted is set, the empty dictionary makes every Get throw
            // KeyNotFoundException: properties that catch it fall back to their defaults, and the
            // others throw.
            if (OrionErrorPageBase.IsSqlFaulted)
                return result;// return empty result

            using (var cmd = SqlHelper.GetTextCommand(@"SELECT SettingName, SettingValue FROM WebSettings"))
            using (var r = SqlHelper.ExecuteReader(cmd))
            {
                while (r.Read())
                {
                    var name = DatabaseFunctions.GetString(r, 0);
                    var value = DatabaseFunctions.GetString(r, 1);
                    result[name] = value;
                }
            }

            return result;
        }

    }
}
