/*
 * Serves entity NTA.ApplicationsDetail: the inherited detail flow builds the NSF filter from the
 * query, gets detail records from a new ApplicationsDAL and maps them onto tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class ApplicationsDetail : CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get
            {
                return "NTA.ApplicationsDetail";
            }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new ApplicationsDAL();
        }
    }
}
