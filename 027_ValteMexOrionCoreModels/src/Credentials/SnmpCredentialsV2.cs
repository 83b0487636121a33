/*
 * SNMP v2c credential whose only data is a community string, and which is matched against another
 * credential by that string alone.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Core.Models.Credentials
{
    [Serializable]
    [DataContract(Name = "SnmpCredentialsV2", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class SnmpCredentialsV2 : SnmpCredentials
    {
        [DataMember]
        [CredentialProperty()]
        public String Community { get; set; }

        public override SNMPVersion Version
        {
            get { return SNMPVersion.SNMP2c; }
        }
        
        public SnmpCredentialsV2() : base()
        {
            // Starts as an empty string rather than null.
            Community = String.Empty;
        }

        /// <summary>
        /// Returns false for null or for any object that is not an SnmpCredentialsV2. Otherwise it
        /// compares Community ordinally and case-sensitively and ignores Name, so "public" and
        /// "Public" do not match.
        /// </summary>
        public override bool Match(Credential otherCredential)
        {
            if (otherCredential == null)
                return false;

            if (!(otherCredential is SnmpCredentialsV2))
                return false;

            return String.Equals(Community, ((SnmpCredentialsV2)otherCredential).Community);
        }
    }
}
