namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// The SNMP version of a node; the values are those of the Nodes.SNMPVersion column. SNMP2 and SNMP2C name
    /// the same version.
    /// </summary>
    public enum SNMPVersion
    {
        None = 0,
        SNMP1 = 1,
        SNMP2 = 2,
        SNMP2C = SNMP2,
        SNMP3 = 3
    }
}
