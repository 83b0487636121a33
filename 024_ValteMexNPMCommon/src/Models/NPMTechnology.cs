using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// The technologies NPM polls on a node.
    /// </summary>
    [DataContract(Name = "NPMTechnology", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public enum NPMTechnology
    {
    }
}
