/*
 * Represents one link between a discovery profile and a VMware credential, backed by the
 * DiscoveryProfileVMwareCredentials table. The static read, delete and insert methods are marked
 * Obsolete with error set to true, so any code that calls them fails to compile. UpdateData fills
 * an instance from a row and then resolves the credential ID. For VIM version 1.0 it uses
 * VMwareDAL; for any other or missing version it uses GetVMwareCredential, which goes through
 * CredentialManager.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
    public class DiscoveryProfileVMwareCredentialsEntry : BaseEntry
    {
        private static readonly Log log = new Log();

        public int ProfileID { get; private set; }
        public VMCredential VMwareCredential { get; private set; }

        /// <summary>
        /// Private, so instances come only from this class's own factory methods.
        /// </summary>
        private DiscoveryProfileVMwareCredentialsEntry()
        {
            ProfileID = 0;
            VMwareCredential = null;
        }

        [Obsolete("This method belongs to old discovery process. Don't use this method unless it's a migration of old discovery.", true)]
        public static ICollection<DiscoveryProfileVMwareCredentialsEntry> GetVMwareCredentialsByProfile(int profileID)
        {
            // Rows are read in ascending [Order], so the returned entries keep their stored order.
            DataTable table = ExecuteDataTable(
                "SELECT ProfileID, VMwareCredentialID FROM DiscoveryProfileVMwareCredentials WHERE ProfileID = @ProfileID ORDER BY [Order] ASC",
                new SqlParameter("@ProfileID", profileID));

            ICollection<DiscoveryProfileVMwareCredentialsEntry> retval = new List<DiscoveryProfileVMwareCredentialsEntry>();

            // When VMware polling is unavailable, an empty collection is returned even if rows
            // exist.
            if (!VimHelper.VMwarePollingAvailable)
            {
                log.Debug("Skipping loading of VMware Credentials as VIM is not installed");
                return retval;
            }

            if (table == null)
                return retval;

            foreach (DataRow row in table.Rows)
            {
                DiscoveryProfileVMwareCredentialsEntry credentialsEntry = new DiscoveryProfileVMwareCredentialsEntry();
                credentialsEntry.UpdateData(row);

                // Entries whose credential resolved to null are left out of the result.
                if (credentialsEntry.VMwareCredential != null)
                    retval.Add(credentialsEntry);
            }

            return retval;
        }

        [Obsolete("This method belongs to old discovery process. Use implementation of IDiscoveryDAL", true)]
        public static bool DeleteVMwareCredentialsByProfile(int profileID)
        {
            int rows = ExecuteNonQuery("DELETE FROM DiscoveryProfileVMwareCredentials WHERE ProfileID = @ProfileID",
                                       new SqlParameter("@ProfileID", profileID));

            // True when at least one row was deleted; a profile with no links gives false.
            return rows > 0;
        }

        [Obsolete("This method belongs to old discovery process. Use implementation of IDiscoveryDAL", true)]
        public static DiscoveryProfileVMwareCredentialsEntry Insert(int profileID, int order, VMCredential credential)
        {
            // A null credential returns null without touching the database.
            if (credential == null)
                return null;

            int rows = ExecuteNonQuery(
                "INSERT INTO DiscoveryProfileVMwareCredentials ([ProfileID], [Order], [VMwareCredentialID]) VALUES (@ProfileID, @Order, @VMwareCredentialID)",
                new SqlParameter("@ProfileID", profileID),
                new SqlParameter("@Order", order),
                new SqlParameter("@VMwareCredentialID", credential.VMCredentialID));

            // Zero affected rows is reported as null rather than as an exception.
            if (rows == 0) return null;

            return new DiscoveryProfileVMwareCredentialsEntry { ProfileID = profileID, VMwareCredential = credential };
        }

        protected override void UpdateData(DataRow dbData)
        {
            if (dbData == null)
                throw new ArgumentNullException("dbData");

            this.ProfileID = (int) dbData["ProfileID"];
            // The credential ID column is read as a long before being handed to either lookup.
            long credentialID = (long) dbData["VMwareCredentialID"];

            //This preserves backwards compability with the old VMwareDAL GetVMwareCredential, which works with VIM 1.0.0
            Version vimVersion = ModulesCollector.GetModuleVersion("VIM");
            // Only major 1, minor 0 takes the VMwareDAL path. A null version, meaning the module
            // was not found, takes the other branch.
            bool vim10 = (vimVersion != null && vimVersion.Major == 1 && vimVersion.Minor == 0);
            if (vim10)
            {
                this.VMwareCredential = VMwareDAL.GetVMwareCredential(credentialID);
            }
            else
            {
                this.VMwareCredential = DiscoveryProfileVMwareCredentialsEntry.GetVMwareCredential(credentialID);
            }
        }

        public static VMCredential GetVMwareCredential(long credentialID)
        {
            int typedCredID;
            // The long is converted through its string form, so IDs outside int range, such as
            // 3000000000, fail TryParse and throw ArgumentOutOfRangeException.
            if (!int.TryParse(credentialID.ToString(), out typedCredID))
                throw new ArgumentOutOfRangeException("credentialID", "Argument cannot be converted to int.");

            CredentialManager manager = new CredentialManager();
            UsernamePasswordCredential credential = manager.GetCredential<UsernamePasswordCredential>("VIM", typedCredID);

            // Copies the shared credential's ID, description, username and password into a new
            // VMCredential. ID.Value requires the credential to have an ID.
            VMCredential retval = new VMCredential()
            {
                VMCredentialID = credential.ID.Value,
                Description = credential.Description,
                Username = credential.Username,
                Password = credential.Password
            };

            return retval;
        }
    }
}
