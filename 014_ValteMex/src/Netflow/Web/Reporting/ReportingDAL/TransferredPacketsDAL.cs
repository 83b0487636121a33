namespace ValteMex.Netflow.Web.Reporting.ReportingDAL
{
    /// <summary>
    /// The total packets the filters select.
    /// </summary>
    public class TransferredPacketsDAL : TransferredDataDAL
    {
        public TransferredPacketsDAL() : base("Packets")
        {
        }
    }
}
