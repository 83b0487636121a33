/*
 * Reads an SNMP table into a map from one interface index to another. A subclass fixes the table
 * OID and request ID. GetSnmpRequest asks for a subtree walk of that OID, and
 * BuildInterfaceMappingFromSnmpResult parses the returned rows against the same OID.
 */
using ValteMex.Orion.Core.Jobs2;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.NetFlow.SNMP;
using System;
using System.Collections.Generic;
using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow.InterfaceMappings
{
    internal abstract class InterfaceMappingSimpleFlowToSnmp : IInterfaceMappingType
    {
        private readonly string mappingTableOid;
        private readonly Guid requestId;

        protected InterfaceMappingSimpleFlowToSnmp(string mappingTableOid, Guid requestId)
        {
            this.mappingTableOid = mappingTableOid;
            this.requestId = requestId;
        }

        public Guid RequestId
        {
            get { return requestId; }
        }

        public SnmpRequest GetSnmpRequest()
        {
            return new SnmpRequest { OID = this.mappingTableOid, RequestType = SnmpRequestType.GetSubtree, RequestID = this.RequestId };
        }

        private static Log log = new Log();

        public Dictionary<int, int> BuildInterfaceMappingFromSnmpResult(SnmpResult snmpResult)
        {
            log.DebugFormat("Building interfaces mapping, snmpResult count: {0}", snmpResult.OIDs.Count);

            Dictionary<int, int> result = null;

            SnmpResultTable table = new SnmpResultTable(this.mappingTableOid, snmpResult);

            result = new Dictionary<int, int>();


            foreach (SnmpResultRow row in table.Rows)
            {
                // The row's first index suffix becomes the key and its value the target;
                // non-numeric text makes Int32.Parse throw.
                int soorce = Int32.Parse(row.SuffValue1);
                int dest = Int32.Parse(row.Value);

                // Add throws on a repeated key, which aborts the whole mapping.
                result.Add(soorce, dest);
            }

            log.Debug("Interfaces mapping built.");

            return result;
        }
    }
}
