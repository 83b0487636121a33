using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.NPM.Common.Models.Discovery
{
    /// <summary>
    /// NPM's part of a discovery result: the interfaces found and the node-level technology pollers.
    /// </summary>
    [Serializable]
    [DataContract(Name = "NPMDiscoveryPluginResult", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class NPMDiscoveryPluginResult : DiscoveryPluginResultBase
    {
        /// <summary>
        /// Node-level poller types NPM keeps, by prefix, with the technology each stands for.
        /// </summary>
        public static readonly Dictionary<string, string> SupportedPollers = new Dictionary<string, string>
        {
            { "N.Wireless", "Wireless" },
            { "N.EnergyWise", "EnergyWise" },
            { "N.FibreChannel", "Fibre Channel" }
        };

        public NPMDiscoveryPluginResult()
        {
            DiscoveredInterfaces = new List<DiscoveredInterface>();
            DiscoveredPollers = new List<DiscoveredPoller>();
        }

        /// <summary>
        /// A copy whose lists are new; the items are shared.
        /// </summary>
        public NPMDiscoveryPluginResult(NPMDiscoveryPluginResult source) : base(source)
        {
            DiscoveredInterfaces = new List<DiscoveredInterface>(source.DiscoveredInterfaces);
            DiscoveredPollers = new List<DiscoveredPoller>(source.DiscoveredPollers);
        }

        [DataMember]
        public List<DiscoveredInterface> DiscoveredInterfaces { get; set; }

        [DataMember]
        public List<DiscoveredPoller> DiscoveredPollers { get; set; }

        /// <summary>
        /// The interfaces with an availability and a statistics item under each, and the technology
        /// pollers (kept in <see cref="DiscoveredPollers"/>, so their selection stays in this result).
        /// </summary>
        public override IEnumerable<IDiscoveredObject> GetDiscoveredObjects()
        {
            var result = new List<IDiscoveredObject>();
            foreach (var i in DiscoveredInterfaces)
            {
                result.Add(i);
                result.Add(new DiscoveredAvailabilityPoller(i));
                if (i.Pollers.Any(p => p.StartsWith("I.Statistics")))
                    result.Add(new DiscoveredStatisticsPoller(i));
            }

            for (int n = 0; n < DiscoveredPollers.Count; n++)
            {
                if (!(DiscoveredPollers[n] is DiscoveredTechnologyPoller))
                    DiscoveredPollers[n] = new DiscoveredTechnologyPoller(DiscoveredPollers[n]);
                result.Add(DiscoveredPollers[n]);
            }
            return result;
        }

        /// <summary>
        /// A copy with only the selected interfaces and technology pollers.
        /// </summary>
        public override DiscoveryPluginResultBase GetFilteredPluginResult()
        {
            var result = new NPMDiscoveryPluginResult(this);
            result.DiscoveredInterfaces.RemoveAll(i => !i.IsSelected);
            result.DiscoveredPollers.RemoveAll(p => !p.IsSelected);
            return result;
        }
    }
}
