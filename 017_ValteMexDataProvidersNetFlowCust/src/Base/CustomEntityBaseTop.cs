/*
 * Final step of the top flow: the DAL's top query gets the filter, Limit, Tx and Rx, the custom
 * arguments and the single TopKeyString.
 */
using System.Collections.Generic;
using System.Data;
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities.Base {
    abstract class CustomEntityBaseTop : CustomEntityBaseReporting {
        protected sealed override IEnumerable<IDataRecord> GetDataInternal(CustomEntityInfo entity
            , ReportingDALBase dal, IFilterCollection filters) {
            // Percentages are requested only when the cached global setting equals
            // AllVisitorsTopAndUserFilter; any other setting passes false.
            var showPercentages = (GlobalSettingsDALCached.PercentagesType == PercentageType.AllVisitorsTopAndUserFilter);
            return dal.GetTopData(filters, 
                entity.Arguments.Limit, 
                entity.Arguments.Tx, 
                entity.Arguments.Rx,
                entity.Arguments.CustomArguments,
                showPercentages,
                entity.Arguments.TopKeyString);
        }        
    }
}
