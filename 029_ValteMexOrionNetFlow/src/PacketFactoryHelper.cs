/*
 * Tries each enabled flow-export factory in turn on a raw packet and, for the first one that
 * builds a packet, updates that protocol's performance counters and raises its event. The
 * constructor receives one factory per protocol and then reads the per-protocol ignore flags from
 * this host's engine settings. Those flags decide which factories TryParsePacket calls;
 * Refresh(settings) can reload them later. Each success passes through one thin per-protocol
 * wrapper into PacketContructed, which does the shared counting and event raising.
 */
namespace ValteMex.Orion.NetFlow
{
    using System;
    using ValteMex.Logging;
    using ValteMex.Netflow.Common;
    using ValteMex.Orion.Common;

    internal class PacketFactoryHelper
    {
        #region Events
        
        /// <summary>
        /// Each event is raised after a packet of its protocol is built, with that packet's record
        /// count and byte size.
        /// </summary>
        public event EventHandler<PacketConstructedEventArgs> NetFlowV1PacketConstructed;
        public event EventHandler<PacketConstructedEventArgs> NetFlowV5PacketConstructed;
        public event EventHandler<PacketConstructedEventArgs> NetFlowV9PacketConstructed;
        public event EventHandler<PacketConstructedEventArgs> SFlowV2PacketConstructed;
        public event EventHandler<PacketConstructedEventArgs> SFlowV4PacketConstructed;
        public event EventHandler<PacketConstructedEventArgs> SFlowV5PacketConstructed;
        public event EventHandler<PacketConstructedEventArgs> NetFlowIPFIXPacketConstructed;

        #endregion
        #region Constant DEFINITIONS

        /// <summary>
        /// Setting keys read by Refresh(ISettingsDictionary); when a key's value is true, the
        /// matching factory is skipped in TryParsePacket.
        /// </summary>
        internal const string IGNORE_NETFLOW_V1 = "IgnoreNetFlowV1";
        internal const string IGNORE_NETFLOW_V5 = "IgnoreNetFlowV5";
        internal const string IGNORE_NETFLOW_V9 = "IgnoreNetFlowV9";
        internal const string IGNORE_SFLOW_V2 = "IgnoreSFlowV2";
        internal const string IGNORE_SFLOW_V4 = "IgnoreSFlowV4";
        internal const string IGNORE_SFLOW_V5 = "IgnoreSFlowV5";
        internal const string IGNORE_IPFIX = "IgnoreIPFIX";

        #endregion

        #region Readonly & Static Fields

        private static readonly Log _log = new Log();
        /// <summary>
        /// One factory per protocol, fixed at construction; the constructor rejects nulls, so these
        /// are never null.
        /// </summary>
        private readonly IFlowPacketFactory NFV1PacketFactory;
        private readonly IFlowPacketFactory NFV5PacketFactory;
        private readonly IFlowPacketFactory SFV2PacketFactory;
        private readonly IFlowPacketFactory SFV4PacketFactory;
        private readonly IFlowPacketFactory SFV5PacketFactory;
        private readonly IFlowPacketFactory NFV9PacketFactory;
        private readonly IFlowPacketFactory IPFIXPacketFactory;

        #endregion

        #region Members

        /// <summary>
        /// Cached copies of the ignore settings, set by Refresh and read on every TryParsePacket
        /// call.
        /// </summary>
        private bool _ignoreNetFlowV1;
        private bool _ignoreNetFlowV5;
        private bool _ignoreNetFlowV9;
        private bool _ignoreSFlowV2;
        private bool _ignoreSFlowV4;
        private bool _ignoreSFlowV5;
        private bool _ignoreIPFIX;

        #endregion
        
        /// <summary>
        /// Builds the default factory set; the three sFlow versions share one factory type, told
        /// apart by the version number passed in.
        /// </summary>
        public PacketFactoryHelper() : this(
            new NetFlowV1PacketFactory(),
            new NetFlowV5PacketFactory(),
            new V9PacketFactory(),
            new SFlowPacketFactory(2),
            new SFlowPacketFactory(4),
            new SFlowPacketFactory(5),
            new IPFIXFactory())
        { }

        public PacketFactoryHelper(IFlowPacketFactory v1PacketFactory, IFlowPacketFactory v5PacketFactory, IFlowPacketFactory v9PacketFactory,
            IFlowPacketFactory sFlowV2PacketFactory, IFlowPacketFactory sFlowV4PacketFactory, IFlowPacketFactory sFlowV5PacketFactory,
            IFlowPacketFactory ipfixPacketFactory)
        {
            if (v1PacketFactory == null)
                throw new ArgumentNullException("v1PacketFactory");

            if (v5PacketFactory == null)
                throw new ArgumentNullException("v5PacketFactory");

            if (v9PacketFactory == null)
                throw new ArgumentNullException("v9PacketFactory");

            if (sFlowV2PacketFactory == null)
                throw new ArgumentNullException("sFlowV2PacketFactory");
                
            if (sFlowV4PacketFactory == null)
                throw new ArgumentNullException("sFlowV4PacketFactory");
                
            if(sFlowV5PacketFactory == null)
                throw new ArgumentNullException("sFlowV5PacketFactory");

            if (ipfixPacketFactory == null)
                throw new ArgumentNullException("ipfixPacketFactory");            

            NFV1PacketFactory = v1PacketFactory;
            NFV5PacketFactory = v5PacketFactory;
            NFV9PacketFactory = v9PacketFactory;
            SFV2PacketFactory = sFlowV2PacketFactory;
            SFV4PacketFactory = sFlowV4PacketFactory;
            SFV5PacketFactory = sFlowV5PacketFactory;
            IPFIXPacketFactory = ipfixPacketFactory;

            // Runs last, after every factory is stored, and queries the engine settings for this
            // host, so construction depends on that lookup succeeding.
            Refresh();
        }

        private bool _disableCounters;
        /// <summary>
        /// When true, PacketContructed skips every performance-counter update but still raises the
        /// protocol's event.
        /// </summary>
        public bool CountersDisabled
        {
            get { return _disableCounters; }
            set { _disableCounters = value; }
        }

        /// <summary>
        /// Loads the settings for AppContext.HostName and hands them to the public overload; only
        /// the constructor calls it.
        /// </summary>
        private void Refresh()
        {
            ISettingsDictionary settings = FlowEnginesDAL.FindEngineSettings(AppContext.HostName);
            Refresh(settings);
        }

        /// <summary>
        /// Overwrites all seven ignore flags at once from the given settings, so a caller can apply
        /// new settings without rebuilding the factories.
        /// </summary>
        public void Refresh(ISettingsDictionary settings)
        {
            _ignoreNetFlowV1 = settings.GetBool(IGNORE_NETFLOW_V1);
            _ignoreNetFlowV5 = settings.GetBool(IGNORE_NETFLOW_V5);
            _ignoreNetFlowV9 = settings.GetBool(IGNORE_NETFLOW_V9);
            _ignoreSFlowV2 = settings.GetBool(IGNORE_SFLOW_V2);
            _ignoreSFlowV4 = settings.GetBool(IGNORE_SFLOW_V4);
            _ignoreSFlowV5 = settings.GetBool(IGNORE_SFLOW_V5);
            _ignoreIPFIX = settings.GetBool(IGNORE_IPFIX);
        }

        /// <summary>
        /// Returns true with the first packet a factory accepts, else false with packet set to
        /// null. Factories are tried in the fixed order NetFlow V5, V1, V9, sFlow V5, V4, V2, then
        /// IPFIX, and a later one is never tried once an earlier one succeeds, so reordering
        /// changes which protocol claims a packet.
        /// </summary>
        public bool TryParsePacket(RawFlowPacket rawPacket, Node sourceNode, out IFlowPacket packet)
        {
            try
            {
                // Short-circuit: an ignored protocol's factory is not called at all.
                if (!_ignoreNetFlowV5 && NFV5PacketFactory.TryConstructPacket(rawPacket.RawPacket, rawPacket.Size, rawPacket.SourceAddress, sourceNode, rawPacket.TimeStamp, out packet))
                {
                    V5PacketConstructed(packet);
                    return true;
                }

                if (!_ignoreNetFlowV1 && NFV1PacketFactory.TryConstructPacket(rawPacket.RawPacket, rawPacket.Size, rawPacket.SourceAddress, sourceNode, rawPacket.TimeStamp, out packet))
                {
                    V1PacketConstructed(packet);
                    return true;
                }

                if (!_ignoreNetFlowV9 && NFV9PacketFactory.TryConstructPacket(rawPacket.RawPacket, rawPacket.Size, rawPacket.SourceAddress, sourceNode, rawPacket.TimeStamp, out packet))
                {
                    V9PacketConstructed(packet);
                    return true;
                }
                
                if (!_ignoreSFlowV5 && SFV5PacketFactory.TryConstructPacket(rawPacket.RawPacket, rawPacket.Size, rawPacket.SourceAddress, sourceNode, rawPacket.TimeStamp, out packet))
                {
                    SFlowPacketV5Constructed(packet);
                    return true;
                }
                if (!_ignoreSFlowV4 && SFV4PacketFactory.TryConstructPacket(rawPacket.RawPacket, rawPacket.Size, rawPacket.SourceAddress, sourceNode, rawPacket.TimeStamp, out packet))
                {
                    SFlowPacketV4Constructed(packet);
                    return true;
                }
                
                if (!_ignoreSFlowV2 && SFV2PacketFactory.TryConstructPacket(rawPacket.RawPacket, rawPacket.Size, rawPacket.SourceAddress, sourceNode, rawPacket.TimeStamp, out packet))
                {
                    SFlowPacketV2Constructed(packet);
                    return true;
                }
                
                if (!_ignoreIPFIX && IPFIXPacketFactory.TryConstructPacket(rawPacket.RawPacket, rawPacket.Size, rawPacket.SourceAddress, sourceNode, rawPacket.TimeStamp, out packet))
                {
                    IPFIXPacketConstructed(packet);
                    return true;
                }  
            }
            catch (Exception ex)
            {
                _log.Debug("Caught exception when attempting to parse packet", ex);
            }
            // Reached when every factory declined, was ignored or threw; this overwrites whatever
            // a failed factory left in the out parameter.
            packet = null;
            return false;
        }

        /// <summary>
        /// Each wrapper only supplies its protocol's three counter names and its event to
        /// PacketContructed.
        /// </summary>
        private void V1PacketConstructed(IFlowPacket packet)
        {
            PacketContructed(packet, "Netflow V1 Packets Received Per Second", "Netflow V1 Bytes Received Per Second", "Netflow V1 Flows Received Per Second", NetFlowV1PacketConstructed);
        }

        private void V5PacketConstructed(IFlowPacket packet)
        {
            PacketContructed(packet, "Netflow V5 Packets Received Per Second", "Netflow V5 Bytes Received Per Second", "Netflow V5 Flows Received Per Second", NetFlowV5PacketConstructed);
        }

        private void V9PacketConstructed(IFlowPacket packet)
        {
            PacketContructed(packet, "Netflow V9 Packets Received Per Second", "Netflow V9 Bytes Received Per Second", "Netflow V9 Flows Received Per Second", NetFlowV9PacketConstructed);
        }

        private void SFlowPacketV2Constructed(IFlowPacket packet)
        {
            PacketContructed(packet, "sFlow V2 Packets Received Per Second", "sFlow V2 Bytes Received Per Second", "sFlow V2 Flows Received Per Second", SFlowV2PacketConstructed);
        }

        private void SFlowPacketV4Constructed(IFlowPacket packet)
        {
            PacketContructed(packet, "sFlow V4 Packets Received Per Second", "sFlow V4 Bytes Received Per Second", "sFlow V4 Flows Received Per Second", SFlowV4PacketConstructed);
        }

        private void SFlowPacketV5Constructed(IFlowPacket packet)
        {
            PacketContructed(packet, "sFlow V5 Packets Received Per Second", "sFlow V5 Bytes Received Per Second", "sFlow V5 Flows Received Per Second", SFlowV5PacketConstructed);
        }

        private void IPFIXPacketConstructed(IFlowPacket packet)
        {
            PacketContructed(packet, "IPFIX Packets Received Per Second", "IPFIX Bytes Received Per Second", "IPFIX Flows Received Per Second", NetFlowIPFIXPacketConstructed);
        }

        /// <summary>
        /// Does the work shared by all protocols. A packet with 30 records and 1464 bytes adds 1 to
        /// the packets counter, 1464 to the bytes counter, and 30 each to the flows counter and the
        /// two shared PDU counters.
        /// </summary>
        private void PacketContructed(IFlowPacket packet, string counterPacketPerSec, string counterBytPerSec, string counterFlowPerSec, EventHandler<PacketConstructedEventArgs> fireEvent)
        {
            int records = packet.PDURecordCount;
            int size = packet.PacketSize;

            if (!CountersDisabled)
            {              
                SWPerfMonCounters.IncrementCounter(counterPacketPerSec, 1);
                SWPerfMonCounters.IncrementCounter(counterBytPerSec, size);
                SWPerfMonCounters.IncrementCounter(counterFlowPerSec, records);
                // These two counters take the record count from every protocol, so they hold the
                // total across all protocols.
                SWPerfMonCounters.IncrementCounter("PDUs Received Per Second", records);
                SWPerfMonCounters.IncrementCounter("PDUs Received", records);  
            }
            
            // The event field is null when no handler is subscribed. Because the delegate arrives
            // as a parameter, it is a snapshot, and a later unsubscribe cannot null it between
            // this check and the call.
            if (fireEvent != null)
            {
                fireEvent(this, new PacketConstructedEventArgs(records, size));
            }
        }
    }
}
