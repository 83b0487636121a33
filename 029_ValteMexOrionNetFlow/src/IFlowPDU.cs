using System;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Represents a single cached Netflow entry. Cached flow entries are sent by an exporting device (router) for
    /// each critical, informational, or dropped flow the device encountered. While passively monitoring network traffic,
    /// we only care about a small subset of the fields available in the cached flows. The primary bits of info are
    /// source and destination address, port number, and number of bytes. 
    /// </summary>
    internal interface IFlowPDU
    {
        /// <summary>
        /// Dotted string format of the destination IP address found in the flow.
        /// </summary>
        string DestinationIPAddress { get; }
        /// <summary>
        /// double сonversion of the destination IP Address.
        /// </summary>
        double DestinationIPAddressToDouble { get; }
        /// <summary>
        /// Convert the destinationIPAddress to an unsigned int
        /// </summary>
        uint DestinationIPAddressToUInt { get; }
        /// <summary>
        /// The destination port found in the flow.
        /// </summary>
        int DestinationPort { get; }

        /// <summary>
        /// The interface that ingress flow data was received on. 
        /// </summary>
        int InputIfIndex { get; }

        /// <summary>
        /// Ths value of the protocol for the flow, as recorded by the exporter
        /// </summary>
        byte IPProtocolType { get; }

        /// <summary>
        /// The number of bytes/octets in the network layer protocol data unit,
        /// including IP headers but excluding linke, bridging, and encapsulation levels.
        /// </summary>
        long NumberOfLayer3Octets { get; }

        /// <summary>
        /// The number of packets reported in a single pdu.
        /// </summary>
        long NumberOfPackets { get; }

        /// <summary>
        /// Index of the interface flow packets are sent out.
        /// </summary>
        int OutputIfIndex { get; }

        /// <summary>
        /// Contains the IP address for the reporting device. If IP address on the device is 10.199.53.2 then
        /// the value held in this property will be (10*256^3) + (199*256^2) + (53 *256) + 2.
        /// </summary>
        long ReportingIP { get; }

        /// <summary>
        /// Dotted string format of the source IP address found in the flow.
        /// </summary>
        string SourceIPAddress { get; }

        /// <summary>
        /// double сonversion of the source IP Address.
        /// </summary>
        double SourceIPAddressToDouble { get; }

        /// <summary>
        /// Convert the sourceIPAddress to an unsigned int
        /// </summary>
        uint SourceIPAddressToUInt { get; }

        /// <summary>
        /// The source port found in the flow.
        /// </summary>
        int SourcePort { get; }

        /// <summary>
        /// The type of service byte (IP_TOS) contained in the flow.
        /// </summary>
        short TOS { get; }

        ///<summary>
        /// The AS of the originator of the flow
        ///</summary>
        int SourceAS { get; }
        ///<summary>
        /// The AS of the destination of the flow
        ///</summary>
        int DestinationAS { get; }
    }
}
