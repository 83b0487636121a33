/*
 * Serves entity NTA.IPAddressGroupsDetail by giving the inherited detail flow a new IPGroupsDAL,
 * whose detail records for the NSF filter and top keys become tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class IPAddressGroupsDetail : CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get
            {
                return "NTA.IPAddressGroupsDetail";
            }
        }
        protected override ReportingDALBase GetReportingDAL()
        {
            return new IPGroupsDAL();
        }
    }
}
