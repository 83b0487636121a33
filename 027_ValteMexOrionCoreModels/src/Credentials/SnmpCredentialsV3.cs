/*
 * SNMP v3 credential holding user, context, authentication and privacy settings. The constructor
 * fills every field with empty or None values. AuthenticationLevel derives the security level from
 * the two type fields. Match treats two credentials as equal only when all nine stored fields
 * agree.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Core.Models.Credentials
{
    [Serializable]
    [DataContract(Name = "SnmpCredentialsV3", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class SnmpCredentialsV3 : SnmpCredentials
    {
        private SnmpAuthenticationLevel authenticationLevel;
        #region Public properties
        /// <summary>
        /// Builds a new instance on each read, so changing the returned object never affects later
        /// reads.
        /// </summary>
        public static SnmpCredentialsV3 Empty
        {
            get { return new SnmpCredentialsV3(); }
        }
        
        [DataMember]
        [CredentialProperty()]
        public string UserName { get; set; }

        [DataMember]
        [CredentialProperty()]
        public string Context { get; set; }

        [DataMember]
        [CredentialProperty()]
        public SNMPv3PrivacyType PrivacyType { get; set; }

        [CredentialProperty()]
        [DataMember]
        public SNMPv3AuthType AuthenticationType { get; set; }

        [DataMember]
        [CredentialProperty()]
        public String PrivacyPassword { get; set; }

        [DataMember]
        [CredentialProperty()]
        public String AuthenticationPassword { get; set; }

        [DataMember]
        [CredentialProperty()]
        public bool PrivacyKeyIsPassword { get; set; }

        [DataMember]
        [CredentialProperty()]
        public bool AuthenticationKeyIsPassword { get; set; }

        public override SNMPVersion Version
        {
            get { return SNMPVersion.SNMP3; }
        }        

        /// <summary>
        /// Maps the pair of types to a level: no authentication and no privacy gives NoAuthNoPriv,
        /// authentication without privacy gives AuthNoPriv, and authentication with privacy gives
        /// AuthPriv. The result is also stored in the backing field before it is returned.
        /// </summary>
        public SnmpAuthenticationLevel AuthenticationLevel
        {
            get
            {
                //Figure out the SNMP3 Security Level
                if (AuthenticationType == SNMPv3AuthType.None)
                {
                    if (PrivacyType == SNMPv3PrivacyType.None)
                    {
                        authenticationLevel = SnmpAuthenticationLevel.NoAuthNoPriv;
                    }
                }
                else
                {
                    if (PrivacyType == SNMPv3PrivacyType.None)
                    {
                        authenticationLevel = SnmpAuthenticationLevel.AuthNoPriv;
                    }
                    else
                    {
                        authenticationLevel = SnmpAuthenticationLevel.AuthPriv;
                    }
                }
                return authenticationLevel;
            }
        }

        #endregion

        #region Constructors

        public SnmpCredentialsV3() : base()
        {
            // Name is inherited from Credential and is reset here, so a fresh instance compares
            // Name in Match as an empty string.
            Name = string.Empty;
            UserName = string.Empty;
            Context = string.Empty;
            // With both types None, a new instance reports NoAuthNoPriv.
            PrivacyType = SNMPv3PrivacyType.None;
            AuthenticationType = SNMPv3AuthType.None;
            AuthenticationPassword = string.Empty;
            PrivacyPassword = string.Empty;
            PrivacyKeyIsPassword = false;
            AuthenticationKeyIsPassword = false;
        }

        #endregion Constructors

        /// <summary>
        /// Unlike the v2 match, this compares Name as well. Strings are compared ordinally and
        /// case-sensitively, so two credentials whose passwords differ only in letter case do not
        /// match, and neither null nor a v2 credential ever matches.
        /// </summary>
        public override bool Match(Credential otherCredential)
        {
            if (otherCredential == null)
                return false;

            // The as-cast yields null for other credential types, and the next check turns that
            // into false.
            var other = otherCredential as SnmpCredentialsV3;
            if (other == null)
                return false;

            return string.Equals(Name, other.Name)
                   && string.Equals(UserName, other.UserName)
                   && string.Equals(Context, other.Context)
                   && PrivacyType == other.PrivacyType
                   && AuthenticationType == other.AuthenticationType
                   && string.Equals(AuthenticationPassword, other.AuthenticationPassword)
                   && string.Equals(PrivacyPassword, other.PrivacyPassword)
                   && PrivacyKeyIsPassword == other.PrivacyKeyIsPassword
                   && AuthenticationKeyIsPassword == other.AuthenticationKeyIsPassword;
        }
    }
}
