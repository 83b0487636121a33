/*
 * Pairs the SNMP requests with their polling interval; a default value has null requests and a
 * zero interval.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.SNMP
{
    public struct SnmpJobRequestDescription
    {
        public IEnumerable<SnmpRequest> SnmpRequests;
        public TimeSpan Interval;
    }
}
