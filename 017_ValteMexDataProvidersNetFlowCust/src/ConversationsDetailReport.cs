/*
 * Serves entity NTA.ConversationsDetailReport by giving the inherited detail flow a new
 * ConversationDetailsReportDAL, whose detail records for the NSF filter and arguments become
 * tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    internal class ConversationsDetailReport : CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get { return "NTA.ConversationsDetailReport"; }
        }

        protected override ReportingDALBase GetReportingDAL() {
            return new ConversationDetailsReportDAL();
        }        
    }
}
