using System;

namespace ValteMex.Netflow.Web.Reporting
{
    /// <summary>
    /// The optional columns that a unified Top-N legend shows.
    /// </summary>
    [Flags]
    public enum TopUnifiedReportColumnsVisibility
    {
        None = 0,
        Percent = 1,
        Utilization = 2
    }
}
