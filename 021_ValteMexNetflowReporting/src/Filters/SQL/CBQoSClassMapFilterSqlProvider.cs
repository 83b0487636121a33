/*
 * Supplies the WHERE fragment for the class-map filter, which is always an empty string, so this
 * filter adds no condition.
 */
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    internal class CBQoSClassMapFilterSqlProvider : FilterSqlProviderBase<CBQoSClassMapFilter>
    {
        protected override string InternalGetSqlWhere( CBQoSClassMapFilter filter, NativeFilterInfo nativeFilterInfo )
        {
            return string.Empty;
        }
    }
}
