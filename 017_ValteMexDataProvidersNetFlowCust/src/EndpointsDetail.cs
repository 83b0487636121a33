/*
 * Registers the NTA.EndpointsDetail entity on the shared detail base class, backed by a new
 * HostsDAL per call, so the entity name and DAL name differ.
 */
namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    using ValteMex.Netflow.Reporting.ReportingDAL;

    internal class EndpointsDetail : Base.CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get { return "NTA.EndpointsDetail"; }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new HostsDAL();
        }
    }
}
