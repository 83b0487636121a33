/*
 * Serves entity NTA.AsTop by giving the inherited top flow a new AutonomousSystemDAL, whose top
 * records for the NSF filter and Limit become tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class AsTop : CustomEntityBaseTop
    {
        public override string EntityName
        {
            get
            {
                return "NTA.AsTop";
            }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new AutonomousSystemDAL();
        }

    }
}
