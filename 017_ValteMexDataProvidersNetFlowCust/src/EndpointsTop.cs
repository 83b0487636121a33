/*
 * Registers the NTA.EndpointsTop entity on the shared top base class, backed by a new HostsDAL per
 * call, the same DAL that EndpointsDetail uses.
 */
namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    using ValteMex.Netflow.Reporting.ReportingDAL;

    internal class EndpointsTop : Base.CustomEntityBaseTop
    {
        public override string EntityName
        {
            get { return "NTA.EndpointsTop"; }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new HostsDAL();
        }
    }
}
