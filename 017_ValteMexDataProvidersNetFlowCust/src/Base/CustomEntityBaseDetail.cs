/*
 * Final step of the detail flow: after the base has built the filter and the subclass has supplied
 * its DAL, the DAL's detail query receives the filter, the Absolute, Tx and Rx flags, the TopKeys
 * list and all custom arguments.
 */
using System.Collections.Generic;
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using System.Data;
using ValteMex.Logging;
using ValteMex.Netflow.Reporting;
using ValteMex.Netflow.Reporting.Common.Filters;


namespace ValteMex.Data.Providers.NetFlow.CustomEntities.Base
{
    abstract class CustomEntityBaseDetail : CustomEntityBaseReporting
    {
        protected sealed override IEnumerable<IDataRecord> GetDataInternal(CustomEntityInfo entity, ValteMex.Netflow.Reporting.ReportingDAL.ReportingDALBase dal, IFilterCollection filters)
        {
            return dal.GetDetailData(filters, entity.Arguments.Absolute, entity.Arguments.Tx, entity.Arguments.Rx, entity.Arguments.TopKeys, entity.Arguments.CustomArguments);
        }
    }
}
