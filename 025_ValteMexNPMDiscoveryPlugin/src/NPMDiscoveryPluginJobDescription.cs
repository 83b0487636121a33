/*
 * Job description for the NPM discovery plugin. It adds no members to its base; its attributes set
 * only the serialization name and namespace.
 */
using System;
using System.Runtime.Serialization;

using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.NPM.DiscoveryPlugin
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/NPM", Name = "NPMDiscoveryPluginJobDescription")]
    public class NPMDiscoveryPluginJobDescription : DiscoveryPluginJobDescriptionBase
    {
    }
}
