/*
 * Enumerates discovery status values, from Unknown and NotStarted through Discovering, Inventoring
 * and Postprocessing to Canceled, Finished and Error; each serializes as a string equal to its
 * name, under the contract name set here.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
  [DataContract(Namespace = CoreModelsSettings.OrionServiceNamespace, Name = "SNMPv3AuthType")]
  [Serializable]
  public enum OrionDiscoveryStatus
  {
    [EnumMember(Value = "Unknown")]
    Unknown,
    [EnumMember(Value = "NotStarted")]
    NotStarted,
    [EnumMember(Value = "Discovering")]
    Discovering,
    [EnumMember(Value = "Inventoring")]
    Inventoring,
    [EnumMember(Value = "Postprocessing")]
    Postprocessing,
    [EnumMember(Value = "Canceled")]
    Canceled,
    [EnumMember(Value = "Finished")]
    Finished,
    [EnumMember(Value = "Error")]
    Error,
  }
}
