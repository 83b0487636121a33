/*
 * Describes one discovery plugin by type name, assembly name, module name and a processing order
 * number; the constructor sets the order to zero and both names to empty strings, and leaves
 * ModuleName null.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
    [Serializable]
    [DataContract(Name = "DiscoveryPluginInfo", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class DiscoveryPluginInfo
    {
        [DataMember]
        public int ProcessingOrder { get; set; }

        [DataMember]
        public string PluginTypeName { get; set; }

        [DataMember]
        public string PluginAssemblyName { get; set; }

        [DataMember]
        public string ModuleName { get; set; }

        public DiscoveryPluginInfo()
        {
            ProcessingOrder = 0;
            PluginAssemblyName = string.Empty;
            PluginTypeName = string.Empty;
        }
    }
}
