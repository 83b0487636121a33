using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials
{
    /// <summary>
    /// A named set of secrets stored once and shared by its owner's features; concrete kinds mark
    /// their stored fields with <see cref="CredentialPropertyAttribute"/>.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Credential", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public abstract class Credential
    {
        [DataMember]
        public int? ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
