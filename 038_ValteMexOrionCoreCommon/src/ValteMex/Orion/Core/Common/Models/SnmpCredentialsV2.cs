/*
 * Carries a node's SNMP credential as a JobEngine CredentialBase. It holds the v1/v2c community
 * string and the v3 user, context, auth and privacy settings. CredentialType identifies the kind
 * by a fixed string, and ToXmlString serializes the whole object through the generic
 * SerializationHelper.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.JobEngine.Serialization;
using ValteMex.JobEngine.Security;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// The SNMP credential of a node as a JobEngine credential: the community for v1/v2c, user, keys and
    /// context for v3.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class SnmpCredentialsV2 : CredentialBase
    {
        /// <summary>
        /// CredentialType returns this constant, so every instance reports the same type
        /// identifier.
        /// </summary>
        public const string SnmpCredentialType = "http://schemas.valtemex.com/2008/Orion#snmpCredentialsV2";

        public SnmpCredentialsV2()
        {
        }

        /// <summary>
        /// A copy of the given credential (e.g. a node's read-only credential handed to a job).
        /// </summary>
        public SnmpCredentialsV2(SnmpCredentialsV2 credentials)
        {
            // Only these nine SNMP properties are copied; this constructor sets none of
            // CredentialBase's own state. A null argument throws NullReferenceException here.
            // Strings are shared, but since strings are immutable, later assignments on either
            // object do not affect the other.
            CommunityString = credentials.CommunityString;
            SNMPv3UserName = credentials.SNMPv3UserName;
            SnmpV3Context = credentials.SnmpV3Context;
            SNMPv3AuthType = credentials.SNMPv3AuthType;
            SNMPv3AuthPassword = credentials.SNMPv3AuthPassword;
            SNMPV3AuthKeyIsPwd = credentials.SNMPV3AuthKeyIsPwd;
            SNMPv3PrivacyType = credentials.SNMPv3PrivacyType;
            SNMPv3PrivacyPassword = credentials.SNMPv3PrivacyPassword;
            SNMPV3PrivKeyIsPwd = credentials.SNMPV3PrivKeyIsPwd;
        }

        [DataMember] public string CommunityString { get; set; }
        [DataMember] public string SNMPv3UserName { get; set; }
        [DataMember] public string SnmpV3Context { get; set; }
        [DataMember] public SNMPv3AuthType SNMPv3AuthType { get; set; }
        [DataMember] public string SNMPv3AuthPassword { get; set; }
        /// <summary>
        /// When true, the auth password is used as the key itself; the privacy flag below works the
        /// same way for the privacy password.
        /// </summary>
        [DataMember] public bool SNMPV3AuthKeyIsPwd { get; set; }
        [DataMember] public SNMPv3PrivacyType SNMPv3PrivacyType { get; set; }
        [DataMember] public string SNMPv3PrivacyPassword { get; set; }
        [DataMember] public bool SNMPV3PrivKeyIsPwd { get; set; }

        public override string CredentialType
        {
            get { return SnmpCredentialType; }
        }

        public override string ToXmlString()
        {
            // SerializationHelper is closed over SnmpCredentialsV2, so every DataMember declared
            // here is written to the XML.
            return SerializationHelper<SnmpCredentialsV2>.ToXmlString(this);
        }
    }
}
