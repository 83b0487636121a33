/*
 * Names three job credential kinds, none, username and certificate, each serialized under its
 * member name.
 */
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    [DataContract(Name = "JobCredentialType", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public enum JobCredentialType
    {
        [EnumMember(Value="None")]
        None,
        [EnumMember(Value="Username")]
        Username,
        [EnumMember(Value="Certificate")]
        Certificate
    };
}
