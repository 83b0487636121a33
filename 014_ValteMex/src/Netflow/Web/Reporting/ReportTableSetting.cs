namespace ValteMex.Netflow.Web.Reporting
{
    /// <summary>
    /// How a detail table is charted.
    /// </summary>
    public class ReportTableSetting
    {
        public ReportTableSetting(string chartColumnName)
        {
            ChartColumnName = chartColumnName;
        }

        public string ChartColumnName { get; set; }
    }
}
