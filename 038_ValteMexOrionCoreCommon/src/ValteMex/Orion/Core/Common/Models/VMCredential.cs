/*
 * Holds one stored VMware credential as a data contract. VMwareDAL.GetVMwareCredential fills it
 * from a VMwareCredentials row and maps database nulls to null strings.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class VMCredential
    {
        [DataMember]
        public long VMCredentialID { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Password { get; set; }
    }
}
