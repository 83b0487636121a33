/*
 * Bulk loads rows into the top-talker tables and deletes old rows from them in batches of bounded
 * size.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow.Interfaces;
using ValteMex.Orion.NetFlow.TopXXProcessing;

namespace ValteMex.Orion.NetFlow.DAL
{
    /// <summary>
    /// The aggregated top-talker tables, NetFlow{EntityType} (e.g. NetFlowTopXXEndpoints).
    /// </summary>
    internal class TopXXEntitiesDAL : ITopXXEntitiesDAL
    {
        /// <summary>Bulk copies the rows, matching the reader's columns to the table's by name.</summary>
        public void FlushTopXXEntities(string tableName, IDataReader data)
        {
            // Each call opens and closes its own connection.
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
            using (var bulkCopy = new SqlBulkCopy(connection))
            {
                bulkCopy.DestinationTableName = tableName;
                // A timeout of zero removes the bulk copy time limit, so a large load is not cut
                // off.
                bulkCopy.BulkCopyTimeout = 0;
                // Each column maps to the destination column with the same name, so the reader's
                // column order does not need to match the table's.
                for (int i = 0; i < data.FieldCount; i++)
                    bulkCopy.ColumnMappings.Add(data.GetName(i), data.GetName(i));
                bulkCopy.WriteToServer(data);
            }
        }

        public int DeleteOldEntities(EntityType entityType, int portionSize, int thresholdHoursAge, DateTime now)
        {
            // The enum's name forms the table name. TOP caps each call at portionSize rows, and
            // the returned count lets a caller repeat until it comes back smaller.
            string sql = string.Format("DELETE TOP (@Portion) FROM dbo.[NetFlow{0}] WHERE StartTime < @Threshold", entityType);
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@Portion", portionSize);
                // Rows whose StartTime is before now minus the threshold are deleted: with 24
                // hours, that is anything older than a day.
                cmd.Parameters.AddWithValue("@Threshold", now.AddHours(-thresholdHoursAge));
                return SqlHelper.ExecuteNonQuery(cmd);
            }
        }
    }
}
