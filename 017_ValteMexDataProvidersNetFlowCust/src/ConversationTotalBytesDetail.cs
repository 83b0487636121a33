/*
 * Serves entity NTA.ConversationTotalBytesDetail by giving the inherited detail flow a new
 * ConversationTotalBytesDAL, whose detail records become tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities {
    internal class ConversationTotalBytesDetail : CustomEntityBaseDetail {
        public override string EntityName {
            get { return "NTA.ConversationTotalBytesDetail"; }
        }

        protected override ReportingDALBase GetReportingDAL() {
            return new ConversationTotalBytesDAL();
        }
    }
}
