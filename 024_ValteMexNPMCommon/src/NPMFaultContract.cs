using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common
{
    /// <summary>
    /// The fault the NPM business layer returns when an operation fails.
    /// </summary>
    [DataContract(Name = "NPMFaultContract", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class NPMFaultContract
    {
        [DataMember]
        public string Message { get; set; }
    }
}
