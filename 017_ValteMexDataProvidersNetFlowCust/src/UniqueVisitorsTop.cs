using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Reporting;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    /// <summary>
    /// Top unique visitors, reading through the unique-visitors data access class with the shared
    /// Top arguments.
    /// </summary>
    internal class UniqueVisitorsTop : CustomEntityBaseTop
    {
        public override string EntityName
        {
            get { return "NTA.UniqueVisitorsTop"; }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new UniqueVisitorsDAL();
        }
    }
}
