using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// A UCS fabric interconnect.
    /// </summary>
    [Serializable]
    [DataContract(Name = "UCSFabric", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class UCSFabric
    {
    }
}
