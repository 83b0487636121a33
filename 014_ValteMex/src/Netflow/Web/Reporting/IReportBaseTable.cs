namespace ValteMex.Netflow.Web.Reporting
{
    /// <summary>
    /// A report table: the column that keys its rows and the time period it covers.
    /// </summary>
    public interface IReportBaseTable
    {
        string KeyColumn { get; }

        TimePeriodUiDbInfo Period { get; set; }
    }
}
