/*
 * Serializable UI holder that pairs an ignored discovery node with its engine name and whether its
 * row is expanded.
 */
using System;
using System.Web;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Models.DiscoveryFilter;

namespace ValteMex.Orion.Web.Discovery
{
    [Serializable]
    public class DiscoveryIgnoredNodeUI
    {
        public bool IsExpanded { get; set; }

        public string EngineName { get; set; }

        public DiscoveryIgnoredNode DiscoveryIgnoredNode { get; set; }
    }


}
