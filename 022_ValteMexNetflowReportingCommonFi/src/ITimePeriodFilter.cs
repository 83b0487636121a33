using System;
using ValteMex.Netflow.Common.LocalizedExceptions;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// Filter which defines start and end time for netflow data.
    /// </summary>
    public interface ITimePeriodFilter : INetflowFilter
    {
        /// <summary>
        /// Gets the Start time.
        /// </summary>
        DateTime StartTime { get; }

        /// <summary>
        /// Gets the End time.
        /// </summary>
        DateTime EndTime { get; }       
    }
}
