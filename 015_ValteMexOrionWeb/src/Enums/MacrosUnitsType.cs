/*
 * Unit kinds for macro values: short byte, long byte, and bps.
 */
namespace ValteMex.Orion.Web.Enums
{
    public enum MacrosUnitsType
    {
        ShortByte,
        LongByte,
        bps
    }
}
