using System;

namespace ValteMex.Netflow.Reporting.Filters
{
    /// <summary>
    /// Which filters a WHERE clause takes: those on the flow rows themselves (Flow), those that
    /// need the correlation join (Join), and the native filter of the entity queried (Native).
    /// </summary>
    [Flags]
    public enum WhichFilterApply
    {
        Flow = 1,
        Join = 2,
        Native = 4
    }
}
