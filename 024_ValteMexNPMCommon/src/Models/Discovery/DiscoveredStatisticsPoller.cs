/*
 * The statistics item of a discovered interface. It is only added when one of the interface's
 * poller types starts with "I.Statistics". It is tagged "statistic" so selection filters can find
 * it.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.NPM.Common.Models.Discovery
{
    /// <summary>
    /// The interface's statistics pollers (types starting with "I.Statistics").
    /// </summary>
    [Serializable]
    [DataContract(Name = "DSP", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class DiscoveredStatisticsPoller : DiscoveredInterfaceChild, IDiscoveredPollerIdentifier, IDisoveredObjectSelectionTag
    {
        public const string StatisticsTag = "statistic";

        public DiscoveredStatisticsPoller(DiscoveredInterface parent) : base(parent)
        {
        }

        /// <summary>
        /// This value is the same prefix that GetDiscoveredObjects tests with StartsWith, so this
        /// item stands for every interface poller type beginning with it.
        /// </summary>
        public string Identifier
        {
            get { return "I.Statistics"; }
        }

        public string SelectionTag
        {
            get { return StatisticsTag; }
        }

        public override string DisplayName
        {
            get { return "Statistics"; }
        }
    }
}
