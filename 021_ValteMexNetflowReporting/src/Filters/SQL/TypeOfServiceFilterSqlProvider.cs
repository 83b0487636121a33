/*
 * Builds a WHERE fragment comparing the ToS column with each listed type of service as an N'...'
 * literal. Values are joined by OR with "=" when inclusive and by AND with "<>" when exclusive, so
 * in exclusive mode a row must differ from every listed value.
 */
using System;
using System.Text;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    /// <summary>
    /// Provides the TypeOfServiceFilter-specific WHERE clause to be used
    /// in the final SQL query.
    /// </summary>
    internal class TypeOfServiceFilterSqlProvider : FilterSqlProviderBase<TypeOfServiceFilter>
    {
        protected override String InternalGetSqlWhere(TypeOfServiceFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            string joinOperator = filter.IsExclusive ? " AND " : " OR ";
            string comparisonOperator = filter.IsExclusive ? " <> " : " = ";
            String joinOperatorNotRequired = String.Empty;
            var sqlWhere = new StringBuilder();

            sqlWhere.Append("(");
            foreach (String typeOfService in filter.TypesOfService)
            {
                // The empty joiner on the first pass keeps an operator from leading the list; an
                // empty list leaves just "()".
                sqlWhere.AppendFormat(" {0} ToS {1} N'{2}' ", joinOperatorNotRequired, comparisonOperator, EscapeSqlString(typeOfService));
                joinOperatorNotRequired = joinOperator;
            }
            sqlWhere.Append(")");

            return sqlWhere.ToString();
        }

        private static String EscapeSqlString(String value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
