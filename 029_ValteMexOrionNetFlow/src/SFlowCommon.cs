using System;
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Helpers shared by the sFlow datagram parsers.
    /// </summary>
    internal static class SFlowCommon
    {
        /// <summary>
        /// Removes every PDU that reports the same flow as one before it (same addresses, ports, protocol,
        /// ToS, interfaces and counts), keeping the order of the rest.
        /// </summary>
        public static void RemoveDuplicatePDUs<T>(List<T> pdus) where T : IFlowPDU
        {
            var seen = new HashSet<Tuple<uint, uint, int, int, byte, short, Tuple<int, int, long, long>>>();
            pdus.RemoveAll(pdu => !seen.Add(Tuple.Create(
                pdu.SourceIPAddressToUInt, pdu.DestinationIPAddressToUInt, pdu.SourcePort, pdu.DestinationPort,
                pdu.IPProtocolType, pdu.TOS,
                Tuple.Create(pdu.InputIfIndex, pdu.OutputIfIndex, pdu.NumberOfLayer3Octets, pdu.NumberOfPackets))));
        }
    }
}
