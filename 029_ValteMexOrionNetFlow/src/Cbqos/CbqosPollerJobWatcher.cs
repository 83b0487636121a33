/*
 * Watches the nodes that have CBQoS enabled on a NetFlow source interface, and tells the poller to
 * refresh the job of any monitored node whose row changes. A QueryChangeNotifier reruns the node
 * query at a fixed interval and raises an event with the changed keys. Start, Stop and CheckNow
 * only forward to that notifier.
 */
using System;

using ValteMex.JobEngine;
using ValteMex.Logging;
using ValteMex.NPM.Common;
using ValteMex.Orion.Core.BusinessLayer;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    internal class CbqosPollerJobWatcher 
    {
        private static readonly Log Log = new Log();
        private readonly CbqosPoller _poller;
        private readonly QueryChangeNotifier _nodeChange;
        /// <summary>
        /// DISTINCT keeps a node with several qualifying interfaces to one row, which carries the
        /// SNMP settings a poll job needs.
        /// </summary>
        private string nodeQuery = @"
SELECT DISTINCT n.NodeID, n.IP_Address, n.EngineID, n.Community, n.SNMPVersion, n.AgentPort, n.SNMPV3Username, n.SNMPV3AuthKey, n.SNMPV3PrivKey, n.SNMPV3AuthMethod, n.SNMPV3PrivMethod, n.SNMPV3Context, n.SNMPV3PrivKeyIsPwd, n.SNMPV3AuthKeyIsPwd, n.SNMPV2Only
FROM Nodes n
JOIN Interfaces i ON i.NodeID=n.NodeID
JOIN NetFlowSources s ON i.InterfaceID=s.InterfaceID
WHERE s.cbQoSEnabled=1";

        public CbqosPollerJobWatcher(CbqosPoller poller)
        {
            _poller = poller;
            var interval = TimeSpan.FromSeconds(Settings.CbqosPollerChangeWatchInterval);

            _nodeChange = new QueryChangeNotifier
                {
                    SqlQuery = nodeQuery,
                    PollingInterval = interval,
                    FireEventsAsynchronously = true
                };
            _nodeChange.OnQueryChanged += OnNodeQueryChanged;
        }

        public void Start()
        {
            _nodeChange.Start();
        }

        public void Stop()
        {
            _nodeChange.Stop();
        }

        public void CheckNow()
        {
            _nodeChange.QueryNow();
        }

        private void OnNodeQueryChanged(object sender, QueryChangedEventArgs e)
        {
            foreach (var nodeKey in e.ChangedKeys)
            {
                int nodeId = int.Parse(nodeKey);

                // Changed nodes that the poller does not already monitor are ignored here;
                // int.Parse throws on a key that is not a number.
                if (_poller.IsNodeMonitored(nodeId))
                {
                    Log.InfoFormat("CBQoS poll job watcher - update job for node {0}.", nodeId);
                    _poller.UpdateNode(nodeId);
                }
            }
        }

    }
}
