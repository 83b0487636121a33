/*
 * Fixes the order of steps for DAL-backed entities: first the NSF filter is built and checked,
 * then the subclass creates its DAL, then the detail or top variant queries that DAL with the
 * filter. Filter errors therefore surface before any DAL is created.
 */
using System.Collections.Generic;
using System.Data;
using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities.Base {
    public abstract class CustomEntityBaseReporting : CustomEntityBase {
        private static Log log = new Log();

        protected override IEnumerable<IDataRecord> GetDataInternal(CustomEntityInfo entity) {
            IFilterCollection filters = GetFilterCollection(entity);
            ReportingDALBase dal = GetReportingDAL();
            return GetDataInternal(entity, dal, filters);
        }

        protected abstract IEnumerable<IDataRecord> GetDataInternal(CustomEntityInfo entity
            , ReportingDALBase dal
            , IFilterCollection filters);

        protected abstract ReportingDALBase GetReportingDAL();
    }
}
