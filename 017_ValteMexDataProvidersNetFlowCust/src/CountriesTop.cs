/*
 * Registers the NTA.CountriesTop entity on the shared top base class, with a new CountriesDAL
 * created on each GetReportingDAL call as its data source.
 */
namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    using ValteMex.Netflow.Reporting.ReportingDAL;

    internal class CountriesTop : Base.CustomEntityBaseTop
    {
        public override string EntityName
        {
            get { return "NTA.CountriesTop"; }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new CountriesDAL();
        }
    }
}
