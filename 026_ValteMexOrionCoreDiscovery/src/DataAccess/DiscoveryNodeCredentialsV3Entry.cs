/*
 * Maps DiscoveryNodeCredentialsV3 rows, each pairing a NodeID and ProfileID with a CredentialsID,
 * to entries that carry the resolved DiscoverySNMPCredentialsV3Entry. Readers fill the key fields
 * through UpdateData and then fetch the credential object by the stored credentialsID, one extra
 * lookup per row. Insert and Update write SNMPv3Credentials.CredentialsID to the table, while
 * Delete also matches on the privately held credentialsID. Members marked obsolete as errors fail
 * the build when called from compiled code.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
    /// <summary>
    /// Represent records in DiscoveryNodeCredentialsV3. This table assigns specific SNMPv3 credentials to specific nodes.
    /// </summary>
    public class DiscoveryNodeCredentialsV3Entry : BaseEntry
    {
        /// <summary>
        /// Credential key from the row, set only by UpdateData. The obsolete readers use it to load
        /// SNMPv3Credentials, and Delete matches on it.
        /// </summary>
        private int credentialsID;

        /// <summary>
        /// Gets the nodeid as recorded in Nodes table.
        /// </summary>
        public int NodeID { get; private set; }

        /// <summary>
        /// Gets the profileid as recorded in DiscoveryProfiles table.
        /// </summary>
        public int ProfileID { get; private set; }

        /// <summary>
        /// Gets or sets SNMPv3Credentials for node entry.
        /// </summary>
        public DiscoverySNMPCredentialsV3Entry SNMPv3Credentials { get; set; }

        /// <summary>
        /// Sets the defaults.
        /// </summary>
        private DiscoveryNodeCredentialsV3Entry()
        {
            NodeID = 0;
            ProfileID = 0;
            SNMPv3Credentials = null;
            credentialsID = 0;
        }

        /// <summary>
        /// Gets DiscoveryNodeCredentialsV3 record for the specific NodeID and ProfileID.
        /// </summary>
        /// <param name="nodeID">The unique identifier.</param>
        /// <param name="profileID">The profile identifier.</param>
        /// <returns></returns>
        [Obsolete("This method belongs to old discovery process. Used in migration process.", true)]
        public static DiscoveryNodeCredentialsV3Entry GetCredentialsByNode(int nodeID, int profileID)
        {
            // Returns null for a null table and throws ResultCountException when the node and
            // profile match more than one row.
            const string query =
                @"SELECT NodeID, ProfileID, CredentialsID 
                FROM DiscoveryNodeCredentialsV3 
                WHERE NodeID = @NodeID
                AND ProfileID = @ProfileID";

            var parameters = new[]
                                 {
                                     new SqlParameter("@NodeID", nodeID),
                                     new SqlParameter("@ProfileID", profileID)
                                 };
            var resultTable = ExecuteDataTable(query, parameters);

            if (resultTable == null) return null;

            if (resultTable.Rows.Count > 1)
                throw new ResultCountException(1, resultTable.Rows.Count);

            var dncred = new DiscoveryNodeCredentialsV3Entry();
            dncred.UpdateData(resultTable.Rows[0]);
            // A second query resolves the credential object from the stored CredentialsID.
            dncred.SNMPv3Credentials = DiscoverySNMPCredentialsV3Entry.GetCredentials(dncred.credentialsID);

            return dncred;
        }

        /// <summary>
        /// Gets a list of SNMPv3Credentials for all nodes in a specific profile.
        /// </summary>
        /// <param name="profileID">The profile identifier.</param>
        /// <returns></returns>
        [Obsolete("This method belongs to old discovery process. Used in migration process.", true)]
        public static Dictionary<int, DiscoveryNodeCredentialsV3Entry> GetCredentialsForAllNodesInProfile(int profileID)
        {
            const string query =
                @"SELECT NodeID, ProfileID, CredentialsID 
                FROM DiscoveryNodeCredentialsV3 
                WHERE ProfileID = @ProfileID";

            var parameters = new[]
                                 {
                                     new SqlParameter("@ProfileID", profileID)
                                 };
            var resultTable = ExecuteDataTable(query, parameters);

            var data = new Dictionary<int, DiscoveryNodeCredentialsV3Entry>(); 
            // A null or empty result gives an empty dictionary.
            if (resultTable == null || resultTable.Rows.Count == 0) return data;

            foreach (System.Data.DataRow row in resultTable.Rows)
            {
                var dncred = new DiscoveryNodeCredentialsV3Entry();
                dncred.UpdateData(row);
                dncred.SNMPv3Credentials = DiscoverySNMPCredentialsV3Entry.GetCredentials(dncred.credentialsID);
                // Keyed by NodeID, so two rows for one node in the profile make Add throw
                // ArgumentException. Each row also costs one credential lookup.
                data.Add(dncred.NodeID, dncred);
            }
            return data;
        }

        /// <summary>
        /// Inserts the DiscoveryNodeCredentialsV3 record for a specific node and profile id.
        /// </summary>
        /// <param name="nodeID">The unique identifier.</param>
        /// <param name="profileID">The profile identifier.</param>
        /// <param name="snmpCredentials">The SNMP v3 credentials for the node entry.</param>
        /// <returns></returns>
        public static DiscoveryNodeCredentialsV3Entry Insert(int nodeID, int profileID, DiscoverySNMPCredentialsV3Entry snmpCredentials)
        {
            // The credentials object must already carry its CredentialsID, which becomes the
            // stored key.
            if (snmpCredentials == null)
                throw new ArgumentNullException("snmpcredentials");

            const string query =
                @"INSERT INTO DiscoveryNodeCredentialsV3 (NodeID, ProfileID, CredentialsID) 
                VALUES (@NodeID, @ProfileID, @CredentialsID)";

            var parameters = new[]
                                 {
                                     new SqlParameter("@NodeID", nodeID), 
                                     new SqlParameter("@ProfileID", profileID),
                                     new SqlParameter("@CredentialsID", snmpCredentials.CredentialsID)
                                 };
            var result = ExecuteNonQuery(query, parameters);

            // A zero row count returns null. Otherwise the entry is built from the arguments
            // without re-reading the row.
            if (result == 0)
                return null;
            return new DiscoveryNodeCredentialsV3Entry {NodeID = nodeID, ProfileID = profileID, SNMPv3Credentials = snmpCredentials};
        }

        /// <summary>
        /// Updates the DiscoveryNodeCredentialsV3 record.
        /// </summary>
        /// <returns></returns>
        public bool Update()
        {
            // Rewrites the credential for this node and profile from SNMPv3Credentials, which must
            // be non-null here.
            const string query =
                @"UPDATE DiscoveryNodeCredentialsV3 SET CredentialsID = @CredentialsID 
                WHERE NodeID = @NodeID
                AND ProfileID = @ProfileID";

            var parameters = new[]
                                 {
                                     new SqlParameter("@NodeID", NodeID), 
                                     new SqlParameter("@ProfileID", ProfileID),
                                     new SqlParameter("@CredentialsID", SNMPv3Credentials.CredentialsID)
                                 };
            var result = ExecuteNonQuery(query, parameters);

            return result > 0;
        }

        /// <summary>
        /// Deletes the DiscoveryNodeCredentialsV3 record.
        /// </summary>
        /// <returns></returns>
        [Obsolete("This method belongs to old discovery process. Used in migration process.", true)]
        public bool Delete()
        {
            // Also matches on the stored credentialsID, so the row is removed only if it still
            // points at the credentials that were read.
            const string query =
                @"DELETE FROM DiscoveryNodeCredentialsV3 
                WHERE NodeID = @NodeID
                AND ProfileID = @ProfileID
                AND CredentialsID = @CredentialsID";

            var parameters = new[]
                                 {
                                     new SqlParameter("@NodeID", NodeID), 
                                     new SqlParameter("@ProfileID", ProfileID),
                                     new SqlParameter("@CredentialsID", credentialsID)
                                 };
            var result = ExecuteNonQuery(query, parameters);

            return result > 0;
        }

        protected override void UpdateData(System.Data.DataRow dbData)
        {
            if (dbData == null)
                throw new ArgumentNullException("dbData");

            // The casts assume non-null integer columns; DBNull makes them throw.
            NodeID = (int)dbData["NodeID"];
            ProfileID = (int)dbData["ProfileID"];
            credentialsID = (int)dbData["CredentialsID"];
        }
    }
}
