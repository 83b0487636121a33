/*
 * Emits a condition on the NodeID column from the filter's NodeID; for example, NodeID 7 gives
 * "(NodeID=7)", regardless of exclusivity.
 */
using System;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    internal class InterfaceFilterSqlProvider : FilterSqlProviderBase<InterfaceFilter>
    {
        protected override String InternalGetSqlWhere(InterfaceFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            return String.Format("(NodeID={0})", filter.NodeID);
        }
    }
}
