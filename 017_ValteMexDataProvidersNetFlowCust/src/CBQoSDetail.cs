/*
 * Serves entity NTA.CBQoSDetail by giving the inherited detail flow a new CBQoSDAL, whose detail
 * records for the NSF filter become tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class CBQoSDetail : CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get
            {
                return "NTA.CBQoSDetail";
            }
        }
        protected override ReportingDALBase GetReportingDAL()
        {
            return new CBQoSDAL();
        }
    }
}
