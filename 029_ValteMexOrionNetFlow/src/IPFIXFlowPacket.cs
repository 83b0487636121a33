/*
 * Parses one IPFIX message into flow records while it is being constructed. The header fields are
 * read first. The sets are then walked in order: template sets go into the shared
 * IPFIXTemplateCache, keyed by sender, observation domain and template ID, and data sets are cut
 * into fixed-length records, each wrapped in an IPFIXFlowPDU that refers back to this packet.
 * Template sets update the cache before any later set is read, so a data set can use a template
 * sent earlier in the same message. After construction the packet is only read, through GetPDU or
 * by enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using ValteMex.Logging;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// One IPFIX message (RFC 7011): a 16-byte header, then sets. Template sets (ID 2) update the cache;
    /// data sets (ID 256 and up) are decoded through the cached template of the same exporter, observation
    /// domain and template ID. Options template sets (ID 3) and the data they describe are skipped. A message
    /// whose data sets all lack a valid template throws <see cref="IPFIXTemplateException"/>.
    /// </summary>
    internal sealed class IPFIXFlowPacket : IFlowPacket
    {
        /// <summary>
        /// The header fields are read at offsets 0 (version), 2 (message length), 4 (export time),
        /// 8 (sequence) and 12 (observation domain).
        /// </summary>
        private const int HeaderSize = 16;
        /// <summary>
        /// Every set starts with a two-byte ID and a two-byte length, and that length counts these
        /// four bytes too, so a valid set is never shorter than 4.
        /// </summary>
        private const int SetHeaderSize = 4;
        private const ushort TemplateSetId = 2;
        /// <summary>
        /// Set IDs other than 2 and below 256 match neither branch of the loop and are stepped over
        /// by their length.
        /// </summary>
        private const ushort MinDataSetId = 256;

        private static readonly Log _log = new Log();
        /// <summary>
        /// Holds "address/templateID" keys shared by all instances; it is guarded by locking the
        /// set itself, and ResetNotifications clears it for every exporter at once.
        /// </summary>
        private static readonly HashSet<string> _invalidTemplatesReported = new HashSet<string>();

        private readonly List<IFlowPDU> _pdus = new List<IFlowPDU>();
        private readonly int _packetSize;
        private readonly DateTime _timeStamp;
        private readonly long _reportingIP;
        private readonly string _reportingIPAsString;
        private readonly long _exportTime;
        private readonly long _flowSequence;
        private readonly uint _observationDomainId;

        public IPFIXFlowPacket(ArrayFragment<byte> rawPacket, int bufferLength, IPAddress sourceAddress, Node sourceNode,
                               IPFIXTemplateCache templateCache, DateTime timeStamp)
        {
            if (sourceAddress == null)
                throw new ArgumentNullException("sourceAddress");
            if (bufferLength < HeaderSize)
                throw new ArgumentException("Invalid IPFIX packet size", "bufferLength");
            // Any version other than 10 throws before a single field is stored.
            if (CommonPacketHelper.DecodeUInt16(rawPacket, 0) != 10)
                throw new ArgumentException("Not an IPFIX packet", "rawPacket");

            // The message length in the header bounds the sets; a datagram cut short is read as far as it goes.
            int messageLength = Math.Min(CommonPacketHelper.DecodeUInt16(rawPacket, 2), bufferLength);
            // PacketSize is the received datagram length, not the header's length. If the header
            // says 100 and 1200 bytes arrived, sets are read up to byte 100 but PacketSize is
            // 1200.
            _packetSize = bufferLength;
            _timeStamp = timeStamp;
            _reportingIP = IPAddressConvertor.IPAddressToLong(sourceAddress);
            _reportingIPAsString = sourceAddress.ToString();
            _exportTime = CommonPacketHelper.DecodeUInt32(rawPacket, 4);
            _flowSequence = CommonPacketHelper.DecodeUInt32(rawPacket, 8);
            _observationDomainId = CommonPacketHelper.DecodeUInt32(rawPacket, 12);

            // missingTemplateId keeps only the last data set ID that failed, and only that ID goes
            // into the exception.
            int dataSets = 0;
            int decodedSets = 0;
            int missingTemplateId = 0;
            int offset = HeaderSize;
            // Fewer than four bytes left cannot hold a set header, so trailing bytes like that are
            // ignored.
            while (offset + SetHeaderSize <= messageLength)
            {
                ushort setId = CommonPacketHelper.DecodeUInt16(rawPacket, offset);
                int setLength = CommonPacketHelper.DecodeUInt16(rawPacket, offset + 2);
                // A length below 4 would not move the offset forward (0 would loop forever), and
                // one past the message would read out of bounds, so either ends the walk; records
                // already added are kept.
                if (setLength < SetHeaderSize || offset + setLength > messageLength)
                {
                    _log.DebugFormat("Truncated set {0} at offset {1} in IPFIX message from {2}; the rest is dropped.", setId, offset, sourceAddress);
                    break;
                }

                if (setId == TemplateSetId)
                {
                    // Every template is stored, valid or not, so an invalid resend replaces a
                    // valid one and the data sets of that ID stop being decoded.
                    foreach (IPFIXTemplate template in IPFIXTemplate.ResolveTemplateDataSet(rawPacket, offset))
                    {
                        templateCache.UpdateTemplate(template, sourceAddress, _observationDomainId);
                        if (!template.Valid)
                            ReportInvalidTemplate(template.TemplateID, sourceAddress, sourceNode);
                    }
                }
                else if (setId >= MinDataSetId)
                {
                    dataSets++;
                    IPFIXTemplate template;
                    // A zero FlowDataLength would keep the record loop from advancing, so it
                    // counts as having no template. TryGetTemplate also drops an expired entry.
                    if (templateCache.TryGetTemplate(sourceAddress, _observationDomainId, setId, out template)
                        && template.Valid && template.FlowDataLength > 0)
                    {
                        decodedSets++;
                        int end = offset + setLength;
                        // Records lie end to end, and any tail shorter than one record is skipped.
                        // With a set length of 55 and 12-byte records, four records are read at
                        // offsets 4, 16, 28 and 40, and 3 bytes are left.
                        for (int position = offset + SetHeaderSize; position + template.FlowDataLength <= end; position += template.FlowDataLength)
                            _pdus.Add(new IPFIXFlowPDU(new FlowBuffer(rawPacket, position, template.FlowDataLength), template, this));
                    }
                    else
                    {
                        missingTemplateId = setId;
                    }
                }
                offset += setLength;
            }

            // This throws only when no data set decoded. A message with template sets alone does
            // not throw, and when at least one set decodes, the failed sets are dropped without an
            // error.
            if (dataSets > 0 && decodedSets == 0)
                throw new IPFIXTemplateException(missingTemplateId, string.Format(
                    "No valid template {0} from {1} (observation domain {2}).", missingTemplateId, sourceAddress, _observationDomainId));
        }

        /// <summary>Reports an invalid template once per exporter and template ID, until the notifications are reset.</summary>
        private static void ReportInvalidTemplate(ushort templateId, IPAddress sender, Node sourceNode)
        {
            // With no node, the key is not recorded either, so a later packet that has a node can
            // still report the template.
            if (sourceNode == null)
                return;
            lock (_invalidTemplatesReported)
            {
                // HashSet.Add returns false for a key already present; the notifier is called
                // after the lock is released.
                if (!_invalidTemplatesReported.Add(sender + "/" + templateId))
                    return;
            }
            UnknownTrafficNotifier.InvalidTemplateIPFix(templateId, sourceNode);
        }

        /// <summary>Lets every invalid template be reported again.</summary>
        public static void ResetNotifications()
        {
            lock (_invalidTemplatesReported)
                _invalidTemplatesReported.Clear();
        }

        public long FlowSequence { get { return _flowSequence; } }
        public int PacketSize { get { return _packetSize; } }
        public DateTime PacketTimeStamp { get { return _timeStamp; } }
        public int PDURecordCount { get { return _pdus.Count; } }
        public long ReportingIP { get { return _reportingIP; } }
        public string ReportingIPAsString { get { return _reportingIPAsString; } }
        /// <summary>IPFIX has no uptime; this is the export time (seconds since 1970) from the header.</summary>
        public long SysUpTime { get { return _exportTime; } }
        public int Version { get { return 10; } }
        public NetFlowType FlowType { get { return NetFlowType.IPFIX; } }

        public IFlowPDU GetPDU(int pduNumber)
        {
            // Valid numbers run from 0 to PDURecordCount − 1.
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
