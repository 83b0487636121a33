/*
 * Maps rows of the DiscoveryNodeCredentials table to objects and back; each row ties a node in a
 * discovery profile to an SNMP credentials record. Readers run ExecuteDataTable, fill each object
 * through UpdateData, and then load the linked DiscoverySNMPCredentialsEntry by its ID. Insert,
 * Update and Delete run ExecuteNonQuery and treat more than zero affected rows as success. The
 * private credentialsID mirrors the ID stored in the row, while SNMPCredentials holds the value
 * Update writes. Delete therefore still matches the stored row after SNMPCredentials is swapped
 * but not yet saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
namespace ValteMex.Orion.Core.Discovery.DataAccess
{
    public class DiscoveryNodeCredentialsEntry : BaseEntry
    {
        #region Public Instance Properties
        public int NodeID { get; private set; }
        public int ProfileID { get; private set; }
        public DiscoverySNMPCredentialsEntry SNMPCredentials { get; set; }
        #endregion

        #region Private Constructor
        /// <summary>
        /// Private, so instances come only from the static readers and Insert; zeros and null stand
        /// until UpdateData or an initializer fills them.
        /// </summary>
        private DiscoveryNodeCredentialsEntry()
        {
            this.NodeID = 0;
            this.ProfileID = 0;
            this.SNMPCredentials = null;
            this.credentialsID = 0;
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Set from a database row, on insert, and after a successful update. Delete uses this
        /// value, while Update uses SNMPCredentials.CredentialsID instead.
        /// </summary>
        private int credentialsID;
        #endregion Private Members

        #region Public Static Methods 
        /// <summary>
        /// Obsolete as a compile error, so any call to it fails to build. A null table gives null,
        /// and more than one matching row throws ResultCountException(1, n). The row's credentials
        /// ID then drives the SNMP credentials lookup.
        /// </summary>
        [Obsolete("This method belongs to old discovery process. Used in migration process.", true)]
        public static DiscoveryNodeCredentialsEntry GetCredentialsByNode(int nodeID, int profileID)
        {
            var table = ExecuteDataTable("SELECT NodeID, ProfileID, CredentialsID FROM DiscoveryNodeCredentials WHERE NodeID = @NodeID AND ProfileID = @ProfileID",
                                        new SqlParameter("@NodeID", nodeID),
                                        new SqlParameter("@ProfileID", profileID));
            if (table == null) return null;
            if (table.Rows.Count > 1) { throw new ResultCountException(1, table.Rows.Count); }

            DiscoveryNodeCredentialsEntry credentials = new DiscoveryNodeCredentialsEntry();
            credentials.UpdateData(table.Rows[0]);
            credentials.SNMPCredentials = DiscoverySNMPCredentialsEntry.GetCredentials(credentials.credentialsID);
            return credentials;
        }

        /// <summary>
        /// Obsolete as a compile error. Returns a map keyed by NodeID, empty rather than null when
        /// no rows come back, and runs one SNMP credentials query per row.
        /// </summary>
        [Obsolete("This method belongs to old discovery process. Used in migration process.", true)]
        public static Dictionary<int, DiscoveryNodeCredentialsEntry> GetCredentialsForAllNodesInProfile(int profileID)
        {
            var table = ExecuteDataTable("SELECT NodeID, ProfileID, CredentialsID FROM DiscoveryNodeCredentials WHERE ProfileID = @ProfileID",
                                        new SqlParameter("@ProfileID", profileID));

            var credentialsList = new Dictionary<int, DiscoveryNodeCredentialsEntry>();
            if ((table == null) || (table.Rows.Count == 0)) return credentialsList;

            foreach (DataRow row in table.Rows)
            {
                DiscoveryNodeCredentialsEntry entry = new DiscoveryNodeCredentialsEntry();
                entry.UpdateData(row);
                entry.SNMPCredentials = DiscoverySNMPCredentialsEntry.GetCredentials(entry.credentialsID);
                // Dictionary.Add throws ArgumentException if two rows share a NodeID.
                credentialsList.Add(entry.NodeID, entry);
            }

            return credentialsList;
        }

        /// <summary>
        /// Stores the credentials object's existing CredentialsID, so that record must already have
        /// its ID; a null object throws before any SQL runs.
        /// </summary>
        public static DiscoveryNodeCredentialsEntry Insert(int nodeID, int profileID, DiscoverySNMPCredentialsEntry snmpCredentials)
        {
            if (snmpCredentials == null) { throw new ArgumentNullException("snmpcredentials"); }

            var rows = ExecuteNonQuery("INSERT INTO DiscoveryNodeCredentials (NodeID, ProfileID, CredentialsID) VALUES (@NodeID, @ProfileID, @CredentialsID)",
                    new SqlParameter("@NodeID", nodeID),
                    new SqlParameter("@ProfileID", profileID),
                    new SqlParameter("@CredentialsID", snmpCredentials.CredentialsID));
            // Zero affected rows gives null instead of an object, so callers must check the
            // result.
            if (rows == 0) return null;

            // Built from the inputs rather than reread, with credentialsID set so that a later
            // Delete finds this row.
            return new DiscoveryNodeCredentialsEntry { NodeID = nodeID, ProfileID = profileID, SNMPCredentials = snmpCredentials, credentialsID = snmpCredentials.CredentialsID };
        }
        #endregion
    
        #region Public Methods
        /// <summary>
        /// Keyed on node and profile only; SNMPCredentials must not be null here.
        /// </summary>
        public bool Update()
        {
            var rows = ExecuteNonQuery("UPDATE DiscoveryNodeCredentials SET CredentialsID = @CredentialsID WHERE NodeID = @NodeID AND ProfileID = @ProfileID",
                new SqlParameter("@NodeID", this.NodeID),
                new SqlParameter("@ProfileID", this.ProfileID),
                new SqlParameter("@CredentialsID", this.SNMPCredentials.CredentialsID));
            // The tracked ID moves only on success, e.g. from 5 to 9, so Delete keeps matching the
            // row's actual value.
            if (rows > 0) this.credentialsID = this.SNMPCredentials.CredentialsID;
            return (rows > 0);
        }

        /// <summary>
        /// All three columns must match, so false comes back if the row's credentials ID differs
        /// from the tracked one.
        /// </summary>
        public bool Delete()
        {
            var rows = ExecuteNonQuery("DELETE FROM DiscoveryNodeCredentials WHERE NodeID = @NodeID AND ProfileID = @ProfileID AND CredentialsID = @CredentialsID",
                new SqlParameter("@CredentialsID", this.credentialsID),
                new SqlParameter("@NodeID", this.NodeID),
                new SqlParameter("@ProfileID", this.ProfileID));
            return (rows > 0);
        }
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// Direct int casts throw InvalidCastException on NULL columns; SNMPCredentials is left for
        /// the caller to load.
        /// </summary>
        protected override void UpdateData(DataRow dbData)
        {
            if (dbData == null) { throw new ArgumentNullException("dbData"); }

            this.NodeID = (int)dbData["NodeID"];
            this.ProfileID = (int)dbData["ProfileID"];
            this.credentialsID = (int)dbData["CredentialsID"];
        }
        #endregion
    }
}
