/*
 * Serves entity NTA.ProtocolsTop: the inherited top flow checks the NSF filter and asks a new
 * ProtocolsDAL for top records, which are then mapped onto tuples by field name.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class ProtocolsTop : CustomEntityBaseTop
    {
        public override string EntityName
        {
            get
            {
                return "NTA.ProtocolsTop";
            }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new ProtocolsDAL();
        }

    }
}
