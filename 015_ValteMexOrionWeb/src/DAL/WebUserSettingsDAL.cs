/*
 * Reads and writes one text value per account and setting name in the WebUserSettings table. The
 * overloads that take no account name pass the current request's profile user name to the account
 * overloads, so they need a running web request with a profile.
 */
using System.Web;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// Settings kept per web account in the WebUserSettings table (AccountID, SettingName,
    /// SettingValue); without an account name, the current user's.
    /// </summary>
    public static class WebUserSettingsDAL
    {
        public static string Get(string settingName)
        {
            return Get(HttpContext.Current.Profile.UserName, settingName);
        }

        /// <summary>
        /// The value of the setting, or null when the account has none.
        /// </summary>
        public static string Get(string accountId, string settingName)
        {
            using (var cmd = SqlHelper.GetTextCommand("SELECT SettingValue FROM WebUserSettings WHERE AccountID=@AccountID AND SettingName=@SettingName"))
            {
                cmd.Parameters.AddWithValue("@AccountID", accountId);
                cmd.Parameters.AddWithValue("@SettingName", settingName);
                object value = SqlHelper.ExecuteScalar(cmd);
                // ExecuteScalar gives null when no row matches and DBNull when the stored value is
                // NULL. Both come back as null, so a caller can't tell a missing setting from a
                // NULL one.
                return value == null || value is System.DBNull ? null : value.ToString();
            }
        }

        public static void Set(string settingName, string value)
        {
            Set(HttpContext.Current.Profile.UserName, settingName, value);
        }

        public static void Set(string accountId, string settingName, string value)
        {
            // The update runs first, and the insert runs only when @@ROWCOUNT shows that no row
            // matched. Each account and setting name keeps a single row, and a second Set
            // overwrites the first.
            using (var cmd = SqlHelper.GetTextCommand(
                "UPDATE WebUserSettings SET SettingValue=@SettingValue WHERE AccountID=@AccountID AND SettingName=@SettingName; " +
                "IF @@ROWCOUNT = 0 INSERT INTO WebUserSettings (AccountID, SettingName, SettingValue) VALUES (@AccountID, @SettingName, @SettingValue)"))
            {
                cmd.Parameters.AddWithValue("@AccountID", accountId);
                cmd.Parameters.AddWithValue("@SettingName", settingName);
                cmd.Parameters.AddWithValue("@SettingValue", value);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }
    }
}
