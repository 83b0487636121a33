/*
 * Holds the per-node state for one exporter. Each packet's flows are classified and turned into
 * NetFlowDetailRow values without _sync held, then added under _sync to one CachedDetailsData per
 * interval number. Caches leave _caches only through TakeCaches, called under the lock, and reach
 * FlushHandler through HandOver outside it; empty caches are released instead of handed over.
 * ProcessPacket hands over only the current packet's interval, and only once it is full, so ended
 * or aged intervals wait for Flush. Interface and invalid-address warnings are raised once each
 * until the reset methods clear their flags.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow.AutoFlushing;
using ValteMex.Orion.NetFlow.InterfaceMappings;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Turns the flows of one exporting node into detail rows, one cache of rows per 15-minute interval,
    /// and hands each cache to <see cref="FlushHandler"/> once it is full, old enough or flushed by force.
    /// A flow is dropped when its address is 0.0.0.0, when it passes only unmanaged interfaces (unless such
    /// data is kept), when none of its interfaces is monitored (unless sources are added automatically),
    /// when its protocol is not monitored, or when no application matches its ports (unless such data is kept).
    /// </summary>
    internal class NetFlowPacketProcessor
    {
        private static readonly Log _log = new Log();

        private readonly int _nodeId;
        private readonly INodeCache _nodeCache;
        private readonly IMonitoredNodeCache _monitoredNodeCache;
        private readonly INodeInterfaceCache _nodeInterfaceCache;
        private readonly IApplicationManager _applicationManager;
        private readonly IToSCollection _tosCollection;
        private readonly IMonitoredProtocolCache _monitoredProtocolCache;
        private readonly IUnmonitoredPortStats _portStats;
        private readonly IPacketEventHandler _eventHandler;
        private readonly IPAddressCache _ipCache;
        private readonly INetFlowSettings _settings;
        private readonly IInterfaceIndexMapper _interfaceIndexMapper;

        /// <summary>
        /// Guards _caches, _cacheCreated and _invalidAddressReported, and is also passed to every
        /// CachedDetailsData as its lock.
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// Keyed by interval number. _cacheCreated must hold the same keys, because Flush reads
        /// _cacheCreated[i] for every key of _caches; GetCache and TakeCaches change the two
        /// dictionaries together.
        /// </summary>
        private readonly Dictionary<int, CachedDetailsData> _caches = new Dictionary<int, CachedDetailsData>();
        private readonly Dictionary<int, DateTime> _cacheCreated = new Dictionary<int, DateTime>();
        /// <summary>
        /// Shared by the unmanaged and unmonitored warnings, so each interface gets one warning in
        /// all until its entry is removed.
        /// </summary>
        private readonly HashSet<NodeInterfaceID> _reportedInterfaces = new HashSet<NodeInterfaceID>();
        private bool _invalidAddressReported;
        /// <summary>
        /// Both start at their defaults with version 0, so the first packet always differs; only on
        /// that call is false passed as the last argument of SetNodeFlowVersion.
        /// </summary>
        private NetFlowType _flowType;
        private int _flowVersion;

        public event EventHandler<InvalidIPAddressWarningEventArgs> InvalidIPAddressWarning;
        public event EventHandler<UnmonitoredInterfaceNodeWarningEventArgs> InterfaceAdded;

        public NetFlowPacketProcessor(int nodeId, INetFlowDetailDAL detailDAL, INodeCache nodeCache,
            IMonitoredNodeCache monitoredNodeCache, INodeInterfaceCache nodeInterfaceCache, IApplicationManager applicationManager,
            INetFlowSearchDAL searchDAL, IToSCollection tosCollection, IMonitoredProtocolCache monitoredProtocolCache,
            IUnmonitoredPortStats portStats, IPacketEventHandler eventHandler, IPAddressCache ipCache,
            INetFlowSettings settings, IInterfaceIndexMapper interfaceIndexMapper)
        {
            _nodeId = nodeId;
            _nodeCache = nodeCache;
            _monitoredNodeCache = monitoredNodeCache;
            _nodeInterfaceCache = nodeInterfaceCache;
            _applicationManager = applicationManager;
            _tosCollection = tosCollection;
            _monitoredProtocolCache = monitoredProtocolCache;
            _portStats = portStats;
            _eventHandler = eventHandler;
            _ipCache = ipCache;
            _settings = settings;
            _interfaceIndexMapper = interfaceIndexMapper;
        }

        /// <summary>Receives every cache of detail rows that is flushed.</summary>
        public FlushDelegate FlushHandler { get; set; }

        public int NodeId
        {
            get { return _nodeId; }
        }

        /// <summary>
        /// Adds the packet's flows to the cache of the interval it was received in, then hands over the
        /// caches that are full.
        /// </summary>
        public void ProcessPacket(IFlowPacket packet)
        {
            if (packet == null)
                throw new ArgumentNullException("packet");

            if (packet.FlowType != _flowType || packet.Version != _flowVersion)
            {
                _nodeCache.SetNodeFlowVersion(packet.ReportingIPAsString, packet.FlowType, packet.Version, _flowVersion != 0);
                _flowType = packet.FlowType;
                _flowVersion = packet.Version;
            }

            // The interval comes from the packet's own timestamp, not the current time, and its
            // start time is stamped on every row of the packet.
            int interval = Interval.FromDateTime(packet.PacketTimeStamp);
            DateTime startTime = Interval.FromInterval(interval);
            int monitored = 0, unmonitored = 0, unmonitoredDropped = 0;
            var rows = new List<NetFlowDetailRow>();

            // Classification runs before _sync is taken, so cache lookups and warning events run
            // without the lock.
            foreach (IFlowPDU pdu in packet)
            {
                NetFlowDetailRow row;
                switch (Classify(pdu, packet.ReportingIPAsString, startTime, out row))
                {
                    case FlowClass.Monitored: monitored++; rows.Add(row); break;
                    case FlowClass.UnmonitoredPortKept: unmonitored++; rows.Add(row); break;
                    // Flows classed as Dropped go into neither rows nor any counter.
                    case FlowClass.UnmonitoredPortDropped: unmonitoredDropped++; break;
                }
            }

            // monitored plus unmonitored always equals rows.Count.
            _portStats.IncrementPDUCount(monitored, unmonitored, unmonitoredDropped);
            SWPerfMonCounters.IncrementCounter("PDUs Processed Per Second", rows.Count);

            List<CachedDetailsData> full = null;
            lock (_sync)
            {
                CachedDetailsData data = GetCache(interval);
                foreach (NetFlowDetailRow row in rows)
                    data.Add(row);
                // Only this packet's interval is checked. It is taken out while the lock is still
                // held, so no other thread can add rows to it after the size test.
                if (data.DetailsData.Count >= ReceiverApp.DetailsCacheMaxSize)
                    full = TakeCaches(i => i == interval);
            }
            // HandOver runs after the lock is released, so FlushHandler never runs while _sync is
            // held; a null list does nothing.
            HandOver(full);
        }

        private enum FlowClass
        {
            Dropped,
            Monitored,
            UnmonitoredPortKept,
            UnmonitoredPortDropped
        }

        private FlowClass Classify(IFlowPDU pdu, string nodeIPAddress, DateTime startTime, out NetFlowDetailRow row)
        {
            row = null;
            if (pdu.SourceIPAddressToUInt == 0 || pdu.DestinationIPAddressToUInt == 0)
            {
                RaiseInvalidAddress(pdu);
                return FlowClass.Dropped;
            }

            NodeInterfaceID rx = FindInterface(pdu.InputIfIndex, nodeIPAddress);
            NodeInterfaceID tx = FindInterface(pdu.OutputIfIndex, nodeIPAddress);
            // AcceptMonitoring is skipped when AcceptManagement fails, so a flow rejected as
            // unmanaged raises no unmonitored warning and adds no interface.
            if (!AcceptManagement(rx, tx) || !AcceptMonitoring(rx, tx, nodeIPAddress))
                return FlowClass.Dropped;

            if (!_monitoredProtocolCache.IsProtocolMonitored(pdu.IPProtocolType))
            {
                _eventHandler.UnmonitoredProtocolWarning(this, new UnmonitoredProtocolWarningEventArgs(pdu.IPProtocolType));
                return FlowClass.Dropped;
            }

            int applicationId;
            bool known = TryFindApplication(pdu, out applicationId);
            // Flows with an unmonitored protocol have already returned Dropped, so this counted
            // drop covers only unknown ports.
            if (!known && !_settings.RetainUnmonitoredPortsData)
                return FlowClass.UnmonitoredPortDropped;

            int tosId;
            _ipCache.Update((int)pdu.SourceIPAddressToUInt);
            _ipCache.Update((int)pdu.DestinationIPAddressToUInt);
            // A missing interface gives ID 0, and so does an unmatched ToS or a kept flow with an
            // unknown application. A ToS byte of 184 is looked up as 46.
            row = new NetFlowDetailRow
            {
                StartTime = startTime,
                SourceIPSort = (int)pdu.SourceIPAddressToUInt,
                DestIPSort = (int)pdu.DestinationIPAddressToUInt,
                SourcePort = pdu.SourcePort,
                DestPort = pdu.DestinationPort,
                Protocol = pdu.IPProtocolType,
                // DSCP is the upper six bits of the ToS byte.
                ToS = _tosCollection.TryFindType((short)(pdu.TOS >> 2), out tosId) ? tosId : 0,
                InterfaceIDRx = rx == null ? 0 : rx.InterfaceId,
                InterfaceIDTx = tx == null ? 0 : tx.InterfaceId,
                TotalPackets = pdu.NumberOfPackets,
                TotalBytes = pdu.NumberOfLayer3Octets,
                ApplicationId = known ? applicationId : 0,
                SourceAS = pdu.SourceAS,
                DestAS = pdu.DestinationAS
            };
            return known ? FlowClass.Monitored : FlowClass.UnmonitoredPortKept;
        }

        /// <summary>The node's interface of the flow's index (mapped to the SNMP index), or null for index 0.</summary>
        private NodeInterfaceID FindInterface(int flowInterfaceIndex, string nodeIPAddress)
        {
            // A flow index of 0 or below means no interface; a null result is skipped by both
            // acceptance checks.
            if (flowInterfaceIndex <= 0)
                return null;
            // Without a mapper, the flow's index is used as the SNMP index directly.
            int index = _interfaceIndexMapper == null ? flowInterfaceIndex : _interfaceIndexMapper.GetSnmpInterfaceIndex(_nodeId, flowInterfaceIndex);
            return _nodeInterfaceCache.FindNodeInterface(_nodeId, index, nodeIPAddress);
        }

        /// <summary>Reports unmanaged interfaces once each; false when all the flow's interfaces are unmanaged and such data is not kept.</summary>
        private bool AcceptManagement(NodeInterfaceID rx, NodeInterfaceID tx)
        {
            // When both interfaces are null, managed stays false, so a flow with no known
            // interface is kept only if unmanaged data is retained.
            bool managed = false;
            foreach (NodeInterfaceID nodeInterface in new[] { rx, tx })
            {
                if (nodeInterface == null)
                    continue;
                if (!nodeInterface.Unmanaged)
                    managed = true;
                else if (FirstReport(nodeInterface))
                    _eventHandler.UnmanagedInterfaceWarning(this, new UnmanagedNodeInterfaceWarningEventArgs(nodeInterface, 0));
            }
            return managed || _settings.RetainUnmanagedInterfaceData;
        }

        /// <summary>
        /// True when an interface of the flow is monitored. Otherwise, with sources added automatically and
        /// licence room left, its managed interfaces are added and the flow kept; else each is reported once.
        /// </summary>
        private bool AcceptMonitoring(NodeInterfaceID rx, NodeInterfaceID tx, string nodeIPAddress)
        {
            // Receives both interfaces, either of which may be null.
            if (_monitoredNodeCache.IsNodeMonitored(rx, tx))
                return true;

            bool added = false;
            foreach (NodeInterfaceID nodeInterface in new[] { rx, tx })
            {
                // Null, unmanaged and ID-0 interfaces are neither added nor reported.
                if (nodeInterface == null || nodeInterface.Unmanaged || nodeInterface.InterfaceId == 0)
                    continue;
                var args = new UnmonitoredInterfaceNodeWarningEventArgs(nodeInterface.InterfaceId, nodeInterface.InterfaceIndex, nodeIPAddress);
                // The conditions are tested in order, so AddToCache runs only when auto-add is on,
                // the licence limit has not been reached and the interface was not unmonitored by
                // hand; if it returns false, the interface is reported instead.
                if (_settings.IsAutoAddSources && !_monitoredNodeCache.IsLicenseLimitReached
                    && !_monitoredNodeCache.IsInterfaceManualyUnmonitored(nodeInterface.InterfaceId)
                    && _monitoredNodeCache.AddToCache(nodeInterface.InterfaceId))
                {
                    added = true;
                    // The interface is announced both to the shared event handler and to
                    // subscribers of this processor's InterfaceAdded event.
                    _eventHandler.InterfaceAdded(this, args);
                    EventHandler<UnmonitoredInterfaceNodeWarningEventArgs> handler = InterfaceAdded;
                    if (handler != null)
                        handler(this, args);
                }
                else if (FirstReport(nodeInterface))
                {
                    _eventHandler.UnmonitoredInterfaceWarning(this, args);
                }
            }
            // The flow is kept when at least one of its interfaces was added in this call.
            return added;
        }

        /// <summary>The application of the flow's source or destination port; the more precise match wins, the destination on a tie.</summary>
        private bool TryFindApplication(IFlowPDU pdu, out int applicationId)
        {
            int sourceApp, sourcePriority, destinationApp, destinationPriority;
            bool source = _applicationManager.TryFindApplication(pdu, ConditionDirection.Source, out sourceApp, out sourcePriority);
            bool destination = _applicationManager.TryFindApplication(pdu, ConditionDirection.Destination, out destinationApp, out destinationPriority);
            // With source priority 5 and destination priority 3 the source application wins; with
            // equal priorities, or no source match, the destination's result is used.
            if (source && (!destination || sourcePriority > destinationPriority))
            {
                applicationId = sourceApp;
                return true;
            }
            applicationId = destinationApp;
            return destination;
        }

        private void RaiseInvalidAddress(IFlowPDU pdu)
        {
            // Only the first invalid flow since the last reset raises the event. The flag is set
            // under the lock, and the event is raised after it is released.
            lock (_sync)
            {
                if (_invalidAddressReported)
                    return;
                _invalidAddressReported = true;
            }
            EventHandler<InvalidIPAddressWarningEventArgs> handler = InvalidIPAddressWarning;
            if (handler != null)
                handler(this, new InvalidIPAddressWarningEventArgs(pdu));
        }

        /// <summary>
        /// True only the first time an interface is seen since it was last cleared.
        /// </summary>
        private bool FirstReport(NodeInterfaceID nodeInterface)
        {
            lock (_reportedInterfaces)
                return _reportedInterfaces.Add(nodeInterface);
        }

        /// <summary>Lets every warning be raised again.</summary>
        public void ResetNotificationFlags()
        {
            lock (_reportedInterfaces)
                _reportedInterfaces.Clear();
            lock (_sync)
                _invalidAddressReported = false;
        }

        /// <summary>Lets the warnings about one interface be raised again.</summary>
        public void ResetNotificationFlagForUnmanagedInterface(NodeInterfaceID interfaceID)
        {
            // Removing the entry lets both the unmanaged and the unmonitored warning for this
            // interface fire again.
            lock (_reportedInterfaces)
                _reportedInterfaces.Remove(interfaceID);
        }

        /// <summary>
        /// Hands over every cache when forced; otherwise those older than the details cache's expiry
        /// (detailsCache secondsToExpire) or of an interval that has ended.
        /// </summary>
        public void Flush(bool force)
        {
            List<CachedDetailsData> caches;
            lock (_sync)
            {
                // The current interval and each cache's age both use DateTime.Now. With a
                // 60-second expiry, a cache created at 10:00:00 in the current interval is taken
                // at 10:01:05 but not at 10:00:30 unless force is set; a cache whose interval
                // number is below the current one is always taken.
                DateTime now = DateTime.Now;
                int currentInterval = Interval.FromDateTime(now);
                TimeSpan expiry = TimeSpan.FromSeconds(ReceiverApp.DetailsCacheSecondsToExpire);
                caches = TakeCaches(i => force || i < currentInterval || now - _cacheCreated[i] >= expiry);
            }
            HandOver(caches);
        }

        private CachedDetailsData GetCache(int interval)
        {
            CachedDetailsData data;
            if (!_caches.TryGetValue(interval, out data))
            {
                // The new cache shares _sync, and its creation time is stored for the expiry test
                // in Flush.
                data = new CachedDetailsData(_nodeId, interval, _sync);
                _caches.Add(interval, data);
                _cacheCreated[interval] = DateTime.Now;
            }
            return data;
        }

        private List<CachedDetailsData> TakeCaches(Predicate<int> take)
        {
            var taken = new List<CachedDetailsData>();
            // The keys are copied because removing entries while enumerating the dictionary itself
            // would throw.
            foreach (int interval in new List<int>(_caches.Keys))
            {
                if (!take(interval))
                    continue;
                CachedDetailsData data = _caches[interval];
                _caches.Remove(interval);
                _cacheCreated.Remove(interval);
                // A cache with no rows is released here and never reaches FlushHandler.
                if (data.DetailsData.Count > 0)
                    taken.Add(data);
                else
                    CachedDetailsData.ObjectReleased(data);
            }
            return taken;
        }

        private void HandOver(List<CachedDetailsData> caches)
        {
            if (caches == null)
                return;
            foreach (CachedDetailsData data in caches)
            {
                // The handler is read again for each cache. When it is null, the rows are logged,
                // cleared and released, so they are lost.
                FlushDelegate handler = FlushHandler;
                if (handler == null)
                {
                    _log.WarnFormat("No flush handler for node {0}; {1} rows of interval {2} are dropped.", _nodeId, data.DetailsData.Count, data.Interval);
                    data.Clear();
                    CachedDetailsData.ObjectReleased(data);
                    continue;
                }
                // The handler receives the cache, and it is not released here.
                handler(data);
            }
        }
    }
}
