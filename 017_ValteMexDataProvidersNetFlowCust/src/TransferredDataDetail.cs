/*
 * Registers the NTA.TransferredDataDetail entity on the shared detail base class, with a new
 * TransferredDataDAL created on each GetReportingDAL call as its data source.
 */
namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    using ValteMex.Netflow.Reporting.ReportingDAL;

    internal class TransferredDataDetail : Base.CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get { return "NTA.TransferredDataDetail"; }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new TransferredDataDAL();
        }
    }
}
