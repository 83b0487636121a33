/*
 * One kind of interface mapping: its request id, the SNMP request it sends, and how it builds an
 * index-to-index map from the SNMP result.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.InterfaceMappings
{
    internal interface IInterfaceMappingType
    {
        Guid RequestId { get; }
        SnmpRequest GetSnmpRequest();
        Dictionary<int, int> BuildInterfaceMappingFromSnmpResult(SnmpResult snmpResult);
    }
}
