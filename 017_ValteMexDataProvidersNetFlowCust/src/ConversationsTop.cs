/*
 * Serves entity NTA.ConversationsTop by giving the inherited top flow a new ConversationsDAL,
 * whose top records for the NSF filter and Limit become tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    internal class ConversationsTop : CustomEntityBaseTop
    {
        public override string EntityName
        {
            get { return "NTA.ConversationsTop"; }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new ConversationsDAL();
        }
    }
}
