using System;

namespace ValteMex.Netflow.Web.Reporting
{
    /// <summary>
    /// A row of a detail table: the bytes of one item in the interval that starts at Time.
    /// </summary>
    public interface IReportDetailRow : IReportRow
    {
        DateTime Time { get; }
    }
}
