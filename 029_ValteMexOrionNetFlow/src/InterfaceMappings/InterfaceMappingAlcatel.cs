/*
 * Configures the shared flow-to-SNMP interface mapping with one fixed table OID and a fixed
 * request identifier.
 */
using System;

namespace ValteMex.Orion.NetFlow.InterfaceMappings
{
    internal class InterfaceMappingAlcatel : InterfaceMappingSimpleFlowToSnmp
    {
        public InterfaceMappingAlcatel()
            : base("1.3.6.1.4.1.6527.3.1.2.3.37.1.2", new Guid("10D6B5FD-AFB5-47BB-9EE2-012A47095B68"))
        {
        }
    }
}
