/*
 * Two protection modes, plain text and RSA encryption, serialized as PlainText and RSA.
 */
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    [DataContract(Name = "SecurityType", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public enum SecurityType
    {
        [EnumMember(Value = "PlainText")]
        PlainText,
        [EnumMember(Value = "RSA")]
        RSAEncrypted
    }
}
