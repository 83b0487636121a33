using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// The fault a Core business-layer operation returns when it fails.
    /// </summary>
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class CoreFaultContract
    {
        [DataMember]
        public string Message { get; set; }
    }
}
