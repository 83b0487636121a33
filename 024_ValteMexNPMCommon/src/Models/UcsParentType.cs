using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// What a UCS fan or power supply belongs to.
    /// </summary>
    [DataContract(Name = "UcsParentType", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public enum UcsParentType
    {
    }
}
