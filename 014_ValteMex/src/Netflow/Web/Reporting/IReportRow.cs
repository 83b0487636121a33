namespace ValteMex.Netflow.Web.Reporting
{
    /// <summary>
    /// A row of a report table: the item's key and name and its bytes.
    /// </summary>
    public interface IReportRow
    {
        object Key { get; }

        string Name { get; }

        long TotalBytes { get; }
    }
}
