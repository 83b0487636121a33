/*
 * Carries one managed interface as a serializable data contract. It holds the identity fields
 * (InterfaceID, NodeID, InterfaceIndex, the names), the type and speed, the status in numeric and
 * text form, the polling schedule, and the latest traffic statistics.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// A managed interface (row of the Interfaces table).
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class Interface
    {
        [DataMember] public int InterfaceID { get; set; }
        [DataMember] public int NodeID { get; set; }
        [DataMember] public int InterfaceIndex { get; set; }
        [DataMember] public string InterfaceName { get; set; }
        [DataMember] public string IfName { get; set; }
        [DataMember] public string InterfaceAlias { get; set; }
        [DataMember] public string Caption { get; set; }
        [DataMember] public string FullName { get; set; }
        /// <summary>
        /// InterfaceType and InterfaceSubType are plain ints. InterfaceTypeName and
        /// InterfaceTypeDescription hold their text separately, and nothing here keeps the two
        /// forms in agreement.
        /// </summary>
        [DataMember] public int InterfaceType { get; set; }
        [DataMember] public int InterfaceSubType { get; set; }
        [DataMember] public string InterfaceTypeName { get; set; }
        [DataMember] public string InterfaceTypeDescription { get; set; }
        [DataMember] public string InterfaceIcon { get; set; }
        [DataMember] public double InterfaceSpeed { get; set; }
        [DataMember] public double InBandwidth { get; set; }
        [DataMember] public double OutBandwidth { get; set; }
        [DataMember] public int InterfaceMTU { get; set; }
        [DataMember] public string PhysicalAddress { get; set; }
        [DataMember] public string ObjectSubType { get; set; }
        [DataMember] public bool CollectAvailability { get; set; }
        /// <summary>
        /// Counter64 is a string, not a flag, so callers must compare its text rather than test it
        /// as a bool.
        /// </summary>
        [DataMember] public string Counter64 { get; set; }
        /// <summary>
        /// OperStatus and AdminStatus are shorts, while Status and the LED fields are strings. They
        /// are set independently.
        /// </summary>
        [DataMember] public short OperStatus { get; set; }
        [DataMember] public short AdminStatus { get; set; }
        [DataMember] public string Status { get; set; }
        [DataMember] public string StatusLED { get; set; }
        [DataMember] public string OperStatusLED { get; set; }
        [DataMember] public string AdminStatusLED { get; set; }
        [DataMember] public int Severity { get; set; }
        /// <summary>
        /// PollInterval and RediscoveryInterval are bare ints here, whereas Node uses a TimeSpan
        /// for its poll interval. Do not copy one to the other without converting.
        /// </summary>
        [DataMember] public int PollInterval { get; set; }
        /// <summary>
        /// StatCollection is a short here, while Node holds a TimeSpan under the same name.
        /// </summary>
        [DataMember] public short StatCollection { get; set; }
        [DataMember] public int RediscoveryInterval { get; set; }
        /// <summary>
        /// Unset dates stay DateTime.MinValue, because nothing assigns a default.
        /// </summary>
        [DataMember] public DateTime NextPoll { get; set; }
        [DataMember] public DateTime NextRediscovery { get; set; }
        /// <summary>
        /// Rates and utilisation are doubles. No value here is derived from another, so each must
        /// be filled by whoever builds the object.
        /// </summary>
        [DataMember] public double InBps { get; set; }
        [DataMember] public double OutBps { get; set; }
        [DataMember] public double InPps { get; set; }
        [DataMember] public double OutPps { get; set; }
        [DataMember] public double InPktSize { get; set; }
        [DataMember] public double OutPktSize { get; set; }
        [DataMember] public double InUcastPps { get; set; }
        [DataMember] public double OutUcastPps { get; set; }
        [DataMember] public double InMcastPps { get; set; }
        [DataMember] public double OutMcastPps { get; set; }
        [DataMember] public double InPercentUtil { get; set; }
        [DataMember] public double OutPercentUtil { get; set; }
    }
}
