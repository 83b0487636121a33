/*
 * Serves entity NTA.ConversationTotalBytesTop by giving the inherited top flow a new
 * ConversationTotalBytesDAL, whose top records for the NSF filter become tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities {
    internal class ConversationTotalBytesTop : CustomEntityBaseTop {
        public override string EntityName {
            get { return "NTA.ConversationTotalBytesTop"; }
        }

        protected override ReportingDALBase GetReportingDAL() {
            return new ConversationTotalBytesDAL();
        }
    }
}
