using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// A virtual SAN of a Fibre Channel switch.
    /// </summary>
    [Serializable]
    [DataContract(Name = "VSAN", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class VSAN
    {
    }
}
