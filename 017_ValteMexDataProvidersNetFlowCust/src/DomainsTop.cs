/*
 * Serves entity NTA.DomainsTop: the inherited top flow checks the NSF filter and asks a new
 * DomainsDAL for top records, which are then mapped onto tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class DomainsTop : CustomEntityBaseTop
    {
        public override string EntityName
        {
            get
            {
                return "NTA.DomainsTop";
            }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new DomainsDAL();
        }
    }
}
