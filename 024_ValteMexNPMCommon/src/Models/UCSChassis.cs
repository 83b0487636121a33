using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// A UCS chassis.
    /// </summary>
    [Serializable]
    [DataContract(Name = "UCSChassis", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class UCSChassis
    {
    }
}
