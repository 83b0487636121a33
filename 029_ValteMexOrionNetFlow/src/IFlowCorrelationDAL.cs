/*
 * Inserts or updates DNS host objects one at a time or in lists, checks expiry against a TimeSpan
 * threshold, and writes active endpoints from an IDataReader; the insert can optionally fire a
 * trigger.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.Orion.NetFlow
{
    internal interface IFlowCorrelationDAL
    {
        void CheckExpired(TimeSpan checkThreshold);
        void InsertHost(DNSObject dnsobj);
        void InsertHosts(IList<DNSObject> dnsObjects);
        void UpdateHost(DNSObject dnsobj);
        void UpdateHosts(IList<DNSObject> dnsObjects);
        void InsertActiveEndpoints(IDataReader reader, bool fireTrigger);
        void UpdateActiveEndpoints(IDataReader reader);
    }
}
