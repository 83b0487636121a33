using System;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
    /// <summary>
    /// Contains common fields for SNMP Credential in Discovery.
    /// </summary>
    public abstract class BaseSNMPCredentials : BaseEntry
    {
        /// <summary>
        /// SNMP Version values as used by Discovery.
        /// </summary>
        public enum SnmpVersions
        {
            /// <summary>
            /// Values are stored as a byte in the Version column and read back by number, so they
            /// must stay fixed.
            /// </summary>
            SNMPv1 = 1,
            SNMPv2c = 2,
            SNMPv3 = 3
        };

        /// <summary>
        /// The id of the record referenced in SNMPCredentials or DiscoverySNMPCredentials.
        /// </summary>
        public int CredentialsID { get; protected set; }

        /// <summary>
        /// The version of SNMP as stored in the database.
        /// </summary>
        public SnmpVersions Version { get; protected set; }


        public BaseSNMPCredentials()
        {
            // Stays zero until a subclass sets it from the database.
            CredentialsID = 0;
            Version = SnmpVersions.SNMPv1;
        }
    }
}
