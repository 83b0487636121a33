/*
 * SNMP settings shared by a discovery run: timeout, retries, reply limit, port and preferred
 * version; only the preferred version gets a non-default starting value.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
    [Serializable]
    [DataContract(Name = "SnmpConfiguration", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class DiscoveryCommonSnmpConfiguration
    {
        [DataMember]
        public TimeSpan SnmpTimeout { get; set; }

        [DataMember]
        public int SnmpRetries { get; set; }

        [DataMember]
        public int MaxSnmpReplies { get; set; }

        [DataMember]
        public UInt32 SnmpPort { get; set; }

        /// <summary>
        /// This member is optional on input. A DataContractSerializer read does not run the
        /// constructor, so data that omits it leaves the enum's default value instead of SNMP2c.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Credentials.SNMPVersion PreferredSnmpVersion { get; set; }

        public DiscoveryCommonSnmpConfiguration()
        {
            this.PreferredSnmpVersion = Credentials.SNMPVersion.SNMP2c;
        }
    }
}
