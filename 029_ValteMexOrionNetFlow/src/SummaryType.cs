/*
 * Summary granularity: hourly is zero and daily is one.
 */
namespace ValteMex.Orion.NetFlow
{
    internal enum SummaryType
    {
        Hourly = 0,
        Daily = 1
    }
}
