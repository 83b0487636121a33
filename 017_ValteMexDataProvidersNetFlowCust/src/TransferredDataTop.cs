using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    /// <summary>
    /// Top transferred data, reading through the transferred-data data access class with the shared
    /// Top arguments.
    /// </summary>
    class TransferredDataTop : CustomEntityBaseTop
    {
        public override string EntityName
        {
            get
            {
                return "NTA.TransferredDataTop";
            }
        }

        protected override ReportingDALBase GetReportingDAL()
        {
            return new TransferredDataDAL();
        }
    }
}
