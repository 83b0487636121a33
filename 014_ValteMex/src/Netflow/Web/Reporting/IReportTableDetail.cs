namespace ValteMex.Netflow.Web.Reporting
{
    /// <summary>
    /// A table of values over time, one row per key and interval; TableSetting names the column that is charted.
    /// </summary>
    public interface IReportTableDetail : IReportBaseTable
    {
        ReportTableSetting TableSetting { get; }
    }
}
