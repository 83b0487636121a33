/*
 * Abstract base for SNMP credentials that adds an ordering number and a match test to Credential;
 * subclasses override Version and supply Match.
 */
using System;
using System.Runtime.Serialization;

using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Core.Models.Credentials
{
    [Serializable]
    [DataContract(Name = "SnmpCredentials", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public abstract class SnmpCredentials : Credential, IOrderedCredential, ICredentialMatch
    {
        /// <summary>
        /// Returns SNMPVersion.None unless a subclass overrides it.
        /// </summary>
        public virtual SNMPVersion Version
        {
            get { return SNMPVersion.None; }
        }
        
        public int Order { get; set; }

        protected SnmpCredentials() : base()
        {
        }

        public abstract bool Match(Credential otherCredential);
        
    }
}
