namespace ValteMex.Netflow.Web.Reporting.ReportingDAL
{
    /// <summary>
    /// The total bytes the filters select.
    /// </summary>
    public class TransferredBytesDAL : TransferredDataDAL
    {
        public TransferredBytesDAL() : base("Bytes")
        {
        }
    }
}
