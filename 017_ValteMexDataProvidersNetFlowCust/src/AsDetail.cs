/*
 * Serves entity NTA.AsDetail by giving the inherited detail flow a new AutonomousSystemDAL, whose
 * detail records for the NSF filter and top keys become tuples.
 */
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class AsDetail :  CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get
            {
                return "NTA.AsDetail";
            }
        }       

        protected override ReportingDALBase GetReportingDAL()
        {
            return new AutonomousSystemDAL();
        }
    }
}
