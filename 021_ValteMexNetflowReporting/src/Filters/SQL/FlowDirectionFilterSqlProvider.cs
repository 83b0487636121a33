/*
 * Contributes an empty WHERE fragment for flow-direction filters, so this provider itself adds no
 * SQL condition to the query.
 */
using System;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    internal class FlowDirectionFilterSqlProvider : FilterSqlProviderBase<FlowDirectionFilter>
    {
        protected override String InternalGetSqlWhere(FlowDirectionFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            return string.Empty;
        }
    }
}
