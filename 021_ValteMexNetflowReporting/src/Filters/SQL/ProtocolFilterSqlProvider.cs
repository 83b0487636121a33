/*
 * Builds a WHERE fragment comparing the Protocol column with each listed protocol as an N'...'
 * literal. Protocols p1 and p2 give roughly " ( Protocol = N'p1' OR Protocol = N'p2' ) ", and
 * exclusive mode uses "<>" joined by AND.
 */
using System;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    internal class ProtocolFilterSqlProvider : FilterSqlProviderBase<ProtocolFilter>
    {
        protected override String InternalGetSqlWhere(ProtocolFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            var joinOperator = filter.IsExclusive ? " AND " : " OR ";
            var comparisonOperator = filter.IsExclusive ? " <> " : " = ";
            var joinOperatorNotRequired = String.Empty;
            var sqlWhere = String.Empty;

            foreach (String protocol in filter.Protocols)
            {
                sqlWhere += joinOperatorNotRequired + " Protocol " + comparisonOperator + "N'" + EscapeSqlString(protocol) + "' ";
                joinOperatorNotRequired = joinOperator;
            }

            return " ( " + sqlWhere + " ) ";
        }

        private static String EscapeSqlString(String value)
        {
            // Doubles single quotes so a quote in a protocol name stays inside the literal; null
            // stays null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
