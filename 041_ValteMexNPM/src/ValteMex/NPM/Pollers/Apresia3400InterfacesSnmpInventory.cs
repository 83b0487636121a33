using System.Collections.Generic;
using System.Linq;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.NPM.Pollers
{
    /// <summary>
    /// Apresia 3400 switches repeat the ifTable rows of some ports in their answers; this routine keeps
    /// the first row of each instance.
    /// </summary>
    public class Apresia3400InterfacesSnmpInventory : Interface.Discovery.InterfacesSnmpInventory
    {
        protected override List<COID> Walk(SnmpSession session, string column)
        {
            return session.Walk(column).GroupBy(oid => oid.OID).Select(g => g.First()).ToList();
        }
    }
}
