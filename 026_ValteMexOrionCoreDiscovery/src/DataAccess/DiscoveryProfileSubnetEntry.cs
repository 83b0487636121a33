/*
 * Maps rows of DiscoveryProfileSubnets to read-only objects; each row holds a profile's subnet as
 * address and mask strings, plus a Selected flag. Readers run ExecuteDataTable and copy each row
 * in UpdateData, while Insert and Delete run ExecuteNonQuery and count affected rows. No IP
 * parsing or normalisation happens here: address and mask are stored and compared as plain
 * strings. Deletion identifies a row by profile, address and mask.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
    public class DiscoveryProfileSubnetEntry : BaseEntry
    {
        #region Public Properties/Attributes
        public int ProfileID { get; private set; }
        public string SubnetAddress { get; private set; }
        public string SubnetMask { get; private set; }
        public bool Selected { get; private set; }
        #endregion Public Properties

        #region Private Constructor
        /// <summary>
        /// Address and mask start as the text form of IPAddress.None, and Selected starts as false,
        /// until UpdateData or an initializer replaces them.
        /// </summary>
        private DiscoveryProfileSubnetEntry()
        {
            this.ProfileID = 0;
            this.SubnetAddress = IPAddress.None.ToString();
            this.SubnetMask = IPAddress.None.ToString();
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// Obsolete as a compile error. A null or empty address or mask throws
        /// ArgumentNullException before the query runs. The lookup matches all four columns,
        /// including Selected, so a subnet stored with the other Selected value is not matched.
        /// More than one matching row throws ResultCountException(1, n).
        /// </summary>
        [Obsolete("This method belongs to old discovery process.", true)]
        public static DiscoveryProfileSubnetEntry GetSubnet(int profileID, string subnetAddress, string subnetMask, bool selected)
        {
            if (string.IsNullOrEmpty(subnetAddress)) { throw new ArgumentNullException("subnetAddress"); }
            if (string.IsNullOrEmpty(subnetMask)) { throw new ArgumentNullException("subnetMask"); }

            // The CRLF only splits the statement text; SQL treats it as whitespace.
            var table = ExecuteDataTable("SELECT ProfileID, SubnetAddress, SubnetMask, Selected FROM DiscoveryProfileSubnets\r\n"
                                        + "WHERE ProfileID = @ProfileID AND SubnetAddress = @SubnetAddress AND SubnetMask = @SubnetMask AND Selected = @Selected",
                                        new SqlParameter("@ProfileID", profileID),
                                        new SqlParameter("@SubnetAddress", subnetAddress),
                                        new SqlParameter("@SubnetMask", subnetMask),
                                        new SqlParameter("@Selected", selected));
            if (table == null) return null;
            if (table.Rows.Count > 1) { throw new ResultCountException(1, table.Rows.Count); }

            DiscoveryProfileSubnetEntry subnet = new DiscoveryProfileSubnetEntry();
            subnet.UpdateData(table.Rows[0]);
            return subnet;
        }

        /// <summary>
        /// Obsolete as a warning only. Returns every subnet of the profile, or an empty list when
        /// no table comes back.
        /// </summary>
        [Obsolete("This method belongs to old discovery process. Used in migration process.", false)]
        public static ICollection<DiscoveryProfileSubnetEntry> GetSubnetsByProfile(int profileID)
        {
            var table = ExecuteDataTable("SELECT ProfileID, SubnetAddress, SubnetMask, Selected FROM DiscoveryProfileSubnets WHERE ProfileID = @ProfileID",
                                        new SqlParameter("@ProfileID", profileID));

            ICollection<DiscoveryProfileSubnetEntry> entries = new List<DiscoveryProfileSubnetEntry>();
            if (table == null) return entries;

            foreach (DataRow row in table.Rows)
            {
                DiscoveryProfileSubnetEntry entry = new DiscoveryProfileSubnetEntry();
                entry.UpdateData(row);
                entries.Add(entry);
            }
            return entries;
        }

        /// <summary>
        /// No argument checks: address and mask go to the database as given, and zero affected rows
        /// gives null.
        /// </summary>
        public static DiscoveryProfileSubnetEntry Insert(int profileID, string subnetAddress, string subnetMask, bool selected)
        {
            var rows = ExecuteNonQuery("INSERT INTO DiscoveryProfileSubnets (ProfileID, SubnetAddress, SubnetMask, Selected) VALUES (@ProfileID, @SubnetAddress, @SubnetMask, @Selected)",
                                    new SqlParameter("@ProfileID", profileID),
                                    new SqlParameter("@SubnetAddress", subnetAddress),
                                    new SqlParameter("@SubnetMask", subnetMask),
                                    new SqlParameter("@Selected", selected));
            if (rows == 0) return null;

            return new DiscoveryProfileSubnetEntry { ProfileID = profileID, SubnetAddress = subnetAddress, SubnetMask = subnetMask };
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Matches on profile, address and mask but not on Selected, so it removes the subnet
        /// whichever flag it has, along with any other row sharing those three values.
        /// </summary>
        public bool Delete()
        {
            var rows = ExecuteNonQuery("DELETE FROM DiscoveryProfileSubnets WHERE ProfileID = @ProfileID AND SubnetAddress = @SubnetAddress AND SubnetMask = @SubnetMask",
                    new SqlParameter("@ProfileID", this.ProfileID),
                    new SqlParameter("@SubnetAddress", this.SubnetAddress),
                    new SqlParameter("@SubnetMask", this.SubnetMask));
            return (rows > 0);
        }
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// Direct casts mean a NULL SubnetAddress, SubnetMask or Selected column throws
        /// InvalidCastException.
        /// </summary>
        protected override void UpdateData(DataRow dbData)
        {
            if (dbData == null) { throw new ArgumentNullException("dbData"); }

            this.ProfileID = (int)dbData["ProfileID"];
            this.SubnetAddress = (string)dbData["SubnetAddress"];
            this.SubnetMask = (string)dbData["SubnetMask"];
            this.Selected = (bool)dbData["Selected"];
        }
        #endregion
    }
}
