/*
 * Serves entity NTA.AsConversationsTop: the inherited top flow checks the NSF filter, then asks a
 * new AutonomousSystemConversationsDAL for top records, passing Limit, Tx, Rx, TopKey and the
 * global percentages setting.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class AsConversationsTop : CustomEntityBaseTop
    {
        public override string EntityName
        {
            get
            {
                return "NTA.AsConversationsTop";
            }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new AutonomousSystemConversationsDAL();
        }
    }
}
