using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// A power supply of a UCS chassis or fabric.
    /// </summary>
    [Serializable]
    [DataContract(Name = "UCSPsu", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class UCSPsu
    {
    }
}
