/*
 * Registers the NTA.CountriesDetail entity on the shared detail base class, with a new
 * CountriesDAL created on each GetReportingDAL call as its data source.
 */
namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    using ValteMex.Netflow.Reporting.ReportingDAL;

    internal class CountriesDetail : Base.CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get { return "NTA.CountriesDetail"; }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new CountriesDAL();
        }
    }
}
