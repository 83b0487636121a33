using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Orion.NetFlow.Common;
using ValteMex.Orion.NetFlow.Packet_Parsers;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// One NetFlow v9 export datagram (RFC 3954): a 20-byte header, then flowsets. Template flowsets (ID 0)
    /// and options template flowsets (ID 1) update the caches; data flowsets (ID 256 and up) are decoded
    /// through the cached template of the same sender, source ID and template ID, or, for options data,
    /// update the options cache. A datagram whose data flowsets all lack a usable template throws
    /// <see cref="InvalidV9TemplateException"/>.
    /// </summary>
    internal sealed class V9FlowPacket : IFlowPacket
    {
        private const int HeaderSize = 20;
        private const int FlowSetHeaderSize = 4;
        private const ushort TemplateFlowSetId = 0;
        private const ushort OptionsTemplateFlowSetId = 1;
        private const ushort MinDataFlowSetId = 256;

        /// <summary>How long data may come without any valid template before the sender is reported.</summary>
        private static readonly TimeSpan NoTemplateReportDelay = TimeSpan.FromMinutes(15);

        private static readonly Log _log = new Log();
        private static readonly object _notificationLock = new object();
        private static readonly HashSet<string> _invalidTemplatesReported = new HashSet<string>();
        private static readonly Dictionary<IPAddress, DateTime> _dataWithoutTemplateSince = new Dictionary<IPAddress, DateTime>();
        private static readonly HashSet<IPAddress> _noTemplateReported = new HashSet<IPAddress>();

        private readonly List<IFlowPDU> _pdus = new List<IFlowPDU>();
        private readonly int _packetSize;
        private readonly DateTime _timeStamp;
        private readonly long _reportingIP;
        private readonly string _reportingIPAsString;
        private readonly long _sysUpTime;
        private readonly long _flowSequence;
        private readonly uint _sourceId;

        public V9FlowPacket(ArrayFragment<byte> rawPacket, int bufferLength, IPAddress sourceAddress, Node sourceNode,
                            V9TemplateCache templateCache, V9OptionsTemplateCache optionsTemplateCache,
                            V9OptionsCache optionsCache, DateTime timeStamp)
        {
            if (sourceAddress == null)
                throw new ArgumentNullException("sourceAddress");
            if (bufferLength < HeaderSize)
                throw new ArgumentException("Invalid NetFlow v9 packet size", "bufferLength");
            if (CommonPacketHelper.DecodeUInt16(rawPacket, 0) != 9)
                throw new ArgumentException("Not a NetFlow v9 packet", "rawPacket");

            _packetSize = bufferLength;
            _timeStamp = timeStamp;
            _reportingIP = IPAddressConvertor.IPAddressToLong(sourceAddress);
            _reportingIPAsString = sourceAddress.ToString();
            _sysUpTime = CommonPacketHelper.DecodeUInt32(rawPacket, 4);
            _flowSequence = CommonPacketHelper.DecodeUInt32(rawPacket, 12);
            _sourceId = CommonPacketHelper.DecodeUInt32(rawPacket, 16);

            int dataFlowSets = 0;
            int decodedFlowSets = 0;
            ushort missingTemplateId = 0;
            int offset = HeaderSize;
            while (offset + FlowSetHeaderSize <= bufferLength)
            {
                ushort flowSetId = CommonPacketHelper.DecodeUInt16(rawPacket, offset);
                int flowSetLength = CommonPacketHelper.DecodeUInt16(rawPacket, offset + 2);
                if (flowSetLength < FlowSetHeaderSize || offset + flowSetLength > bufferLength)
                {
                    _log.DebugFormat("Truncated flowset {0} at offset {1} in v9 packet from {2}; the rest is dropped.", flowSetId, offset, sourceAddress);
                    break;
                }

                if (flowSetId == TemplateFlowSetId)
                {
                    foreach (V9Template template in V9Template.ParseTemplateFlowSet(rawPacket, offset))
                    {
                        templateCache.UpdateTemplate(template, sourceAddress, _sourceId);
                        if (!template.IsValid)
                            ReportInvalidTemplate(template.TemplateID, sourceAddress, sourceNode);
                    }
                }
                else if (flowSetId == OptionsTemplateFlowSetId)
                {
                    foreach (V9OptionsTemplate template in V9OptionsTemplate.ParseTemplateFlowSet(rawPacket, offset))
                        optionsTemplateCache.UpdateTemplate(template, sourceAddress, _sourceId);
                }
                else if (flowSetId >= MinDataFlowSetId)
                {
                    dataFlowSets++;
                    if (DecodeDataFlowSet(rawPacket, offset, flowSetId, flowSetLength, sourceAddress, templateCache, optionsTemplateCache, optionsCache))
                        decodedFlowSets++;
                    else
                        missingTemplateId = flowSetId;
                }
                // IDs 2-255 are reserved; such flowsets are skipped.
                offset += flowSetLength;
            }

            if (dataFlowSets > 0 && decodedFlowSets == 0)
            {
                CheckNoTemplate(sourceAddress, sourceNode, templateCache);
                throw new InvalidV9TemplateException(string.Format(
                    "NetFlow v9 packet from {0} dropped: no valid template {1} (source ID {2}).", sourceAddress, missingTemplateId, _sourceId));
            }
            if (decodedFlowSets > 0)
            {
                lock (_notificationLock)
                    _dataWithoutTemplateSince.Remove(sourceAddress);
            }
        }

        /// <summary>
        /// Decodes one data flowset; false when no valid template (flow or options) for it is cached.
        /// Padding after the last whole record is ignored.
        /// </summary>
        private bool DecodeDataFlowSet(ArrayFragment<byte> rawPacket, int offset, ushort templateId, int flowSetLength, IPAddress sender,
                                       V9TemplateCache templateCache, V9OptionsTemplateCache optionsTemplateCache, V9OptionsCache optionsCache)
        {
            int end = offset + flowSetLength;
            int position = offset + FlowSetHeaderSize;

            V9Template template;
            if (templateCache.TryGetTemplate(sender, _sourceId, templateId, out template))
            {
                if (!template.IsValid || template.FlowRecordLength == 0)
                    return false;
                for (; position + template.FlowRecordLength <= end; position += template.FlowRecordLength)
                {
                    var buffer = new FlowBuffer(rawPacket, position, template.FlowRecordLength);
                    _pdus.Add(new V9FlowPDU(buffer, this, template, sender, _sourceId, optionsCache));
                }
                return true;
            }

            V9OptionsTemplate optionsTemplate;
            if (optionsTemplateCache.TryGetTemplate(sender, _sourceId, templateId, out optionsTemplate))
            {
                if (!optionsTemplate.IsValid || optionsTemplate.FlowRecordLength == 0)
                    return false;
                var options = new List<V9FlowOptionsPDU>();
                for (; position + optionsTemplate.FlowRecordLength <= end; position += optionsTemplate.FlowRecordLength)
                    options.Add(new V9FlowOptionsPDU(new FlowBuffer(rawPacket, position, optionsTemplate.FlowRecordLength), optionsTemplate));
                optionsCache.UpdateOption(sender, _sourceId, options);
                return true;
            }

            return false;
        }

        /// <summary>Reports an invalid template once per sender and template ID, until the notifications are reset.</summary>
        private static void ReportInvalidTemplate(ushort templateId, IPAddress sender, Node sourceNode)
        {
            if (sourceNode == null)
                return;
            lock (_notificationLock)
            {
                if (!_invalidTemplatesReported.Add(sender + "/" + templateId))
                    return;
            }
            UnknownTrafficNotifier.InvalidTemplateV9(templateId, sourceNode);
        }

        /// <summary>
        /// Reports a sender once when its data has come without any valid template for 15 minutes, until the
        /// notifications are reset.
        /// </summary>
        private static void CheckNoTemplate(IPAddress sender, Node sourceNode, V9TemplateCache templateCache)
        {
            if (sourceNode == null || templateCache.HasValidTemplate(sender))
                return;
            lock (_notificationLock)
            {
                DateTime since;
                if (!_dataWithoutTemplateSince.TryGetValue(sender, out since))
                {
                    _dataWithoutTemplateSince[sender] = DateTime.UtcNow;
                    return;
                }
                if (DateTime.UtcNow - since < NoTemplateReportDelay || !_noTemplateReported.Add(sender))
                    return;
            }
            UnknownTrafficNotifier.NoTemplateReceivedIn15MinutesV9(sourceNode);
        }

        /// <summary>Lets every invalid or missing template be reported again.</summary>
        public static void ResetNotifications()
        {
            lock (_notificationLock)
            {
                _invalidTemplatesReported.Clear();
                _dataWithoutTemplateSince.Clear();
                _noTemplateReported.Clear();
            }
        }

        public long FlowSequence { get { return _flowSequence; } }
        public int PacketSize { get { return _packetSize; } }
        public DateTime PacketTimeStamp { get { return _timeStamp; } }
        public int PDURecordCount { get { return _pdus.Count; } }
        public long ReportingIP { get { return _reportingIP; } }
        public string ReportingIPAsString { get { return _reportingIPAsString; } }
        public long SysUpTime { get { return _sysUpTime; } }
        public int Version { get { return 9; } }
        public NetFlowType FlowType { get { return NetFlowType.NetFlow; } }

        /// <summary>The exporter's source ID (observation domain) from the header.</summary>
        public uint SourceId { get { return _sourceId; } }

        public IFlowPDU GetPDU(int pduNumber)
        {
            if (pduNumber < 0 || pduNumber >= _pdus.Count)
                throw new ArgumentOutOfRangeException("pduNumber", pduNumber, "");
            return _pdus[pduNumber];
        }

        public IEnumerator<IFlowPDU> GetEnumerator()
        {
            return _pdus.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
