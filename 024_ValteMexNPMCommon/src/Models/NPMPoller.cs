using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// The poller of an NPM technology on a node.
    /// </summary>
    [Serializable]
    [DataContract(Name = "NPMPoller", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class NPMPoller
    {
    }
}
