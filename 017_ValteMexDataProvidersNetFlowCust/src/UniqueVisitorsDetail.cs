/*
 * Registers the NTA.UniqueVisitorsDetail entity on the shared detail base class, with a new
 * UniqueVisitorsDAL created on each GetReportingDAL call as its data source.
 */
namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    using ValteMex.Netflow.Reporting.ReportingDAL;

    internal class UniqueVisitorsDetail : Base.CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get { return "NTA.UniqueVisitorsDetail"; }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new UniqueVisitorsDAL();
        }
    }
}
