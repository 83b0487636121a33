using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// A custom poller assigned to a node or an interface.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CustomPollerAssignment", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class CustomPollerAssignment
    {
    }
}
