/*
 * Holds the text names of the receiver's counters, grouped into nested classes for IPFIX, NetFlow
 * and sFlow. It also holds the Windows service name and display name, a default NetFlow port and a
 * database timeout value. Because these strings are the counter names themselves, editing one
 * renames that counter everywhere it is referenced.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    internal static class GlobalConstants
    {
        /// <summary>
        /// A mutable static field rather than a const, so code can reassign it at run time and
        /// every reader sees the new value.
        /// </summary>
        public static int DBTimeOut = 30;

        // Internal counter names
        internal const string PDU_RECEIVED_PER_SECOND = "PDUs Received Per Second";
        internal const string PDU_RECEIVED = "PDUs Received";
        internal const string PDU_PROCESSED = "PDUs Processed";
        internal const string PDU_PROCESSED_PER_SECOND = "PDUs Processed Per Second";
        internal const string PACKETS_RECEIVED_PER_SECOND = "Packets Received Per Second";
        internal const string PACKETS_RECEIVED = "Packets Received";
        internal const string BYTES_PER_SECOND = "Bytes Per Second";
        internal const string COLLAPSED_PER_SECOND = "Collapsed Records Per Second";
        internal const string TOTAL_COLLAPSED = "Total Collapsed Records";
        internal const string PDU_DROPPED_UNMONITORED_INTERFACE = "PDU Dropped: Unmonitored Interface";
        internal const string PDU_DROPPED_UNMANAGED_INTERFACE = "PDU Dropped: Unmanaged Interface";
        internal const string PDU_DROPPED_UNMONITORED_PROTOCOL = "PDU Dropped: Unmonitored Protocol";
        internal const string PDU_DROPPED_UNMONITORED_PORT = "PDU Dropped: Unmonitored Port";

        /// <summary>
        /// Each drop counter names its reason after the colon, so the reason text is part of the
        /// counter's identity.
        /// </summary>
        internal const string PDU_DROPPED_BY_LIMITER = "PDU Dropped: By Limiter";
        internal const string PACKET_DROPPED_UNMANAGED_NODE = "Packet Dropped: Unmanaged Node";
        internal const string PACKET_DROPPED_UNMONITORED_NODE = "Packet Dropped: Unmonitored Node";
        internal const string PACKET_DROPPED_UNRECOGNIZED = "Packet Dropped: Unrecognized/Ignored Format";
        internal const string PACKET_DROPPED_NONPRIMARYIPADDRESS = "Packet Dropped: Non-primary IP address";

        /// <summary>
        /// These two count the same drops caused by insufficient performance, one in bytes and one
        /// in packets.
        /// </summary>
        internal const string BYTES_DROPPED_PERFORMANCE_REASON = "Bytes of Packets Dropped: Insufficient performance";
        internal const string PACKETS_DROPPED_PERFORMANCE_REASON = "Packets Dropped: Insufficient performance";

        internal const string LISTENER_MEMORY_POOL_USED = "Listener memory pool usage";

        //NetFlow Service Name
        internal const string ServiceName = "ValteMexNetFlowReceiverService";
        /// <summary>
        /// Human-readable name shown alongside the ServiceName key above.
        /// </summary>
        internal const string ServiceDisplayName = "ValteMex NetFlow Receiver";

        /// <summary>
        /// Each protocol group below carries the same three per-second rates: packets, bytes and
        /// flows.
        /// </summary>
        internal static class IPFIXCounters
        {
            public const string PACKET_PER_SECOND = "IPFIX Packets Received Per Second";
            public const string BYTE_PER_SECOND = "IPFIX Bytes Received Per Second";
            public const string FLOW_PER_SECOND = "IPFIX Flows Received Per Second";
        }

        /// <summary>
        /// One packet, byte and flow triple for each of NetFlow versions 1, 5 and 9.
        /// </summary>
        internal static class NetFlowCounters
        {
            public const string V1_PACKET_PER_SECOND = "Netflow V1 Packets Received Per Second";
            public const string V5_PACKET_PER_SECOND = "Netflow V5 Packets Received Per Second";
            public const string V9_PACKET_PER_SECOND = "Netflow V9 Packets Received Per Second";
            public const string V1_BYTE_PER_SECOND = "Netflow V1 Bytes Received Per Second";
            public const string V5_BYTE_PER_SECOND = "Netflow V5 Bytes Received Per Second";
            public const string V9_BYTE_PER_SECOND = "Netflow V9 Bytes Received Per Second";
            public const string V1_FLOW_PER_SECOND = "Netflow V1 Flows Received Per Second";
            public const string V5_FLOW_PER_SECOND = "Netflow V5 Flows Received Per Second";
            public const string V9_FLOW_PER_SECOND = "Netflow V9 Flows Received Per Second";

        }

        /// <summary>
        /// sFlow versions 2, 4 and 5, with the same three rates each.
        /// </summary>
        internal static class SFlowCounters
        {
            public const string V2_PACKET_PER_SECOND = "sFlow V2 Packets Received Per Second";
            public const string V2_BYTE_PER_SECOND = "sFlow V2 Bytes Received Per Second";
            public const string V2_FLOW_PER_SECOND = "sFlow V2 Flows Received Per Second";
            public const string V4_PACKET_PER_SECOND = "sFlow V4 Packets Received Per Second";
            public const string V4_BYTE_PER_SECOND = "sFlow V4 Bytes Received Per Second";
            public const string V4_FLOW_PER_SECOND = "sFlow V4 Flows Received Per Second";
            public const string V5_PACKET_PER_SECOND = "sFlow V5 Packets Received Per Second";
            public const string V5_BYTE_PER_SECOND = "sFlow V5 Bytes Received Per Second";
            public const string V5_FLOW_PER_SECOND = "sFlow V5 Flows Received Per Second";
        }

        /// <summary>
        /// The IP names cover address lookups: request and response rates, resolved and unresolved
        /// rates, and the sizes of the related queues and caches.
        /// </summary>
        internal const string IP_REQUESTS_PER_SECOND = "IP Requests Per Second";
        internal const string IP_RESPONSES_PER_SECOND = "IP Responses Per Second";
        internal const string IP_RESOLVED_PER_SECOND = "IP Resolved Per Second";
        internal const string IP_UNRESOLVED_PER_SECOND = "IP UnResolved Per Second";
        internal const string IP_UNRESOLVED_CACHE = "IP UnResolved Cache Size";
        internal const string IP_REQUESTS_QUEUED = "IP Requests Queued";
        internal const string IP_RESPONSES_QUEUED = "IP Responses Queued";
        internal const string PACKET_QUEUE_LENGTH = "Raw Packet Queue Length";
        /// <summary>
        /// Queue length counts entries, while this counter reports the queue's size in kilobytes,
        /// as its text says.
        /// </summary>
        internal const string PACKET_QUEUE_SIZE = "Raw Packet Queue Size (KB)";
        internal const string SEARCH_BY_ADDRESSES = "Search By Addresses Set Size";
        internal const string SEARCH_BY_PORTS = "Search By Ports Set Size";
        internal const string INSERT_DNS_CACHE = "Insert Dns Cache";
        internal const string UPDATE_DNS_CACHE = "Update Dns Cache";
        internal const string IP_ADDRESS_CACHE = "IP Address Cache Size";
        internal const string IP_ADDRESS_CACHE_FLUSH_TO_UPDATE = "IP Address Cache Size To Update";
        internal const string IP_ADDRESS_CACHE_FLUSH_TO_INSERT = "IP Address Cache Size To Insert";
        internal const string FLUSH_QUEUE_LENGTH = "Cached Data Queue Length";
        internal const string FLUSH_QUEUE_FLOW_COUNT = "Cached Data Queue Flows Count";
        /// <summary>
        /// Stored as a string, not an int, so callers must parse it before using it as a port
        /// number.
        /// </summary>
        internal const string DEFAULT_NETFLOW_PORT = "2055";
        internal const string PACKET_PROCESSING_SUSPENDED = "Packet processing suspended";

        // cbqos
        internal const string CBQOS_RECEIVED_RESULTS = "CBQoS Results Received";
        /// <summary>
        /// CBQoS results are tracked as received, processed and dropped counts.
        /// </summary>
        internal const string CBQOS_PROCESSED_RESULTS = "CBQoS Results Processed";
        internal const string CBQOS_DROPPED_RESULTS = "CBQoS Results Dropped";
        
        // DNS
        internal const string DNS_RESOLVED_TOTAL = "DNS completed resolves (total)";
        /// <summary>
        /// Unlike most counters above, the DNS pair are running totals rather than per-second
        /// rates.
        /// </summary>
        internal const string DNS_FAILED_TOTAL = "DNS failed resolves (total)";

        // CPU usage
        internal const string PERCENT_PROCESSOR_TIME = "% Processor Time";
        /// <summary>
        /// Paired with PERCENT_PROCESSOR_TIME, this gives the category and counter name of the
        /// standard Windows Process "% Processor Time" counter.
        /// </summary>
        internal const string PERCENT_PROCESSOR_TIME_CATEGORY = "Process";
    }
}
