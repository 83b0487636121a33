using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    /// <summary>
    /// Detail rows for type of service, read through the types-of-service data access class.
    /// </summary>
    class TosDetail : CustomEntityBaseDetail
    {
        public override string EntityName
        {
            get
            {
                return "NTA.TosDetail";
            }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new TypesOfServiceDAL();
        }
    }
}
