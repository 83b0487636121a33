/*
 * Registers the NTA.DomainsDetail entity on the shared detail base class, with a new DomainsDAL
 * created on each GetReportingDAL call as its data source.
 */
namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    using ValteMex.Netflow.Reporting.ReportingDAL;

    internal class DomainsDetail : Base.CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get { return "NTA.DomainsDetail"; }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new DomainsDAL();
        }
    }
}
