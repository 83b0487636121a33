/*
 * Reads, deletes and bulk-inserts DiscoveredPoller rows in the DiscoveredPollers table, filtered
 * mostly by profile. Each public method first checks its arguments. It then fills a WHERE clause
 * into one of the shared query templates, opens its own connection through DatabaseFunctions and
 * disposes it before returning. Filter values always travel as SQL parameters from the two small
 * helpers. The poller-type delete also builds an OR list of variable length. Inserts use no SQL
 * text: GetInsertTable builds a DataTable and SqlBulkCopy streams it to the server.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Models.DiscoveredObjects;

namespace ValteMex.Orion.Core.Discovery.DAL
{
    public class DiscoveredPollersDAL
    {
        /// <summary>
        /// Destination name for SqlBulkCopy in InsertDiscoveredPollers, so it must name the same
        /// table that the select and delete templates hard-code.
        /// </summary>
        public const string TableName = "DiscoveredPollers";

        /// <summary>
        /// {0} takes one of the WHERE clauses below. The column order here fixes the ordinals 0 to
        /// 4 that the readers pass to GetInt32 and GetString.
        /// </summary>
        private const string BasicSelectQueryFormat = @"SELECT [ID], 
         [ProfileID], 
         [NetObjectID], 
         [NetObjectType], 
         [PollerType] 
    FROM [dbo].[DiscoveredPollers]
    WHERE {0}";
        /// <summary>
        /// {1} takes the ORDER BY list, which GetDiscoveredPollers sets to [NetObjectType].
        /// </summary>
        private const string OrderedSelectQueryFormat = @"SELECT [ID], 
         [ProfileID], 
         [NetObjectID], 
         [NetObjectType], 
         [PollerType] 
    FROM [dbo].[DiscoveredPollers]
    WHERE {0}
    ORDER BY {1}";
        private const string BasicDeleteQueryFormat = @"DELETE FROM [dbo].[DiscoveredPollers] WHERE {0}";
        private const string ProfileClause = "[ProfileId] = @ProfileID";
        private const string ProfileAndNetObjectTypeClause = "[ProfileID] = @ProfileID AND [NetObjectType] LIKE @NetObjectType";
        /// <summary>
        /// {0} receives the OR-joined LIKE tests. The parentheses keep the profile filter on every
        /// alternative: without them AND would bind only to the first test, and later tests would
        /// match rows of any profile.
        /// </summary>
        private const string ProfileAndPollerTypesClause = "[ProfileID] = @ProfileID AND ({0})";

        public void DeleteDiscoveredPollersByProfileAndPollerTypes(int profileId, params string[] pollerTypes)
        {
            // Profile IDs must be positive, so zero or a negative value fails before any
            // connection opens.
            if (profileId <= 0)
            {
                throw new ArgumentException(string.Format("invalid profile id {0}", profileId));
            }
            // An empty array is rejected as well, because it would leave the parentheses empty and
            // "AND ()" is not valid T-SQL.
            if (pollerTypes == null || pollerTypes.Length == 0)
            {
                throw new ArgumentNullException("pollerTypes");
            }

            string query;

            var pollerTypeSql = new StringBuilder();
            var sqlParams = new SqlParameter[pollerTypes.Length];
            // For ["A%", "B"] this yields "[PollerType] LIKE @pollerType0 OR [PollerType] LIKE
            // @pollerType1" with matching parameters. The values stay parameters, but LIKE still
            // treats % and _ inside them as wildcards.
            for (int i = 0; i < pollerTypes.Length; i++)
            {
                if (i != 0) pollerTypeSql.Append(" OR ");
                pollerTypeSql.AppendFormat("[PollerType] LIKE @pollerType{0}", i);
                sqlParams[i] = new SqlParameter(string.Format("@pollerType{0}", i), pollerTypes[i]);
            }

            query = string.Format(BasicDeleteQueryFormat, string.Format(ProfileAndPollerTypesClause, pollerTypeSql.ToString()));

            using (var conn = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (var cmd = new SqlCommand(query, conn))
                {
                    cmd.Parameters.Add(GetProfileIdParameter(profileId));
                    cmd.Parameters.AddRange(sqlParams);
                    SqlHelper.ExecuteNonQuery(cmd);
                }
            }
        }

        public void DeleteDiscoveredPollersByProfile(int profileId)
        {
            if (profileId <= 0)
            {
                throw new ArgumentException(string.Format("invalid profile id {0}", profileId));
            }

            string query = string.Format(BasicDeleteQueryFormat, ProfileClause);

            using (var conn = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (var cmd = new SqlCommand(query, conn))
                {
                    cmd.Parameters.Add(GetProfileIdParameter(profileId));
                    SqlHelper.ExecuteNonQuery(cmd);
                }
            }
        }

        public void DeleteDiscoveredPollers(int profileId, string netObjectType)
        {
            if (profileId <= 0)
            {
                throw new ArgumentException(string.Format("invalid profile id {0}", profileId));
            }
            if (string.IsNullOrEmpty(netObjectType))
            {
                throw new ArgumentException("netobjecttype is null or empty {0}");
            }

            // LIKE lets netObjectType be a pattern; a value without wildcards matches only equal
            // text.
            string query = string.Format(BasicDeleteQueryFormat, ProfileAndNetObjectTypeClause);

            using (var conn = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (var cmd = new SqlCommand(query, conn))
                {
                    cmd.Parameters.Add(GetProfileIdParameter(profileId));
                    cmd.Parameters.Add(GetNetObjectTypeParameter(netObjectType));

                    SqlHelper.ExecuteNonQuery(cmd);
                }
            }
        }

        public List<DiscoveredPoller> GetDiscoveredPollersByProfile(int profileId)
        {
            if (profileId <= 0)
            {
                throw new ArgumentException(string.Format("invalid profile id {0}", profileId));
            }
            // Stays an empty list, not null, when the profile has no rows.
            List<DiscoveredPoller> objects = new List<DiscoveredPoller>();

            string query = string.Format(BasicSelectQueryFormat, ProfileClause);

            using (var conn = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (var cmd = new SqlCommand(query, conn))
                {
                    cmd.Parameters.Add(GetProfileIdParameter(profileId));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Ordinals follow the column list of BasicSelectQueryFormat. GetString
                            // throws if NetObjectType or PollerType is NULL.
                            objects.Add(
                                new DiscoveredPoller
                                    {
                                        ID = reader.GetInt32(0),
                                        ProfileID = reader.GetInt32(1),
                                        NetObjectID = reader.GetInt32(2),
                                        NetObjectType = reader.GetString(3),
                                        PollerType = reader.GetString(4),
                                    }
                                );
                        }
                    }
                }
            }

            return objects;
        }

        public List<DiscoveredPoller> GetDiscoveredPollers(int profileId, string netObjectType)
        {
            if (profileId <= 0)
            {
                throw new ArgumentException(string.Format("invalid profile id {0}", profileId));
            }
            if (string.IsNullOrEmpty(netObjectType))
            {
                throw new ArgumentException("netobjecttype is null or empty {0}");
            }

            List<DiscoveredPoller> objects = new List<DiscoveredPoller>();

            // Ordering by NetObjectType groups the rows when the LIKE pattern matches several
            // types.
            string query = string.Format(OrderedSelectQueryFormat, ProfileAndNetObjectTypeClause, "[NetObjectType]");

            using (var conn = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (var cmd = new SqlCommand(query, conn))
                {
                    cmd.Parameters.Add(GetProfileIdParameter(profileId));
                    cmd.Parameters.Add(GetNetObjectTypeParameter(netObjectType));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            objects.Add(
                                new DiscoveredPoller
                                    {
                                        ID = reader.GetInt32(0),
                                        ProfileID = reader.GetInt32(1),
                                        NetObjectID = reader.GetInt32(2),
                                        NetObjectType = reader.GetString(3),
                                        PollerType = reader.GetString(4),
                                    }
                                );
                        }
                    }
                }
            }

            return objects;
        }

        public void InsertDiscoveredPollers(List<DiscoveredPoller> pollers)
        {
            if (pollers == null)
            {
                throw new ArgumentNullException("pollers");
            }
            // An empty list returns before any connection is opened.
            if (pollers.Count == 0)
            {
                return;
            }
            using (var conn = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                // No column mappings are set, so SqlBulkCopy maps DataTable columns to the table
                // by position, and the column order in GetInsertTable must match the table.
                using (SqlBulkCopy bulkInsert = new SqlBulkCopy(conn)){
                     bulkInsert.DestinationTableName = DiscoveredPollersDAL.TableName;
                     // Zero removes the time limit, so large batches are not cut off.
                     bulkInsert.BulkCopyTimeout = 0;

                     bulkInsert.WriteToServer(GetInsertTable(pollers));
                }
            }
        }

        /// <summary>
        /// Creates a new parameter on each call because one SqlParameter can belong to only one
        /// command's parameter collection.
        /// </summary>
        private SqlParameter GetProfileIdParameter(int profileId)
        {
            return new SqlParameter("@ProfileID", profileId);
        }

        private SqlParameter GetNetObjectTypeParameter(string netObjectType)
        {
            return new SqlParameter("@NetObjectType", netObjectType);
        }

        /// <summary>
        /// Builds an in-memory table with the five DiscoveredPollers columns in table order and one
        /// row per poller, copying each poller's ID along with its data.
        /// </summary>
        private DataTable GetInsertTable(List<DiscoveredPoller> pollers)
        {
            if (pollers == null)
            {
                throw new ArgumentNullException("pollers");
            }

            DataTable insertTable = new DataTable();

            DataColumn idColumn = insertTable.Columns.Add("ID", typeof(Int32));
            idColumn.AutoIncrement = true;
            insertTable.Columns.Add("ProfileID", typeof(Int32));
            insertTable.Columns.Add("NetObjectID", typeof(Int32));
            insertTable.Columns.Add("NetObjectType", typeof(string));
            insertTable.Columns.Add("PollerType", typeof(string));

            foreach (DiscoveredPoller poller in pollers)
            {
                insertTable.Rows.Add(
                    new object[] {
                                                                                  poller.ID,
                                                                                  poller.ProfileID,
                                                                                  poller.NetObjectID,
                                                                                  poller.NetObjectType,
                                                                                  poller.PollerType
                                                                              });
            }

            return insertTable;
        }
    }
}
