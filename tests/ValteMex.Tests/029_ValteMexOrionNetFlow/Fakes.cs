/*
 * Test doubles for the NetFlow code. Datagram assembles big-endian packet bytes and hands them
 * over as a 4096-byte ArrayFragment, while FakeNodeCache, FakeMonitoredNodeCache and FakeLookups
 * stand in for the node, interface and lookup services with fixed answers. The fakes share no
 * state with each other. A test fills FakeMonitoredNodeCache.Monitored with the interface IDs to
 * treat as monitored, and reads FakeNodeCache.FlowVersion to see what flow version was reported.
 * FindNodeInterface makes interface IDs as 100 plus the ifIndex, so a test that sends ifIndex 3
 * marks 103 as monitored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using ValteMex.Orion.NetFlow;
using ValteMex.Orion.NetFlow.InterfaceMappings;

namespace ValteMex.Tests.OrionNetFlow
{
    /// <summary>Big-endian datagram builder.</summary>
    internal class Datagram
    {
        /// <summary>
        /// Bytes in the order they are written; every writer method appends here and returns this,
        /// so calls chain.
        /// </summary>
        public readonly List<byte> Bytes = new List<byte>();
        /// <summary>
        /// Keeps only the low 8 bits: U8(0x1FF) appends 0xFF.
        /// </summary>
        public Datagram U8(int v) { Bytes.Add((byte)v); return this; }
        /// <summary>
        /// High byte first: U16(0x1234) appends 0x12 then 0x34, and the byte casts drop any bits
        /// above 16.
        /// </summary>
        public Datagram U16(int v) { return U8(v >> 8).U8(v); }
        /// <summary>
        /// Writes the high 16 bits and then the low 16, so U32(0x0A000001) appends 0A 00 00 01; the
        /// masks drop any bits above 32.
        /// </summary>
        public Datagram U32(long v) { return U16((int)(v >> 16) & 0xFFFF).U16((int)v & 0xFFFF); }
        /// <summary>
        /// Appends the address bytes in network order: four for IPv4, sixteen for IPv6.
        /// </summary>
        public Datagram IP(string ip) { Bytes.AddRange(IPAddress.Parse(ip).GetAddressBytes()); return this; }
        public Datagram Add(Datagram d) { Bytes.AddRange(d.Bytes); return this; }
        public int Count { get { return Bytes.Count; } }
        /// <summary>
        /// Copies the bytes into a fresh 4096-byte buffer whose bytes past Count stay zero; the
        /// fragment is built with the buffer's full length rather than Count.
        /// </summary>
        public ArrayFragment<byte> Fragment()
        {
            var buffer = new byte[4096];
            // List.CopyTo throws if more than 4096 bytes were written.
            Bytes.CopyTo(buffer);
            return new ArrayFragment<byte>(buffer, 0, buffer.Length, 0);
        }
    }

    /// <summary>
    /// Node lookups throw NotSupportedException, so a test using this fake must not reach them;
    /// only the flow version report is recorded.
    /// </summary>
    internal class FakeNodeCache : INodeCache
    {
        public event UnmanagedNodeEventHandler UnmanagedNodeWarning, NonPrimaryIpAddressWarning;
        public string FlowVersion;
        public Node FindNode(string ip) { throw new NotSupportedException(); }
        public bool FindNode(int id, out Node n) { throw new NotSupportedException(); }
        public bool FindNodeAllowCacheRefresh(int id, out Node n) { throw new NotSupportedException(); }
        public void CleanupExpiredNodes(TimeSpan a, TimeSpan b) { }
        /// <summary>
        /// Keeps just the last report, as the type, a space and the version, for the test to assert
        /// on.
        /// </summary>
        public void SetNodeFlowVersion(string ip, NetFlowType type, int version, bool realChange) { FlowVersion = type + " " + version; }
        public void UpdateFlowVersions() { }
        public void ResetNotifications() { }
    }

    /// <summary>Interfaces with IDs in <see cref="Monitored"/> are monitored; interface ID = 100 + ifIndex.</summary>
    internal class FakeMonitoredNodeCache : IMonitoredNodeCache, INodeInterfaceCache
    {
        /// <summary>
        /// Interface IDs treated as monitored; the set starts empty, so nothing is monitored until
        /// a test adds IDs.
        /// </summary>
        public HashSet<int> Monitored = new HashSet<int>();
        /// <summary>
        /// A flow counts as monitored if either non-null interface is in Monitored; with both sides
        /// null the answer is false.
        /// </summary>
        public bool IsNodeMonitored(NodeInterfaceID rx, NodeInterfaceID tx) { return (rx != null && Monitored.Contains(rx.InterfaceId)) || (tx != null && Monitored.Contains(tx.InterfaceId)); }
        /// <summary>
        /// Every node is monitored, so only the interface set decides.
        /// </summary>
        public bool IsNodeMonitored(int nodeId) { return true; }
        public bool IsInterfaceMonitored(int interfaceId) { return Monitored.Contains(interfaceId); }
        public bool IsInterfaceManualyUnmonitored(int interfaceId) { return false; }
        public bool IsNodeCbqosMonitored(int nodeId) { return false; }
        public bool IsInterfaceCbqosMonitored(int interfaceId) { return false; }
        public bool IsInterfaceIndexCbqosMonitored(int nodeId, int interfaceIndex) { return false; }
        public bool TryGetCbqosInterfaceId(int nodeId, int interfaceIndex, out int interfaceId) { interfaceId = 0; return false; }
        public IEnumerable<int> GetAllMonitoredNodeIds() { return Enumerable.Empty<int>(); }
        public IEnumerable<int> GetAllCbqosMonitoredNodeIds() { return Enumerable.Empty<int>(); }
        public bool TryGetNodeEngineID(int nodeId, out int engineId) { engineId = 0; return false; }
        public void CleanupCache(TimeSpan age) { }
        public void UpdateTime(IList<NodeInterfaceID> interfaceIds) { }
        public event EventHandler<UnmonitoredInterfaceNodeWarningEventArgs> InterfaceAdded;
        public void RefreshCache() { }
        /// <summary>
        /// Returns false for an ID already present, as HashSet.Add does.
        /// </summary>
        public bool AddToCache(int interfaceId) { return Monitored.Add(interfaceId); }
        public bool IsLicenseLimitReached { get { return false; } }
        /// <summary>
        /// Ignores the IP and builds ID 100 + ifIndex, keeping the ifIndex as given: node 1 with
        /// ifIndex 2 gives interface 102.
        /// </summary>
        public NodeInterfaceID FindNodeInterface(int nodeId, int ifIndex, string ip) { return new NodeInterfaceID(nodeId, 100 + ifIndex, ifIndex); }
        public void CleanupInterfaceIDExpired(TimeSpan a, TimeSpan b) { }
    }

    /// <summary>
    /// One object for every lookup interface the NetFlow code takes, each with a fixed answer: port
    /// 80 is application 5, each DSCP value is its own type, SNMP interface indexes map to
    /// themselves, every protocol is monitored and no interface mapping exists.
    /// </summary>
    internal class FakeLookups : IApplicationManager, IToSCollection, IMonitoredProtocolCache, IUnmonitoredPortStats, IPacketEventHandler, INetFlowSettings, IFlowCorrelationDAL, IInterfaceIndexMapper
    {
        public bool TryFindApplication(IFlowPDU flow, ConditionDirection direction, out int applicationId, out int priority)
        {
            // Checks the source port for a Source condition and the destination port otherwise;
            // port 80 gives application 5, and any other port gives -1 and a false return.
            applicationId = (direction == ConditionDirection.Source ? flow.SourcePort : flow.DestinationPort) == 80 ? 5 : -1;
            priority = 0;
            return applicationId > 0;
        }
        public void Refresh() { }
        public int GetApplicationID(ApplicationDefinition application) { return 0; }
        /// <summary>
        /// Always succeeds, so DSCP 46 maps to type 46.
        /// </summary>
        public bool TryFindType(short dscp, out int id) { id = dscp; return true; }
        public void Load() { }
        public bool IsProtocolMonitored(byte protocol) { return true; }
        public void IncrementPDUCount(int a, int b, int c) { }
        public void IncrementMonitoredPDUCount() { }
        public void IncrementUnmonitoredPDUCount() { }
        public void StatUpdate() { }
        public void PacketReceived(int bytes) { }
        public void PacketQueueLengthChanged(object s, QueueLengthChangeEventArgs e) { }
        public void ListenerWarning(object s, ListenerWarningEventArgs e) { }
        public void UnmonitoredNodeWarning(object s, UnmonitoredNodeEventArgs e) { }
        public void UnmonitoredInterfaceWarning(object s, UnmonitoredInterfaceNodeWarningEventArgs e) { }
        public void UnmanagedInterfaceWarning(object s, UnmanagedNodeInterfaceWarningEventArgs e) { }
        public void UnmonitoredProtocolWarning(object s, UnmonitoredProtocolWarningEventArgs e) { }
        public void InterfaceAdded(object s, UnmonitoredInterfaceNodeWarningEventArgs e) { }
        public bool RetainUnmanagedInterfaceData { get { return false; } }
        /// <summary>
        /// Only unmonitored port data is retained; unmanaged interface data and original ports are
        /// not kept, and sources are not added automatically.
        /// </summary>
        public bool RetainUnmonitoredPortsData { get { return true; } }
        public bool KeepPortsWithOriginalPort { get { return false; } }
        public bool IsAutoAddSources { get { return false; } }
        /// <summary>
        /// Caps warnings for unmanaged nodes and for unmanaged interfaces at 10 each.
        /// </summary>
        public int MaxNumberOfUnmanagedNodeInterfaceWarnings { get { return 10; } }
        public int MaxNumberOfUnmanagedNodeWarnings { get { return 10; } }
        public void CheckExpired(TimeSpan checkThreshold) { }
        public void InsertHost(DNSObject dnsobj) { }
        public void InsertHosts(IList<DNSObject> dnsObjects) { }
        public void UpdateHost(DNSObject dnsobj) { }
        public void UpdateHosts(IList<DNSObject> dnsObjects) { }
        public void InsertActiveEndpoints(IDataReader reader, bool fireTrigger) { }
        public void UpdateActiveEndpoints(IDataReader reader) { }
        /// <summary>
        /// Identity mapping: the flow's ifIndex is used as the SNMP index.
        /// </summary>
        public int GetSnmpInterfaceIndex(int nodeId, int ifIndex) { return ifIndex; }
        public void AddOrUpdateInterfaceMappingForNode(int nodeId, Dictionary<int, int> map) { }
        public void RemoveInterfaceMappingForNode(int nodeId) { }
        public bool ContainsInterfaceMappingForNode(int nodeId) { return false; }
        public void GetIfMappingAndUpdateStateDictAsync(int nodeId) { }
        public bool ContainsInterfaceMappingIndexForNode(int nodeId, int ifIndex) { return false; }
    }
}
