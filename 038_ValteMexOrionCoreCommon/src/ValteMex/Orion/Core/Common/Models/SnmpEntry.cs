/*
 * Carries one SNMP credential as a WCF data contract and has no logic of its own. Every property
 * is a DataMember under the shared Orion namespace. The v1/v2c fields and the v3 fields sit side
 * by side, and nothing here checks that the filled set matches Version, so readers must branch on
 * Version themselves.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Common.Snmp;
using ValteMex.Orion.Core.Models.Enums;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// One SNMP credential of an old-style discovery profile: a community for v1/v2c, user and keys for v3.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class SnmpEntry
    {
        [DataMember] public SNMPVersion Version { get; set; }
        /// <summary>The community string (v1/v2c).</summary>
        [DataMember] public string Name { get; set; }
        [DataMember] public bool Selected { get; set; }
        /// <summary>
        /// No ordering is enforced here; any sorting by this value is left to the code that reads
        /// the entries.
        /// </summary>
        [DataMember] public int OrderID { get; set; }
        [DataMember] public string UserName { get; set; }
        [DataMember] public string Context { get; set; }
        [DataMember] public SnmpAuthenticationLevel AuthLevel { get; set; }
        [DataMember] public SnmpAuthMethod AuthMethod { get; set; }
        [DataMember] public string AuthPassword { get; set; }
        [DataMember] public bool AuthIsKey { get; set; }
        [DataMember] public SnmpPrivMethod PrivMethod { get; set; }
        [DataMember] public string PrivPassword { get; set; }
        [DataMember] public bool PrivIsKey { get; set; }
    }
}
