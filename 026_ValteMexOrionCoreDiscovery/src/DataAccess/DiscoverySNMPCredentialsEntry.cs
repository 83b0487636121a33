/*
 * Maps DiscoverySNMPCredentials rows, each holding one SNMP version and community string, to
 * read-only entries for v1 and v2c credentials. Lookups compare community strings case-sensitively
 * through an explicit collation. Insert first tries that lookup and then falls back to a locked
 * insert-or-select batch, so inserting the same pair again returns the existing CredentialsID
 * instead of adding a row. UpdateData converts a row into field values, and Delete removes a row
 * by the inherited CredentialsID.
 */
using System;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
    /// <summary>
    /// Represents records in the Discovery specific SNMP Credentials table.
    /// </summary>
    public class DiscoverySNMPCredentialsEntry : BaseSNMPCredentials
    {
        /// <summary>
        /// Shared by all instances for the debug messages in Insert.
        /// </summary>
        private static Logging.Log log = new Logging.Log();

        /// <summary>
        /// Gets SNMP CommunityString for the SNMPv1 or SNMPv2 credential entry.
        /// </summary>
        public string CommunityString { get; private set; }

        /// <summary>
        /// Sets defaults.
        /// </summary>
        private DiscoverySNMPCredentialsEntry()
        {
            // CredentialsID keeps the base default of 0 until UpdateData or Insert sets it.
            Version = SnmpVersions.SNMPv1;
            CommunityString = string.Empty;
        }

        /// <summary>
        /// Gets DiscoverySNMPCredential for specific CredentialsID.
        /// </summary>
        /// <param name="credentialsID">Id of the SNMP Credentials entry in the database.</param>
        /// <returns></returns>
        [Obsolete("This method belongs to old discovery process. Used by migration process.", true)]
        public static DiscoverySNMPCredentialsEntry GetCredentials(int credentialsID)
        {
            // Returns null for a null table and throws ResultCountException when the ID matches
            // more than one row.
            const string query =
                @"SELECT CredentialsID, Version, CommunityString 
                FROM DiscoverySNMPCredentials 
                WHERE CredentialsID = @CredentialsID";

            var parameters = new[]
                                 {
                                     new SqlParameter("@CredentialsID", credentialsID)
                                 };
            var resultTable = ExecuteDataTable(query, parameters);

            if (resultTable == null) return null;

            if (resultTable.Rows.Count > 1)
                throw new ResultCountException(1, resultTable.Rows.Count);

            var credentialsEntry = new DiscoverySNMPCredentialsEntry();
            credentialsEntry.UpdateData(resultTable.Rows[0]);
            return credentialsEntry;
        }

        /// <summary>
        /// Gets DiscoverySNMPCredential for specific SNMP version and community string.
        /// </summary>
        /// <param name="version">The SNMP version.</param>
        /// <param name="communityString">The SNMP community string.</param>
        /// <returns></returns>
        public static DiscoverySNMPCredentialsEntry GetCredentials(SnmpVersions version, string communityString)
        {
            if (string.IsNullOrEmpty(communityString))
                throw new ArgumentNullException("communitystring");
            // This table holds only v1 and v2c rows, so v3 is refused before the query runs.
            if (version == SnmpVersions.SNMPv3)
                throw new ArgumentOutOfRangeException("version", "SNMP version must be v1 or v2c.");

            // The case- and accent-sensitive collation makes "public" and "Public" different
            // credentials, whatever the column's own collation is.
            const string query =
                @"SELECT CredentialsID, Version, CommunityString 
                FROM DiscoverySNMPCredentials 
                WHERE Version = @Version
                AND CommunityString COLLATE Latin1_General_CS_AS = @CommunityString";

            var parameters = new[]
                                 {
                                     new SqlParameter("@Version", version),
                                     new SqlParameter("@CommunityString", communityString)
                                 };
            var resultTable = ExecuteDataTable(query, parameters);

            if (resultTable == null) return null;

            if (resultTable.Rows.Count > 1)
                throw new ResultCountException(1, resultTable.Rows.Count);

            var credentialsEntry = new DiscoverySNMPCredentialsEntry();
            credentialsEntry.UpdateData(resultTable.Rows[0]);
            return credentialsEntry;
        }

        /// <summary>
        /// Inserts the SNMP v1 or v2 credentials to DiscoverySNMPCredentials table. If credentials are already present, it returns the existing credentials.
        /// </summary>
        /// <param name="version">The SNMP version.</param>
        /// <param name="communityString">The SNMP community string.</param>
        /// <returns></returns>
        public static DiscoverySNMPCredentialsEntry Insert(SnmpVersions version, string communityString)
        {
            if (version == SnmpVersions.SNMPv3)
                throw new ArgumentException("SNMP Version must be v1 or v2c.", "version");
            if (string.IsNullOrEmpty(communityString))
                communityString = string.Empty;

            log.DebugFormat("Inserting DiscoverySNMPCredentials. Version: {0}", version);

            // The plain lookup handles an existing pair without opening a locking transaction.
            var credentialsEntry = GetCredentials(version, communityString);
            if (credentialsEntry != null)
            {
                log.DebugFormat("Existing DiscoverySNMPCredentials found. Version: {0}", version);
                return credentialsEntry;
            }

            // UPDLOCK with SERIALIZABLE holds a range lock on the matching key until commit. Two
            // callers inserting the same pair at once therefore cannot both find it absent and add
            // duplicate rows.
            const string query =
                @"BEGIN TRANSACTION
IF NOT EXISTS(SELECT * from DiscoverySNMPCredentials with (updlock, serializable) WHERE [Version]=@Version and CommunityString COLLATE Latin1_General_CS_AS=@CommunityString)
BEGIN
  INSERT INTO DiscoverySNMPCredentials (Version, CommunityString) VALUES (@Version, @CommunityString)
  SELECT NewID = SCOPE_IDENTITY()
END
ELSE
BEGIN
  SELECT CredentialsId FROM DiscoverySNMPCredentials WHERE [Version]=@Version and CommunityString COLLATE Latin1_General_CS_AS=@CommunityString
END
COMMIT TRANSACTION";

            // Version is sent as a byte, the same type UpdateData reads back.
            var result = ExecuteScalar(query,
                                       new SqlParameter("@Version", (byte)version),
                                       new SqlParameter("@CommunityString", communityString));
            // SCOPE_IDENTITY comes back as a decimal and the existing-row branch as an int;
            // Convert.ToInt32 handles both.
            var credentialsid = Convert.ToInt32(result);

            return new DiscoverySNMPCredentialsEntry
                       {
                           CredentialsID = credentialsid,
                           Version = version,
                           CommunityString = communityString
                       };
        }

        /// <summary>
        /// Delete the referenced SNMP Credentials.
        /// </summary>
        /// <returns></returns>
        public bool Delete()
        {
            var result = ExecuteNonQuery("DELETE FROM DiscoverySNMPCredentials WHERE CredentialsID = @CredentialsID",
                                         new SqlParameter("@CredentialsID", CredentialsID));
            return result > 0;
        }

        protected override void UpdateData(System.Data.DataRow dbData)
        {
            if (dbData == null)
                throw new ArgumentNullException("dbData");

            CredentialsID = (int)dbData["CredentialsID"];
            // Turns the stored byte into the enum, so 2 becomes SNMPv2c. Enum.ToObject does not
            // check the value, so a byte outside 1 to 3 yields an unnamed SnmpVersions value.
            Version = (SnmpVersions)Enum.ToObject(typeof(SnmpVersions), (byte)dbData["Version"]);
            CommunityString = (string)dbData["CommunityString"];
        }
    }
}
