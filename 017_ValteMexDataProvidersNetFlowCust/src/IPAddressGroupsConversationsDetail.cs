/*
 * Serves entity NTA.IPAddressGroupsConversationsDetail by giving the inherited detail flow a new
 * IPGroupsConversationsDAL, whose detail records for the NSF filter and top keys become tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class IPAddressGroupsConversationsDetail : CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get
            {
                return "NTA.IPAddressGroupsConversationsDetail";
            }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new IPGroupsConversationsDAL();
        }
    }
}
