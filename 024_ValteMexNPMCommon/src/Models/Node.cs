using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// A node as the NPM business layer returns it.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Node", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class Node
    {
    }
}
