using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.DiscoveryFilter
{
    /// <summary>
    /// A node on the discovery ignore list, as the business layer returns it.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class DiscoveryIgnoredNode
    {
    }
}
