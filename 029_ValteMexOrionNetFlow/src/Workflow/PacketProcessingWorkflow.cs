/*
 * Handles raw packets arriving from one source address: each is parsed with the packet factory and
 * handed to the packet processor, and failures are logged rather than thrown. Packets from a
 * node's non-primary address are dropped unless matching by more IP addresses is enabled. Parse
 * failures warn once per address through a static list shared by all workflows, and raise the
 * unsupported-flow-type event once per instance. ResetNotifications re-arms both, along with the
 * processor's own flags.
 */
using System;
using System.Collections.Generic;
using System.Net;
using ValteMex.Logging;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow.Workflow
{
    internal class PacketProcessingWorkflow
    {
        /// <summary>
        /// Addresses already warned about; static, so every workflow shares it under
        /// raisedFailedToParseLock.
        /// </summary>
        static List<string> raisedFailedToParseCache = new List<string>();
        private readonly IPAddress _address;
        private readonly Node _node;
        private readonly PacketFactoryHelper _packetFactory;
        private readonly NetFlowPacketProcessor _packetProcessor;
        private readonly INodeCache _nodeCache;
        private readonly bool _isPrimaryIpAddress;
        private bool _unknownFlowTypeEventRaised;
        private static readonly object raisedFailedToParseLock = new object();
        static readonly Log _log = new Log();


        public PacketProcessingWorkflow(
            IPAddress address,
            Node node,
            PacketFactoryHelper packetFactory,
            NetFlowPacketProcessor packetProcessor,
            INodeCache nodeCache,
            bool isPrimaryIpAddress)
        {
            this._address = address;
            this._node = node;
            this._packetFactory = packetFactory;
            this._packetProcessor = packetProcessor;
            this._nodeCache = nodeCache;
            this._isPrimaryIpAddress = isPrimaryIpAddress;
            this._unknownFlowTypeEventRaised = false;
        }
        
        public IPAddress Address
        {
            get { return this._address; }
        }
        
        /// <summary>
        /// Returns false only when the packet is dropped for a non-primary address; parse failures
        /// and processing errors still return true.
        /// </summary>
        public object ProcessPacket(object state)
        {
            IFlowPacket packet;
            RawFlowPacket rawFlowPacket = (RawFlowPacket)state;

            if (!this._isPrimaryIpAddress 
                && !GlobalSettingsDALCached.MatchNodeByMoreIpAddresses)
            {
                _log.DebugFormat("Received packet from node's non-primary IP address ({0}) and matching by more IP's is disabled. Dropping.", this.Address);
                // the node is only touched so it's record update timestamp is updated
                _nodeCache.FindNode(this.Address.ToString());
                return false;
            }

            if (this._packetFactory.TryParsePacket(rawFlowPacket, this._node, out packet))
            {
                try
                {
                    this._packetProcessor.ProcessPacket(packet);
                }
                catch (Exception ex)
                {
                    // Processing exceptions are logged and not rethrown.
                    _log.Error("error processing packet", ex);
                }

            }
            else
            {
                // seen becomes true only the first time this address is added, which is the only
                // time the warning is logged.
                bool seen = false;
                var lowerCase = Address.ToString();
                lock (raisedFailedToParseLock)
                {
                    if (!raisedFailedToParseCache.Contains(lowerCase))
                    {
                        raisedFailedToParseCache.Add(lowerCase);
                        seen = true;
                    }
                }

                if (seen)
                {
                    _log.WarnFormat("Failed to parse packet from IP {0}.", rawFlowPacket.SourceAddress);
                }

                if (!_unknownFlowTypeEventRaised)
                {
                    // The flag is set before the setting is checked, so while the event is
                    // disabled it is still used up and will not fire again until
                    // ResetNotifications.
                    _unknownFlowTypeEventRaised = true;

                    if (GlobalSettingsDALCached.UnknownTrafficNotifier_EnableUnsupportedFlowTypeEvent)
                    {
                        var node = _nodeCache.FindNode(this.Address.ToString());
                        if (node != null)
                        {
                            UnknownTrafficNotifier.UnsupportedFlowType(node);
                        }
                    }
                }
            }

            return true;
        }

        public void FlushData(bool force)
        {
            this._packetProcessor.Flush(force);
        }

        public void ResetNotifications()
        {
            this._packetProcessor.ResetNotificationFlags();
            this._unknownFlowTypeEventRaised = false;
            // Clearing the static list re-enables parse warnings for every workflow, not only this
            // one.
            lock (raisedFailedToParseLock)
            {
                raisedFailedToParseCache.Clear();
            }
        }

        public void ResetNotificationFlagForInterfaceIndex( NodeInterfaceID interfaceID )
        {
            this._packetProcessor.ResetNotificationFlagForUnmanagedInterface( interfaceID );
        }
    }
}
