/*
 * Serves entity NTA.ApplicationsTop: the inherited top flow builds the NSF filter, then asks a new
 * ApplicationsDAL for top records capped by the Limit argument and maps them onto tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class ApplicationsTop : CustomEntityBaseTop
    {
        public override string EntityName
        {
            get
            {
                return "NTA.ApplicationsTop";
            }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new ApplicationsDAL();
        }

    }
}
