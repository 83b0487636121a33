/*
 * Immutable record of how many PDUs a receiver reported as monitored and unmonitored, with the
 * update time. The constructor takes the monitored count before the unmonitored one, unlike the
 * field order.
 */
namespace ValteMex.Netflow.Web
{
    using System;

    using ValteMex.Netflow.Common;

    public struct UnmonitoredPortStruct
    {
        public readonly int UnmonitoredPDUCount;
        public readonly int MonitoredPDUCount;
        public readonly string RecieverID;
        public readonly DateTime LastUpdate;
        public UnmonitoredPortStruct(string recieverID,int monitoredPDU, int unmonitoredPDU, DateTime lastUpdate)
        {
            this.UnmonitoredPDUCount = unmonitoredPDU;
            this.LastUpdate = lastUpdate;
            this.MonitoredPDUCount = monitoredPDU;
            this.RecieverID = recieverID;
        }
    }
}
