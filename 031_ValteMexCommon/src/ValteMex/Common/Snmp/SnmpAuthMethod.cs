/*
 * SNMP authentication choices, with None as the zero default.
 */
namespace ValteMex.Common.Snmp
{
    public enum SnmpAuthMethod
    {
        None = 0,
        MD5 = 1,
        SHA = 2
    }
}
