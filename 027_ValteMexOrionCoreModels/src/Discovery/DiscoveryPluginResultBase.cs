/*
 * Base types for a plugin's discovery result and its configuration. A result carries its profile
 * and plugin type name and exposes its discovered objects and a filtered copy of itself. By
 * default it approves licensing and depends on the core results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.Discovery
{
    [Serializable]
    public abstract class DiscoveryPluginResultBase
    {
        [DataMember]
        public int? ProfileId { get; set; }

        [DataMember]
        public string PluginTypeName { get; set; }
        
        public DiscoveryPluginResultBase()
        {
            this.ProfileId = null;
        }

        /// <summary>
        /// Copies only the two base fields; a null source throws NullReferenceException.
        /// </summary>
        public DiscoveryPluginResultBase(DiscoveryPluginResultBase source)
        {
            this.ProfileId = source.ProfileId;
            this.PluginTypeName = source.PluginTypeName;
        }

        /// <summary>
        /// The default approves any counts and hands back an empty info list.
        /// </summary>
        public virtual bool CheckLicensingStatusForImport(Dictionary<string, int> elementCounts, Dictionary<string, int> elementMaxCounts, out List<ElementLicenseInfo> elementInfos)
        {
            elementInfos = new List<ElementLicenseInfo>();
            return true;
        }

        public abstract IEnumerable<IDiscoveredObject> GetDiscoveredObjects();

        public abstract DiscoveryPluginResultBase GetFilteredPluginResult();

        /// <summary>
        /// The default picks every CoreDiscoveryPluginResult from the given results and copies them
        /// into an array, so later changes to a lazily evaluated source do not alter the answer.
        /// </summary>
        public virtual IEnumerable<DiscoveryPluginResultBase> GetPrerequisites(IEnumerable<DiscoveryPluginResultBase> pluginResults)
        {
            return pluginResults.OfType<CoreDiscoveryPluginResult>().ToArray();
        }
    }

    /// <summary>
    /// Base abstract implementation of DiscoveryPluginConfigurationBase
    /// </summary>
    [Serializable]
    public abstract class DiscoveryPluginConfigurationBase
    {
        protected DiscoveryPluginConfigurationBase()
        {

        }
    }
}
