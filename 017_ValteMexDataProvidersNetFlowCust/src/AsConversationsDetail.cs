/*
 * Serves entity NTA.AsConversationsDetail by passing the detail flow's NSF filter, direction flags
 * and top keys to a new AutonomousSystemConversationsDAL and mapping its detail records onto
 * tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class AsConversationsDetail : CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get
            {
                return "NTA.AsConversationsDetail";
            }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new AutonomousSystemConversationsDAL();
        }
    }
}
