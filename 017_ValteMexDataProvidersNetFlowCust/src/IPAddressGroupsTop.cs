/*
 * Serves entity NTA.IPAddressGroupsTop: the inherited top flow checks the NSF filter and asks a
 * new IPGroupsDAL for top records, passing Limit, Tx, Rx and the percentages setting.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class IPAddressGroupsTop : CustomEntityBaseTop
    {

        public override string EntityName
        {
            get
            {
                return "NTA.IPAddressGroupsTop";
            }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new IPGroupsDAL();
        }
    }
}
