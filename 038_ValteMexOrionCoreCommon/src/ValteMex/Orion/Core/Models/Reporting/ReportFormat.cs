namespace ValteMex.Orion.Core.Models.Reporting
{
    /// <summary>
    /// Output format of a report.
    /// </summary>
    public enum ReportFormat
    {
        Html,
        Csv,
        Text,
        Xls,
        Xml
    }
}
