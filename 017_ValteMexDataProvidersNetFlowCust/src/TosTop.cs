/*
 * Registers the NTA.TosTop entity on the shared top base class, with a new TypesOfServiceDAL
 * created on each GetReportingDAL call as its data source.
 */
namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    using ValteMex.Netflow.Reporting.ReportingDAL;

    internal class TosTop : CustomEntities.Base.CustomEntityBaseTop
    {
        public override string EntityName
        {
            get { return "NTA.TosTop"; }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new TypesOfServiceDAL();
        }
    }
}
