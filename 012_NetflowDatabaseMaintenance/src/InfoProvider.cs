/*
 * Counts expired items by running a stored procedure with a cutoff time derived from the
 * compressed-data retention period, and returns its scalar result cast to int.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Netflow.DataBaseMaintenance;
using Orion = ValteMex.Orion.Common;


namespace NetflowDatabaseMaintenance
{
	internal static class InfoProvider
	{
		public static int GetExpiredItemsCount()
		{
			int count; 
			var period = DatabaseMaintenanceHelper.CompressedDataRetainPeriod;
			using (var command = Orion.SqlHelper.GetStoredProcCommand("dbo.swsp_GetExpiredItemsCount"))
			{
				// Duration() makes the span non-negative, so the cutoff is never after now; a
				// 3-day period gives now minus 3 days.
				command.Parameters.Add("@DeleteThreshold", SqlDbType.DateTime).Value = DateTime.Now.Add(-period.Duration());
				count = (int)Orion.SqlHelper.ExecuteScalar(command);
			}
			return count;
		}
	}
}
