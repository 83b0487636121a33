/*
 * Registers the NTA.ProtocolsDetail entity on the shared detail base class, with a new
 * ProtocolsDAL created on each GetReportingDAL call as its data source.
 */
namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    using ValteMex.Netflow.Reporting.ReportingDAL;

    internal class ProtocolsDetail : Base.CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get { return "NTA.ProtocolsDetail"; }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new ProtocolsDAL();
        }
    }
}
