/*
 * Gives None, SNMP, ICMP and WMI fixed numeric values from zero to three, and data-contract wire
 * names that equal the member names.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Enums
{
  /// <summary>
  /// Describes how a device has been discovered.
  /// </summary>
  [DataContract(Namespace = CoreModelsSettings.OrionServiceNamespace, Name = "DiscoveredNodeSubType")]
  public enum DiscoveredNodeSubType
  {
    [EnumMember(Value = "None")]
    None = 0,

    [EnumMember(Value = "SNMP")]
    SNMP = 1,

    [EnumMember(Value = "ICMP")]
    ICMP = 2,

    [EnumMember(Value = "WMI")]
    WMI = 3
  }
}
