/*
 * Each threshold property passes its SettingID to Read, which runs one scalar query and wraps the
 * result in a new ThresholdSetting; nothing is kept between reads.
 */
using System;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Common.Models
{
    /// <summary>
    /// The interface utilization thresholds (percent) of the Orion Settings table, read on each use.
    /// </summary>
    public static class Thresholds
    {
        public static ThresholdSetting IfPercentUtilizationWarning
        {
            get { return Read("NetPerfMon-PercentUtilization-Warning"); }
        }

        public static ThresholdSetting IfPercentUtilizationError
        {
            get { return Read("NetPerfMon-PercentUtilization-Error"); }
        }

        private static ThresholdSetting Read(string settingID)
        {
            using (var command = SqlHelper.GetTextCommand("SELECT CurrentValue FROM Settings WHERE SettingID = @SettingID"))
            {
                command.Parameters.AddWithValue("@SettingID", settingID);
                object value = SqlHelper.ExecuteScalar(command);
                if (value == null || value is DBNull)
                {
                    // A missing row or a NULL CurrentValue is an error here rather than a default,
                    // so callers never get an invented threshold.
                    throw new InvalidOperationException(string.Format("Setting {0} does not exist.", settingID));
                }
                return new ThresholdSetting(settingID, Convert.ToDouble(value));
            }
        }
    }
}
