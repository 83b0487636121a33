/*
 * Serves entity NTA.CBQoSTop by giving the inherited top flow a new CBQoSDAL, whose top records
 * for the NSF filter and Limit become tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class CBQoSTop : CustomEntityBaseTop
    {
        public override string EntityName
        {
            get
            {
                return "NTA.CBQoSTop";
            }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new CBQoSDAL();
        }
    }
}
