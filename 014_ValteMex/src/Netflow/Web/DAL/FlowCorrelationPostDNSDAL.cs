/*
 * Counts expired items through a stored procedure. The cutoff is the current local time minus the
 * configured number of days to keep compressed data, or minus 60 days when that setting is empty.
 * A non-numeric or out-of-range setting makes Convert.ToInt16 throw.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using ValteMex.Netflow.Common;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Web.DAL
{
    public class FlowCorrelationPostDNSDAL
    {
        public static int GetExpiredItemsCount()
        {
            string keepDays = GlobalSettingsDALCached.KeepCompressedData;
            TimeSpan keepPeriod = string.IsNullOrEmpty(keepDays)
                ? TimeSpan.FromDays(60d)
                : TimeSpan.FromDays(Convert.ToInt16(keepDays));

            using (SqlCommand command = SqlHelper.GetStoredProcCommand("dbo.swsp_GetExpiredItemsCount"))
            {
                // Duration() makes the period non-negative, so the threshold is never later than
                // now.
                command.Parameters.Add("@DeleteThreshold", SqlDbType.DateTime).Value = DateTime.Now.Add(-keepPeriod.Duration());
                return (int)SqlHelper.ExecuteScalar(command);
            }
        }
    }
}
