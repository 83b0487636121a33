/*
 * Configures the inherited mapping with one fixed OID string and Guid.Empty. All behaviour comes
 * from the base class.
 */
using System;

namespace ValteMex.Orion.NetFlow.InterfaceMappings
{
    internal class InterfaceMappingNetStream : InterfaceMappingSimpleFlowToSnmp
    {
        public InterfaceMappingNetStream()
            : base("1.3.6.1.4.1.2011.5.25.110.1.2.1.2", Guid.Empty)
        {
        }
    }
}
