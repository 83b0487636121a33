using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models.Discovery.InterfaceDiscovery
{
    /// <summary>
    /// Which pollers interfaces added by the lite discovery get.
    /// </summary>
    [DataContract(Name = "AddPollers", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public enum AddPollers
    {
    }
}
