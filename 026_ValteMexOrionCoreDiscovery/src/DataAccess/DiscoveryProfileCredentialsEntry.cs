/*
 * Maps rows of DiscoveryProfileCredentials to objects: an ordered list of SNMP credentials for
 * each discovery profile, with a Selected flag per entry. GetCredentialsByProfile reads rows by
 * ascending OrderID, fills each through UpdateData and loads its DiscoverySNMPCredentialsEntry by
 * ID. Insert, Update and Delete run ExecuteNonQuery and count affected rows. CredentialsID is the
 * ID currently stored in the row and, together with ProfileID, locates it. SNMPCredentials holds
 * the ID that Update will write.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
    public class DiscoveryProfileCredentialsEntry : BaseEntry
    {
        #region Private Constants
        private const bool SelectedDefault = false;
        #endregion Private Constants

        #region Public Properties/Attributes     
        
        public int ProfileID { get; private set; }
        public int CredentialsID { get; private set; }
        public DiscoverySNMPCredentialsEntry SNMPCredentials { get; set; }
        /// <summary>
        /// Wheather a profile is to be used at start of the discovery process or not.
        /// </summary>
        public bool Selected { get; set; }
        public int OrderID { get; set; }
        #endregion Public Properties

        #region Private Constructor
        /// <summary>
        /// Selected and OrderID stay at false and 0 until UpdateData or an object initializer sets
        /// them.
        /// </summary>
        private DiscoveryProfileCredentialsEntry()
        {
            this.ProfileID = 0;
            this.SNMPCredentials = null;
            this.CredentialsID = 0;
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// Obsolete as a warning only, so it can still be called. Gives an empty list, never null,
        /// when no table comes back; rows with OrderID 3, 1, 2 come out as 1, 2, 3.
        /// </summary>
        [Obsolete("This method belongs to old discovery process. Used in migration process.", false)]
        public static ICollection<DiscoveryProfileCredentialsEntry> GetCredentialsByProfile(int profileID)
        {
            var table = ExecuteDataTable("SELECT OrderID, ProfileID, CredentialsID, Selected FROM DiscoveryProfileCredentials WHERE ProfileID = @ProfileID ORDER BY OrderID ASC",
                                    new SqlParameter("@ProfileID", profileID));
            if (table == null) return new List<DiscoveryProfileCredentialsEntry>();

            ICollection<DiscoveryProfileCredentialsEntry> credentialsEntries = new List<DiscoveryProfileCredentialsEntry>();
            foreach (DataRow row in table.Rows)
            {
                DiscoveryProfileCredentialsEntry entry = new DiscoveryProfileCredentialsEntry();
                entry.UpdateData(row);
                entry.SNMPCredentials = DiscoverySNMPCredentialsEntry.GetCredentials(entry.CredentialsID);
                credentialsEntries.Add(entry);
            }
            return credentialsEntries;
        }

        /// <summary>
        /// Obsolete as a compile error. A null credentials object throws before any SQL runs, and
        /// zero affected rows returns null.
        /// </summary>
        [Obsolete("This method belongs to old discovery process.", true)]
        public static DiscoveryProfileCredentialsEntry Insert(int profileID, DiscoverySNMPCredentialsEntry snmpCredentials, bool selected, int orderID)
        {
            if (snmpCredentials == null) { throw new ArgumentNullException("snmpcredentials"); }

            var rows = ExecuteNonQuery("INSERT INTO DiscoveryProfileCredentials (OrderID, ProfileID, CredentialsID, Selected) VALUES (@OrderID, @ProfileID, @CredentialsID, @Selected)",
                    new SqlParameter("@OrderID", orderID),
                    new SqlParameter("@ProfileID", profileID),
                    new SqlParameter("@Selected", selected),
                    new SqlParameter("@CredentialsID", snmpCredentials.CredentialsID));
            if (rows == 0) return null;

            // CredentialsID is set to the value just stored, so Update and Delete can locate this
            // row without rereading it.
            return new DiscoveryProfileCredentialsEntry { ProfileID = profileID, SNMPCredentials = snmpCredentials, CredentialsID = snmpCredentials.CredentialsID, Selected = selected, OrderID = orderID };
        }

        /// <summary>
        /// Passes Selected as false.
        /// </summary>
        [Obsolete("This method belongs to old discovery process.", true)]
        public static DiscoveryProfileCredentialsEntry Insert(int profileID, DiscoverySNMPCredentialsEntry snmpCredentials, int orderID)
        {
            return DiscoveryProfileCredentialsEntry.Insert(profileID, snmpCredentials, false, orderID);
        }
        #endregion Public Static Methods

        #region Public Methods
        /// <summary>
        /// Finds the row by the stored CredentialsID, then writes SNMPCredentials' ID, Selected and
        /// OrderID; SNMPCredentials must not be null. With stored ID 5 and new ID 9, row (profile,
        /// 5) becomes (profile, 9).
        /// </summary>
        public bool Update()
        {
            var rows = ExecuteNonQuery("UPDATE DiscoveryProfileCredentials SET CredentialsID = @CredentialsID, Selected = @Selected, OrderID = @OrderID WHERE ProfileID = @ProfileID AND CredentialsID = @OldCredentialsID",
                new SqlParameter("@OldCredentialsID", this.CredentialsID),
                new SqlParameter("@OrderID", this.OrderID),
                new SqlParameter("@ProfileID", this.ProfileID),
                new SqlParameter("@CredentialsID", this.SNMPCredentials.CredentialsID),
                new SqlParameter("@Selected", this.Selected));
            // Syncing only on success means later calls look for 9, or still look for 5 after a
            // failure.
            if (rows > 0) this.CredentialsID = this.SNMPCredentials.CredentialsID;
            return (rows > 0);
        }

        /// <summary>
        /// Removes every row of the profile with the stored credentials ID and reports whether any
        /// row was removed.
        /// </summary>
        public bool Delete()
        {
            var rows = ExecuteNonQuery("DELETE FROM DiscoveryProfileCredentials WHERE ProfileID = @ProfileID AND CredentialsID = @CredentialsID",
                new SqlParameter("@CredentialsID", this.CredentialsID),
                new SqlParameter("@ProfileID", this.ProfileID));
            return (rows > 0);
        }
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// Direct casts throw InvalidCastException on NULL columns; SNMPCredentials is loaded by
        /// the caller.
        /// </summary>
        protected override void UpdateData(DataRow dbData)
        {
            if (dbData == null) { throw new ArgumentNullException("dbData"); }

            this.OrderID = (int)dbData["OrderID"];
            this.ProfileID = (int)dbData["ProfileID"];
            this.CredentialsID = (int)dbData["CredentialsID"];
            this.Selected = (bool)dbData["Selected"];
        }
        #endregion
    }
}
