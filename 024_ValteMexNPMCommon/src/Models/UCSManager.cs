using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// The UCS manager that a node is.
    /// </summary>
    [Serializable]
    [DataContract(Name = "UCSManager", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class UCSManager
    {
    }
}
