/*
 * Serves entity NTA.IPAddressGroupsConversationsTop by giving the inherited top flow a new
 * IPGroupsConversationsDAL, whose top records for the NSF filter, Limit and TopKey become tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class IPAddressGroupsConversationsTop : CustomEntityBaseTop
    {
        public override string EntityName
        {
            get
            {
                return "NTA.IPAddressGroupsConversationsTop";
            }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new IPGroupsConversationsDAL();
        }
    }
}
