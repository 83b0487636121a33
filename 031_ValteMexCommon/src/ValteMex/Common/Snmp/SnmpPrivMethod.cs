/*
 * SNMP privacy (encryption) choices, with None as the zero default.
 */
namespace ValteMex.Common.Snmp
{
    public enum SnmpPrivMethod
    {
        None = 0,
        DES = 1,
        AES = 2,
        AES192 = 3,
        AES256 = 4
    }
}
