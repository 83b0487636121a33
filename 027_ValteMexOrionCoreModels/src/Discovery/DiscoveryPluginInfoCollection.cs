/*
 * Wrapper around a list of plugin descriptions; the constructor creates the list so callers can
 * add entries straight away, though the setter can still replace it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
    [Serializable]
    [DataContract(Name="DiscoveryPluginInfoCollection", Namespace="http://schemas.valtemex.com/2008/Orion")]
    public class DiscoveryPluginInfoCollection
    {
        [DataMember]
        public List<DiscoveryPluginInfo> PluginInfos { get; set; }

        public DiscoveryPluginInfoCollection()
        {
            this.PluginInfos = new List<DiscoveryPluginInfo>();
        }
    }
}
