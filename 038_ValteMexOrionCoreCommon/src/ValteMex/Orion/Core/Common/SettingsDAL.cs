using System;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Reads the product's settings table (SettingID, CurrentValue, CurrentValueText).
    /// </summary>
    public static class SettingsDAL
    {
        /// <summary>
        /// The text value of a setting, or null when the setting does not exist.
        /// </summary>
        public static string Get(string settingId)
        {
            using (SqlCommand command = SqlHelper.GetTextCommand(
                "SELECT COALESCE(CurrentValueText, CONVERT(nvarchar(50), CurrentValue)) FROM Settings WHERE SettingID = @settingId"))
            {
                command.Parameters.AddWithValue("@settingId", settingId);
                object value = SqlHelper.ExecuteScalar(command);
                return value == null || value == DBNull.Value ? null : value.ToString();
            }
        }

        /// <summary>
        /// The numeric value of a setting, or defaultValue when it does not exist.
        /// </summary>
        public static int GetCurrentInt(string settingId, int defaultValue)
        {
            using (SqlCommand command = SqlHelper.GetTextCommand("SELECT CurrentValue FROM Settings WHERE SettingID = @settingId"))
            {
                command.Parameters.AddWithValue("@settingId", settingId);
                object value = SqlHelper.ExecuteScalar(command);
                return value == null || value == DBNull.Value ? defaultValue : Convert.ToInt32(value);
            }
        }
    }
}
