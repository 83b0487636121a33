using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// A blade of a UCS chassis.
    /// </summary>
    [Serializable]
    [DataContract(Name = "UCSBlade", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class UCSBlade
    {
    }
}
