/*
 * Restricts rows to one node: a filter with NodeID 12 yields "(NodeID=12)", with no inclusive or
 * exclusive variant.
 */
using System;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    internal class NodeFilterSqlProvider : FilterSqlProviderBase<NodeFilter>
    {
        protected override String InternalGetSqlWhere(NodeFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            return String.Format("(NodeID={0})", filter.NodeID);
        }
    }
}
