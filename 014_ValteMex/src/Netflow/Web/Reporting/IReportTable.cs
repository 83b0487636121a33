using System.Data;

namespace ValteMex.Netflow.Web.Reporting
{
    /// <summary>
    /// A Top-N table: its rows, the bytes of all traffic in the period and the traffic outside the top rows.
    /// </summary>
    public interface IReportTable : IReportBaseTable
    {
        double TotalBytes { get; }

        DataTable OtherTrafficTable { get; }
    }
}
