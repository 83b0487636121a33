using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// An event a UCS manager reported.
    /// </summary>
    [Serializable]
    [DataContract(Name = "UCSEvent", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class UCSEvent
    {
    }
}
