/*
 * CLI login credential that adds password, protocol, port, enable level and enable password to
 * CredentialBase. Each setter raises the base IsRescanRequired flag when its value changes, while
 * [Auditable] and [NonDisplayAudit] decide which properties the base audit row includes and which
 * of those it hashes.
 */
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.Credentials
{
    [DataContract(Name="CLICredential", Namespace=ProtoNamespaces.CredentialsNamespace)]
    public class CLICredential : CredentialBase
    {
		public const int NO_ENABLE_LOGIN = -2;
		public const int ENABLE_LOGIN = -1;
		public const int ENABLE_LEVELS_OFFSET = 0;
        
        [Auditable][NonDisplayAudit]
        public string Password
        {
            get {return password;}
            // The flag is only ever raised here; no setter clears it, so restoring the old value
            // still leaves a rescan pending.
            set { IsRescanRequired |= value != password; password = value; }
        }
        /// <summary>
        /// Serialization writes and reads this field directly, so loading a credential does not run
        /// the setter or raise the flag.
        /// </summary>
        [DataMember(Name ="Password")] internal string password;

        [Auditable]
        public CLIProtocolType Protocol
        {
            get{ return protocol; }
            set
            {
                IsRescanRequired |= value != protocol;
                protocol = value;
            }
        }
        [DataMember(Name ="Protocol")] internal CLIProtocolType protocol;

        [Auditable]
        public int Port
        {
            get{ return port; }
            set
            {
                IsRescanRequired |= value != port;
                port = value;
            }
        }
        [DataMember(Name ="Port")] internal int port;
        
        [Auditable]
        public int EnableLevel
        {
            get{ return enableLevel; }
            set
            {
                IsRescanRequired |= value != enableLevel;
                enableLevel = value;
            }
        }
        [DataMember(Name ="EnableLevel")] internal int enableLevel;

        /// <summary>
        /// Like Password this field is marked [NonDisplayAudit], so audit rows hold this value's hash
        /// instead of the password.
        /// </summary>
        [Auditable][NonDisplayAudit]
        public string EnablePassword
        {
            get {return enablePassword;}
            set { IsRescanRequired |= value != enablePassword; enablePassword = value; }
        }
        [DataMember(Name ="EnablePassword")] internal string enablePassword;

        public CLICredential() : base() { }
    }
}
