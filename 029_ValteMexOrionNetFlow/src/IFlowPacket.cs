/*
 * A flow packet that enumerates its IFlowPDU records and also returns them by index, plus header
 * data: version, flow type, sequence, uptime, size, timestamp and reporting IP.
 */
using System;
using System.Collections.Generic;
using System.Security;

namespace ValteMex.Orion.NetFlow
{
    internal interface IFlowPacket : IEnumerable<IFlowPDU>
    {
        long FlowSequence { get; }
        IFlowPDU GetPDU(int PDUNumber);
        int PacketSize { get; }
        DateTime PacketTimeStamp { get; }
        int PDURecordCount { get; }
        long ReportingIP { get; }
        string ReportingIPAsString { get; }
        long SysUpTime { get; }
        int Version { get; }
        NetFlowType FlowType { get; }
    }
}
