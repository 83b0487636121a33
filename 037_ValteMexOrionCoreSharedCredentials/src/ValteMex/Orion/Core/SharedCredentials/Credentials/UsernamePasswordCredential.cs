/*
 * A credential made of a username and a password; CredentialManager stores both as
 * CredentialProperty rows, and both are serialized as data members.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable]
    [DataContract(Name = "UsernamePasswordCredential", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class UsernamePasswordCredential : Credential
    {
        [DataMember]
        [CredentialProperty]
        public string Username { get; set; }

        [DataMember]
        [CredentialProperty]
        public string Password { get; set; }
    }
}
