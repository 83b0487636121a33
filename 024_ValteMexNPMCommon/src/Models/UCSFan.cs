using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// A fan of a UCS chassis or fabric.
    /// </summary>
    [Serializable]
    [DataContract(Name = "UCSFan", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class UCSFan
    {
    }
}
