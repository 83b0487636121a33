/*
 * Holds one node's QoS poll result: its time, its configuration and its class-map counters grouped
 * by policy, plus a flat list of every counter that the constructor builds once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.NetFlow.CBQoS.Parser
{
	internal class QosResult
	{
		public int NodeId { get; private set; }
		public DateTime Timestamp { get; private set; }
		public QosConfiguration Configuration { get; private set; }
		public IDictionary<PolicyRoot, IEnumerable<ClassMapCounters>> Counters { get; private set; }
		public IEnumerable<ClassMapCounters> AllCounters { get; private set; }
		public QosResult(DateTime timeStamp, int nodeId, QosConfiguration configuration,
			IDictionary<PolicyRoot, IEnumerable<ClassMapCounters>> counters)
		{
			Timestamp = timeStamp;
			NodeId = nodeId;
			Configuration = configuration;
			Counters = counters;

			// The counters are flattened and copied with ToArray at construction, so later changes
			// to the per-policy sequences do not show up here.
			AllCounters =
				Counters.Values.SelectMany((cmCounters) => cmCounters).ToArray();
		}
	}
}
