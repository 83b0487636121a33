/*
 * Enumerates SNMP protocol versions, plus None, as a data contract whose wire names match the
 * member names exactly.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Credentials
{
  [DataContract(Namespace = CoreModelsSettings.OrionServiceNamespace, Name = "SNMPVersion")]
  public enum SNMPVersion
  {
    [EnumMember(Value = "None")]
    None,
    [EnumMember(Value = "SNMP1")]
    SNMP1,
    [EnumMember(Value = "SNMP2c")]
    SNMP2c,
    [EnumMember(Value = "SNMP3")]
    SNMP3
  }
}
