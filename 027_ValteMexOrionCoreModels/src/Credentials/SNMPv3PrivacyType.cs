/*
 * Enumerates SNMPv3 privacy ciphers, or None, marked for both data-contract and binary
 * serialization, with wire names matching the members.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Credentials
{
  [DataContract(Namespace = CoreModelsSettings.OrionServiceNamespace, Name = "SNMPv3PrivacyType")]
  [Serializable]
  public enum SNMPv3PrivacyType
  {
    [EnumMember(Value = "None")]
    None,
    [EnumMember(Value = "DES56")]
    DES56,
    [EnumMember(Value = "AES128")]
    AES128
  }
}
