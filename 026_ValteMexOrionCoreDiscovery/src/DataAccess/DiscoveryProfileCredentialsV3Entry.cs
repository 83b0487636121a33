/*
 * Maps rows of DiscoveryProfileCredentialsV3 to objects, following the same pattern as
 * DiscoveryProfileCredentialsEntry but linked to DiscoverySNMPCredentialsV3Entry records.
 * GetCredentialsByProfile reads a profile's rows by ascending OrderID and loads the linked
 * credentials for each row by ID. Insert, Update and Delete run ExecuteNonQuery and succeed when a
 * row is affected. CredentialsID tracks the ID in the stored row and, together with ProfileID,
 * serves as the row's key. SNMPv3Credentials holds the ID that Update writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
    public class DiscoveryProfileCredentialsV3Entry : BaseEntry
    {
        #region Private Constants
        private const bool SelectedDefault = false;
        #endregion Private Constants

        #region Public Properties/Attributes     
        
        public int ProfileID { get; private set; }
        public int CredentialsID { get; private set; }
        /// <summary>
        /// Wheather a profile is to be used at start of the discovery process or not.
        /// </summary>
        public bool Selected { get; set; }
        public int OrderID { get; set; }
        public DiscoverySNMPCredentialsV3Entry SNMPv3Credentials { get; set; }
        #endregion Public Properties

        #region Private Constructor
        /// <summary>
        /// Private, so objects come only from the reader and Insert; Selected and OrderID start at
        /// false and 0.
        /// </summary>
        private DiscoveryProfileCredentialsV3Entry()
        {
            this.ProfileID = 0;
            this.SNMPv3Credentials = null;
            this.CredentialsID = 0;
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// Obsolete as a warning only. No table gives an empty list rather than null, and each row
        /// costs one extra credentials query.
        /// </summary>
        [Obsolete("This method belongs to old discovery process.", false)]
        public static ICollection<DiscoveryProfileCredentialsV3Entry> GetCredentialsByProfile(int profileID)
        {
            var table = ExecuteDataTable("SELECT OrderID, ProfileID, CredentialsID, Selected FROM DiscoveryProfileCredentialsV3 WHERE ProfileID = @ProfileID ORDER BY OrderID ASC",
                                    new SqlParameter("@ProfileID", profileID));
            if (table == null) return new List<DiscoveryProfileCredentialsV3Entry>();

            ICollection<DiscoveryProfileCredentialsV3Entry> credentialsEntries = new List<DiscoveryProfileCredentialsV3Entry>();
            foreach (DataRow row in table.Rows)
            {
                DiscoveryProfileCredentialsV3Entry entry = new DiscoveryProfileCredentialsV3Entry();
                entry.UpdateData(row);
                entry.SNMPv3Credentials = DiscoverySNMPCredentialsV3Entry.GetCredentials(entry.CredentialsID);
                credentialsEntries.Add(entry);
            }
            return credentialsEntries;
        }

        /// <summary>
        /// Not marked obsolete. A null credentials object throws before any SQL runs, the row
        /// stores that object's existing ID, and zero affected rows returns null.
        /// </summary>
        public static DiscoveryProfileCredentialsV3Entry Insert(int profileID, DiscoverySNMPCredentialsV3Entry snmpCredentials, bool selected, int orderID)
        {
            if (snmpCredentials == null) { throw new ArgumentNullException("snmpcredentials"); }

            var rows = ExecuteNonQuery("INSERT INTO DiscoveryProfileCredentialsV3 (OrderID, ProfileID, CredentialsID, Selected) VALUES (@OrderID, @ProfileID, @CredentialsID, @Selected)",
                    new SqlParameter("@OrderID", orderID),
                    new SqlParameter("@ProfileID", profileID),
                    new SqlParameter("@Selected", selected),
                    new SqlParameter("@CredentialsID", snmpCredentials.CredentialsID));
            if (rows == 0) return null;

            // The returned object mirrors the stored row, so its CredentialsID is the key that
            // Update and Delete will use.
            return new DiscoveryProfileCredentialsV3Entry { ProfileID = profileID, SNMPv3Credentials = snmpCredentials, CredentialsID = snmpCredentials.CredentialsID, Selected = selected, OrderID = orderID };
        }

        /// <summary>
        /// Same insert with Selected false.
        /// </summary>
        public static DiscoveryProfileCredentialsV3Entry Insert(int profileID, DiscoverySNMPCredentialsV3Entry snmpCredentials, int orderID)
        {
            return DiscoveryProfileCredentialsV3Entry.Insert(profileID, snmpCredentials, false, orderID);
        }
        #endregion Public Static Methods

        #region Public Methods
        public bool Update()
        {
            var rows = ExecuteNonQuery("UPDATE DiscoveryProfileCredentialsV3 SET CredentialsID = @CredentialsID, Selected = @Selected, OrderID = @OrderID WHERE ProfileID = @ProfileID AND CredentialsID = @OldCredentialsID",
                new SqlParameter("@OrderID", this.OrderID),
                new SqlParameter("@ProfileID", this.ProfileID),
                new SqlParameter("@Selected", this.Selected),
                new SqlParameter("@CredentialsID", this.SNMPv3Credentials.CredentialsID),
                new SqlParameter("@OldCredentialsID", this.CredentialsID));
            // E.g. stored 4, new 7: after a successful update CredentialsID is 7, so Delete finds
            // the changed row; on failure it stays 4.
            if (rows > 0) this.CredentialsID = this.SNMPv3Credentials.CredentialsID;
            return (rows > 0);
        }

        /// <summary>
        /// Deletes all rows for the profile with the stored credentials ID; returns true if at
        /// least one was removed.
        /// </summary>
        public bool Delete()
        {
            var rows = ExecuteNonQuery("DELETE FROM DiscoveryProfileCredentialsV3 WHERE ProfileID = @ProfileID AND CredentialsID = @CredentialsID",
                new SqlParameter("@ProfileID", this.ProfileID),
                new SqlParameter("@CredentialsID", this.CredentialsID));
            return (rows > 0);
        }
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// NULL columns make these casts throw InvalidCastException; the linked credentials are
        /// loaded by the caller.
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
