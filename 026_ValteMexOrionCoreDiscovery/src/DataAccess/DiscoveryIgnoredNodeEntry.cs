/*
 * Maps DiscoveryIgnoredNodes rows, looked up by ID or by EngineID and IPAddress, to read-only
 * entries, and offers static lookup, insert and delete operations built on the BaseEntry query
 * helpers. Reads run baseSqlQuery, and UpdateData turns each DataRow into an entry. Writes keep
 * DiscoveredNodes.IgnoredNodeID in step: inserting a new node row links matching discovered nodes
 * to it, and deleting one unlinks them. A node row stays as a parent while
 * DiscoveryIgnoredInterfaces or DiscoveryIgnoredVolumes rows point at it; in that case a delete
 * only clears IsIgnored.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
    /// <summary>
    /// Represents Discovery an ignored node record.
    /// </summary>
    public class DiscoveryIgnoredNodeEntry : BaseEntry
    {
        /// <summary>
        /// Column list shared by every reader and matched by name in UpdateData. The trailing space
        /// lets a clause be appended directly.
        /// </summary>
        private const string baseSqlQuery = "SELECT ID, EngineID, IPAddress, Caption, IsIgnored, DateAdded FROM DiscoveryIgnoredNodes ";

        /// <summary>
        /// Gets the id of the ignored node record in the DiscoveryIgnoredNode table.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// Gets EngineID of the node.
        /// </summary>
        public int EngineID { get; private set; }

        /// <summary>
        /// Gets IPAddress of the node.
        /// </summary>
        public string IPAddress { get; private set; }

        /// <summary>
        /// Gets Caption of the node.
        /// </summary>
        public string Caption { get; private set; }

        /// <summary>
        /// Gets whether the node is marked as ignored.
        /// </summary>
        public bool IsIgnored { get; private set; }

        /// <summary>
        /// Gets the date that the node was added to the ignored node pool. This is useful for cleanup purposes.
        /// </summary>
        public DateTime DateAdded { get; private set; }

        /// <summary>
        /// Sets the defaults.
        /// </summary>
        private DiscoveryIgnoredNodeEntry()
        {
            // IsIgnored is left at false, its default.
            ID = 0;
            EngineID = 0;
            IPAddress = string.Empty;
            Caption = string.Empty;
            DateAdded = DateTime.MinValue;
        }

        /// <summary>
        /// Gets DiscoveryIgnoredNodeEntry for a specific ID in the DiscoveryIgnoredNodes table.
        /// </summary>
        /// <param name="id">The unique identifier for the record.</param>
        /// <returns></returns>
        public static DiscoveryIgnoredNodeEntry GetIgnoredNodeEntry(int id)
        {
            var query = baseSqlQuery + " WHERE ID = @ID";

            var parameters = new[]
                                 {
                                     new SqlParameter("@ID", id)
                                 };
            var resultTable = ExecuteDataTable(query, parameters);

            // A null table yields null. More than one row for an ID raises ResultCountException
            // with the expected count 1 and the actual count.
            if (resultTable == null) return null;

            if (resultTable.Rows.Count > 1)
                throw new ResultCountException(1, resultTable.Rows.Count);

            var discoveryIgnoredNodeEntry = new DiscoveryIgnoredNodeEntry();
            discoveryIgnoredNodeEntry.UpdateData(resultTable.Rows[0]);

            return discoveryIgnoredNodeEntry;
        }

        /// <summary>
        /// Gets a list of DiscoveryIgnoredNodeEntry records.
        /// </summary>
        /// <returns></returns>
        public static ICollection<DiscoveryIgnoredNodeEntry> GetIgnoredNodesList()
        {
            var dataTable = ExecuteDataTable(baseSqlQuery);
            return GetListOfNodesFromDataTable(dataTable);
        }

        /// <summary>
        /// Inserts DiscoveryIgnoredNodeEntry record.
        /// </summary>
        /// <param name="engineID">Node EngineID.</param>
        /// <param name="ipAddress">Node IPAddress.</param>
        /// <param name="caption">Node Caption.</param>
        /// <returns></returns>
        public static bool Insert(int engineID, string ipAddress, string caption)
        {
            // Always inserts as ignored, with no outside connection or transaction, and reports
            // success when the returned ID is above -1.
            return Insert(engineID, ipAddress, caption, true, null, null) > -1;
        }

        /// <summary>
        /// Upserts by EngineID and IPAddress and returns the row ID. A new row gets the local time
        /// as DateAdded and the given IsIgnored. An existing row keeps its Caption and DateAdded,
        /// and it is switched to IsIgnored = 1 only when isIgnored is true, never back to 0. The
        /// scalar must come back as an int for the cast.
        /// </summary>
        internal static int Insert(int engineID, string ipAddress, string caption, bool isIgnored, SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            var currentTime = DateTime.Now;
            // The SET between the INSERT and the UPDATE does not change @@IDENTITY, so the UPDATE
            // links to the new ID every DiscoveredNodes row with this IP in any profile of the
            // same engine.
            var sqlQuery = @"
            DECLARE @ID INT
            SET @ID = (SELECT ID FROM DiscoveryIgnoredNodes WHERE EngineID = @EngineID AND IPAddress = @IPAddress)

            IF (@ID IS NULL)
            BEGIN
                INSERT INTO DiscoveryIgnoredNodes (EngineID, IPAddress, Caption, IsIgnored, DateAdded) VALUES (@EngineID, @IPAddress, @Caption, @IsIgnored, @DateAdded)
                SET @ID = @@IDENTITY

                UPDATE DiscoveredNodes SET IgnoredNodeID=@@IDENTITY 
                WHERE ProfileID IN (SELECT ProfileID FROM DiscoveryProfiles WHERE EngineID=@EngineID) AND 
                      [IPAddress]=@IPAddress
                
            END
            ELSE IF (@IsIgnored = 1)            
            BEGIN
                UPDATE DiscoveryIgnoredNodes SET IsIgnored = 1 WHERE ID=@ID
            END
            SELECT @ID";
            var parameters = new[]
                                 {
                                     new SqlParameter("@EngineID", engineID),
                                     new SqlParameter("@IPAddress", ipAddress),
                                     new SqlParameter("@Caption", caption),
                                     new SqlParameter("@IsIgnored", isIgnored),
                                     new SqlParameter("@DateAdded", currentTime)
                                 };
            var result = ExecuteScalar(sqlConnection, sqlTransaction, sqlQuery, parameters);
            return (int)result;
        }

        /// <summary>
        /// Goes on to delete only when the row exists with IsIgnored false. A missing row or a NULL
        /// gives a non-bool result and, like true, returns false. The removal itself still goes
        /// through DeleteByID, which keeps rows that have children.
        /// </summary>
        internal static bool DeleteIfNoChildren(int ignoredNodeID, SqlConnection sqlConnenction, SqlTransaction sqlTransaction)
        {
            var result = ExecuteScalar(sqlConnenction, sqlTransaction, "SELECT IsIgnored FROM DiscoveryIgnoredNodes WHERE ID = @ID",
                                       new SqlParameter("@ID", ignoredNodeID));
            if (!(result is bool) || (bool)result)
                return false;

            return DeleteByID(sqlConnenction, sqlTransaction, ignoredNodeID);
        }

        /// <summary>
        /// Deletes a specific DiscoveryIgnoredNodeEntry record by its ID.
        /// </summary>
        /// <param name="ignoredNodeID">The unique identifier of the DiscoveryIgnoredNodeEntry to delete.</param>
        public static bool DeleteByID(int ignoredNodeID)
        {
            using (var connection = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                // The deletion runs in its own transaction; if it throws, disposing the
                // uncommitted transaction rolls it back.
                using (var tran = connection.BeginTransaction())
                {
                    var returnResult = DeleteByID(connection, tran, ignoredNodeID);
                    tran.Commit();
                    return returnResult;
                }
            }
        }

        /// <summary>
        /// Deletes the DiscoveryIgnoredNodeEntry specified by its unique combination: EngineID and IPAddress.
        /// </summary>
        /// <param name="engineID">The EngineID.</param>
        /// <param name="ipAddress">The IPAddress.</param>
        public static bool DeleteByKeyColums(int engineID, string ipAddress)
        {
            // When no row has this pair, the result is not an int and the method returns false
            // without deleting.
            var result = ExecuteScalar("SELECT ID FROM DiscoveryIgnoredNodes WHERE EngineID = @EngineID AND IPAddress = @IPAddress",
                              new SqlParameter("@EngineID", engineID), new SqlParameter("@IPAddress", ipAddress));

            return result is int && DeleteByID((int)result);
        }

        /// <summary>
        /// Deletes this DiscoveryIgnoredNodeEntry.
        /// </summary>
        public bool Delete()
        {
            return DeleteByID(ID);
        }

        protected override void UpdateData(System.Data.DataRow dbData)
        {
            if (dbData == null)
                throw new ArgumentNullException("dbData");

            ID = (int)dbData["ID"];
            EngineID = (int)dbData["EngineID"];
            IPAddress = (string)dbData["IPAddress"];
            // Caption is the only column whose NULL is handled; a NULL in any other column makes
            // its cast throw.
            Caption = dbData.IsNull("Caption") ? string.Empty : (string)dbData["Caption"];
            IsIgnored = (bool)dbData["IsIgnored"];
            DateAdded = (DateTime)dbData["DateAdded"];
        }

        /// <summary>
        /// Runs as one batch. When ignored interfaces or volumes still reference the node, the row
        /// is kept as their parent with IsIgnored cleared. Otherwise references in DiscoveredNodes
        /// are cleared first, so no discovered node points at a removed ID, and then the row is
        /// deleted. Returns true when the reported count is positive.
        /// </summary>
        private static bool DeleteByID(SqlConnection conn, SqlTransaction trans, int ignoredNodeID)
        {
            int tResult = ExecuteNonQuery(conn, trans,
                @"
                                             IF EXISTS (SELECT * FROM DiscoveryIgnoredInterfaces WHERE IgnoredNodeID = @ID) OR 
                                                EXISTS (SELECT * FROM DiscoveryIgnoredVolumes WHERE IgnoredNodeID = @ID)
                                             BEGIN
                                                UPDATE DiscoveryIgnoredNodes SET IsIgnored = 0 WHERE ID=@ID
                                             END
                                             ELSE
                                             BEGIN
                                                UPDATE DiscoveredNodes SET IgnoredNodeID = NULL WHERE IgnoredNodeID = @ID
                                                DELETE FROM DiscoveryIgnoredNodes WHERE ID = @ID
                                             END
                                             ",
                new SqlParameter("@ID", ignoredNodeID));
            return tResult > 0;

        }

        private static ICollection<DiscoveryIgnoredNodeEntry> GetListOfNodesFromDataTable(System.Data.DataTable dataTable)
        {
            ICollection<DiscoveryIgnoredNodeEntry> nodesToReturn = new List<DiscoveryIgnoredNodeEntry>();
            // A null table yields an empty collection rather than null.
            if (dataTable == null) return nodesToReturn;

            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                var newRecord = new DiscoveryIgnoredNodeEntry();
                newRecord.UpdateData(row);
                nodesToReturn.Add(newRecord);
            }
            return nodesToReturn;
        }
    }
}
