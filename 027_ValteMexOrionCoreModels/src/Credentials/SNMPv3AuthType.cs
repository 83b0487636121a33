/*
 * Enumerates SNMPv3 authentication hashes, or None, for both data-contract and binary
 * serialization, with wire names matching members.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Credentials
{
  [DataContract(Namespace = CoreModelsSettings.OrionServiceNamespace, Name = "SNMPv3AuthType")]
  [Serializable]
  public enum SNMPv3AuthType
  {
    [EnumMember(Value = "None")]
    None,
    [EnumMember(Value = "MD5")]
    MD5,
    [EnumMember(Value = "SHA1")]
    SHA1
  }
}
