/*
 * Carries one managed node as a serializable data contract. It holds the node's identity and
 * engine, how it is polled (NodeSubType, SNMP version, port and credentials), its status text, and
 * its poll, rediscovery and unmanage schedule.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// A managed node (row of the Nodes table).
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class Node
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public int EngineID { get; set; }
        [DataMember] public string Status { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string IpAddress { get; set; }
        [DataMember] public string ObjectSubType { get; set; }
        /// <summary>
        /// SNMP2 and SNMP2C share the value 2, so a node read back always compares equal to both.
        /// </summary>
        [DataMember] public SNMPVersion SNMPVersion { get; set; }
        [DataMember] public uint SNMPPort { get; set; }
        [DataMember] public bool SNMPV2Only { get; set; }
        /// <summary>
        /// The initializers run only when a Node is created with new. DataContract and binary
        /// deserialization skip them, so both credential objects are null if the payload omits
        /// them.
        /// </summary>
        [DataMember] public SnmpCredentialsV2 ReadOnlyCredentials { get; set; } = new SnmpCredentialsV2();
        [DataMember] public SnmpCredentialsV2 ReadWriteCredentials { get; set; } = new SnmpCredentialsV2();
        [DataMember] public NodeSubType NodeSubType { get; set; }
        [DataMember] public string GroupStatus { get; set; }
        [DataMember] public string StatusDescription { get; set; }
        /// <summary>
        /// These intervals are TimeSpans, but RediscoveryInterval below is a bare int.
        /// </summary>
        [DataMember] public TimeSpan PollInterval { get; set; }
        [DataMember] public TimeSpan StatCollection { get; set; }
        [DataMember] public TimeSpan TopologyPollInterval { get; set; }
        [DataMember] public int RediscoveryInterval { get; set; }
        [DataMember] public DateTime NextPoll { get; set; }
        [DataMember] public DateTime NextRediscovery { get; set; }
        /// <summary>
        /// The unmanage window is two independent DateTimes. Nothing here requires From to be
        /// before Until.
        /// </summary>
        [DataMember] public DateTime UnManageFrom { get; set; }
        [DataMember] public DateTime UnManageUntil { get; set; }
        [DataMember] public bool Allow64BitCounters { get; set; }
    }
}
