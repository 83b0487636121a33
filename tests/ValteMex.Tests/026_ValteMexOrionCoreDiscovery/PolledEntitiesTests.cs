/*
 * Checks how polled entity types decide whether a poller type string belongs to them, both from a
 * plain string and from a DiscoveredPoller, and how GetPollerId picks an id from a list of
 * pollers.
 */
using System;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Discovery.PolledEntities;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using Xunit;

namespace ValteMex.Tests.OrionCoreDiscovery
{
    public class PolledEntitiesTests
    {
        [Theory]
        [InlineData(typeof(PolledCpu), "N.Cpu.SNMP.HrProcessorLoad", true)]
        [InlineData(typeof(PolledCpu), "n.cpu.wmi", true)]
        [InlineData(typeof(PolledCpu), "V.Cpu", false)]
        [InlineData(typeof(PolledSnmpVolume), "V.Statistics.Snmp.Generic", true)]
        [InlineData(typeof(PolledSnmpVolume), "V.Statistics.Wmi", false)]
        [InlineData(typeof(PolledWmiNode), "N.Details.WMI.Windows", true)]
        [InlineData(typeof(PolledWmiNode), "N.Details.SNMP.Generic", false)]
        [InlineData(typeof(PolledTopologyLayer2), "N.Topology_CDP.SNMP.Cisco", true)]
        [InlineData(typeof(PolledTopologyLayer2), "N.Topology_Layer3.SNMP.Generic", false)]
        public void IsPolledBy_MatchesThePollerTypePattern(Type entityType, string pollerType, bool expected)
        {
            // Activator needs a public parameterless constructor, so every entity type listed in
            // the rows must have one.
            var entity = (PolledEntityBase)Activator.CreateInstance(entityType);

            Assert.Equal(expected, entity.IsPolledBy(pollerType));
            Assert.Equal(expected, entity.IsPolledBy(new DiscoveredPoller { PollerType = pollerType }));
        }

        [Fact]
        public void GetPollerId_TakesTheFirstMatchingPoller_AndRejectsUntypedPollers()
        {
            var entity = new PolledMemory();
            var pollers = new[]
            {
                new Poller { PollerID = 1, PollerType = "N.Cpu.SNMP" },
                new Poller { PollerID = 2, PollerType = "N.Memory.SNMP" },
                new Poller { PollerID = 3, PollerType = "N.Memory.WMI" }
            };

            // Pollers 2 and 3 both match memory, and 2 is returned because it comes first in list
            // order. No poller matches node details, which gives null.
            Assert.Equal(2, entity.GetPollerId(pollers));
            Assert.Null(new PolledNodeDetails().GetPollerId(pollers));
            // A poller without a PollerType raises InvalidOperationException instead of returning
            // false.
            Assert.Throws<InvalidOperationException>(() => entity.IsPolledBy(new Poller()));
        }
    }
}
