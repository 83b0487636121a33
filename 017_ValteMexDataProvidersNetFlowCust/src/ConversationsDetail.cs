/*
 * Serves entity NTA.ConversationsDetail: the inherited detail flow builds the NSF filter, sends it
 * with the direction flags and top keys to a new ConversationsDAL, and maps the resulting records.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Logging;
using ValteMex.Netflow.Reporting;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class ConversationsDetail : CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get
            {
                return "NTA.ConversationsDetail";
            }
        }
        protected override ReportingDALBase GetReportingDAL()
        {
            return new ConversationsDAL();
        }
    }
}
